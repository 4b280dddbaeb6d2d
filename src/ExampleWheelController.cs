/*
 * Spins a rigidbody about its local x axis with the arrow keys and feeds that spin to a shader
 * value on an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float           acceleration;
    public Renderer        motionVectorRenderer;

    Rigidbody              m_Rigidbody;

    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    // Use this for initialization
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Spin is scaled down by 100 and kept within ±0.25: an x spin of -20 rad/s gives 0.2, and
        // any spin past 25 rad/s either way hits the limit.
        float scrollFactor = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(scrollFactor, -.25f, .25f));
        }
    }
}
