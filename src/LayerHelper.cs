/*
 * Shows, hides or toggles one named layer's bit, either in a camera's culling mask or in a
 * LayerMask passed by ref. The bit index comes from LayerMask.NameToLayer.
 */
using UnityEngine;

public static class LayerHelper
{

    public static void Show(Camera cam, string layerName)
    {
        // NameToLayer returns -1 for an unknown name, and a C# int shift by -1 shifts by 31, so an
        // unknown name touches bit 31.
        cam.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
    }

    public static void Hide(Camera cam, string layerName)
    {
        cam.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
    }

    public static void Toggle(Camera cam, string layerName)
    {
        // XOR flips the bit, so calling this twice restores the mask.
        cam.cullingMask ^= 1 << LayerMask.NameToLayer(layerName);
    }

    /// <summary>
    /// LayerMask is a struct, so it is passed by ref so the change lands in the caller's variable.
    /// </summary>
    public static void Show(ref LayerMask layerMask, string layerName)
    {
        layerMask |= 1 << LayerMask.NameToLayer(layerName);
    }

    public static void Hide(ref LayerMask layerMask, string layerName)
    {
        layerMask &= ~(1 << LayerMask.NameToLayer(layerName));
    }	
    
    public static void Toggle(ref LayerMask layerMask, string layerName)
    {
        layerMask ^= 1 << LayerMask.NameToLayer(layerName);
    }
}
