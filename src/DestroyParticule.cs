using UnityEngine;

public class DestroyParticule : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Removes a finished particle effect; the object must have a ParticleSystem or this line
        // throws every frame.
        if (this.GetComponent<ParticleSystem>().isStopped)
        {
            Destroy(this.gameObject);
        }
    }
}
