/*
 * Easing curves for t in 0..1, plus exponential smoothing toward a target that does not depend on
 * frame rate.
 */
using UnityEngine;

public static class SmoothStep
{
    public static float Cubic(float t)
    {
        // 3t² - 2t³: maps 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends.
        return t * t * (3f - 2f * t);
    }

    public static float Quintic(float t)
    {
        // 6t⁵ - 15t⁴ + 10t³: the same end points, also with zero second derivative at both ends.
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    public static Vector3 Lerp(Vector3 from, Vector3 to, float logRate)
    {
        // logRate is a base-2 exponent giving rate = 2^logRate, and the remaining gap halves every
        // 1/rate seconds. For example, logRate 0 halves it each second and logRate 1 each half
        // second.
        var rate = Mathf.Pow(2.0f, logRate);
        return Vector3.Lerp(to, from, Mathf.Pow(2.0f, -rate * Time.deltaTime));
    }
    
    public static float Lerp(float from, float to, float logRate)
    {
            
        var rate = Mathf.Pow(2.0f, logRate);
        
        return Mathf.Lerp(to, from, Mathf.Pow(2.0f, -rate * Time.deltaTime));
    }
}
