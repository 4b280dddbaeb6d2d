using System.Linq;
using UnityEngine;

/// <summary>
/// ADD IT TO the object that has to fade
/// </summary>
public class IFadable : MonoBehaviour
{
    /// <summary>
    /// duration from opaque to transparent
    /// </summary>
    private static float FallOffDuration = 1f;

    /// <summary>
    /// duration from transparent to opaque
    /// </summary>
    private static float FallOffInvertDuration = 2f;

    /// <summary>
    /// transparency goal
    /// </summary>
    private static float targetTransparence = 0.2f;

    /// <summary>
    /// the transparency value found on the materiel because of the last state
    /// </summary>
    private float lastTransparence;

    /// <summary>
    /// materials that will be affected by the fading
    /// </summary>
    private Material[] materials;

    /// <summary>
    /// color for each materials
    /// </summary>
    private Color[] oldColors;

    /// <summary>
    /// to know if the material have to fade or have to revert the fading
    /// </summary>
    private bool mustFade;

    /// <summary>
    /// to know if the material is back to fully opaque
    /// </summary>
    private bool isOpaque;

    /// <summary>
    /// alpha tansparence
    /// </summary>
    private float currentTansparence;

    /// <summary>
    /// time when we trigger the fading, in order to know the ammount of frame remaining
    /// </summary>
    private float startTime;

    /// <summary>
    /// Each renderer's materials are collected and flattened, so oldColors[i] always pairs with
    /// materials[i].
    /// </summary>
    private void Start()
    {
        materials = GetComponentsInChildren<MeshRenderer>().SelectMany(x => x.materials).ToArray();
        oldColors = materials.Select((Material x) => x.color).ToArray();
        lastTransparence = 1f;
        isOpaque = true;
    }

    private void Update()
    {
        if (mustFade)
        {
            // The alpha eases from 1 to 0.2 over FallOffDuration; at 0.5s it is 0.6, and after 1s
            // it holds at 0.2.
            currentTansparence = Mathf.SmoothStep(1f, targetTransparence, (Time.time - startTime) / FallOffDuration);
            for (int i = 0; i < materials.Length; i++)
            {
                Color newColor = oldColors[i];
                newColor.a = currentTansparence;
                materials[i].color = newColor;
            }
        }
        else if (!isOpaque)
        {
            // The fade-back starts from the alpha reached when the camera left, so an exit halfway
            // through a fade does not jump straight to 0.2.
            currentTansparence = Mathf.SmoothStep(lastTransparence, 1f, (Time.time - startTime) / FallOffInvertDuration);
            for (int j = 0; j < materials.Length; j++)
            {
                Color newColor = oldColors[j];
                newColor.a = currentTansparence;
                materials[j].color = newColor;
            }
            // SmoothStep only reaches 1 at the end, so 0.99 is used as the point to switch back to
            // opaque blending.
            if (currentTansparence >= 0.99f)
            {
                isOpaque = true;
                foreach (Material material in materials)
                {
                    SetMaterialBlendMode(material, BlendMode.Opaque);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MainCamera"))
        {
            SetTransparence();
            // This assumes the collider tagged MainCamera carries a CameraController.
            CameraController cameraController = other.GetComponent<CameraController>();
            cameraController.transparenceOn = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("MainCamera"))
        {
            RevertTransparence();
            CameraController cameraController = other.GetComponent<CameraController>();
            cameraController.transparenceOn = false;
        }
    }

    /// <summary>
    /// The blend mode must become transparent before alpha changes, or the new alpha has no visible
    /// effect.
    /// </summary>
    private void SetTransparence()
    {
        foreach (Material material in materials)
        {
            SetMaterialBlendMode(material, BlendMode.Transparent);
        }
        startTime = Time.time;
        isOpaque = false;
        mustFade = true;
    }

    private void RevertTransparence()
    {
        startTime = Time.time;
        // The current alpha is stored as the start value of the fade-back curve.
        lastTransparence = currentTansparence;
        mustFade = false;
    }

    public static void SetMaterialBlendMode(Material material, BlendMode blendMode)
    {
        switch (blendMode)
        {
            case BlendMode.Opaque:
                material.SetInt("_SrcBlend", 1);
                material.SetInt("_DstBlend", 0);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // A render queue of -1 returns the material to its shader's default queue.
                material.renderQueue = -1;
                break;
            case BlendMode.Transparent:
                material.SetInt("_SrcBlend", 1);
                // A blend of One and OneMinusSrcAlpha with premultiplied alpha, drawn in the
                // transparent queue (3000) without depth writes.
                material.SetInt("_DstBlend", 10);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
        }
    }
}
