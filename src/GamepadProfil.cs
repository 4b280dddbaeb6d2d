/*
 * Three response curves map an input x to an output clamped at zero. Each curve adds a smoothstep
 * ramp to a cosine bump, scales the sum and subtracts an offset, so inputs near zero give zero.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GamepadProfil
{
    public static float Profil1(float x)
    {
        float f = (Mathf.SmoothStep(0, 1, (x - 0.57f) / (1.48f-0.57f)) + Mathf.Cos(x - 0.5f)) * Mathf.Min(x + 2, 2.1f) - 1.805f;
        // For example, x = 0 gives (0 + cos(-0.5)) * 2 - 1.805 ≈ 1.755 - 1.805 = -0.05, which is
        // clamped to 0.
        return (Mathf.Max(0,f));
    }

    public static float Profil2(float x)
    {
        float f =  (Mathf.SmoothStep(0, 1, (x - 0.6f) / (1.38f-.6f)) + Mathf.Cos(x - 0.5f)) * 2 - 1.76f;
        return (Mathf.Max(0, f));
    }

    public static float Profil3(float x)
    {
        float f = (Mathf.SmoothStep(0, 1, (x - 0.57f) / (1.41f - 0.57f)) + Mathf.Cos(x - 0.5f)) * Mathf.Min(x + 2.05f, 2.1f) - 1.805f;
        // The 0.9 scale is applied before the clamp, so positive outputs sit 10% below the
        // formula.
        return (Mathf.Max(0, f * 0.9f));
    }
}
