/*
 * Generates fractal Perlin noise and uses it for shaking. NoiseProperties bundles the settings for
 * one axis. NoiseGenerator sums several Perlin layers into a value normalised to about -1..1.
 * CameraNoise samples it along time for yaw, pitch and roll. Shaker2D runs a timed coroutine that
 * writes a z-rotation and an x/y translation offset every frame, and other code reads them through
 * its properties. Nothing here moves a transform itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Noise
{
    /// <summary>
    /// Serializable so it can be edited as a serialized field, as Shaker2D does.
    /// </summary>
    [System.Serializable]
    public class NoiseProperties
    {
        /// <summary>
        /// Enabled or not
        /// </summary>
        public bool Enable;

        /// <summary>
        /// NoiseGenerator does not read Intensity; CameraNoise multiplies the computed noise by it.
        /// </summary>
        public float Intensity;

        /// <summary>
        /// Number of layer for the fractal noise
        /// </summary>
        public int LayerNb;

        /// <summary>
        /// Amplitude of the noise ( from 0 to 1 )
        /// </summary>
        public float Amplitude;

        /// <summary>
        /// Frequency of the noise
        /// </summary>
        public float Frequency;

        /// <summary>
        /// Lacunarity of the noise
        /// </summary>
        public float Lacunarity;

        /// <summary>
        /// Gain for the noise
        /// </summary>
        public float Gain;

        public NoiseProperties(bool enable, float intensity, int layerNb, float amplitude, float frequency, float lacunarity, float gain)
        {
            this.Enable = enable;
            this.Intensity = intensity;
            this.LayerNb = layerNb;
            this.Amplitude = amplitude;
            this.Frequency = frequency;
            this.Lacunarity = lacunarity;
            this.Gain = gain;
        }

        /// <summary>
        /// These defaults give three layers with amplitudes 1, 0.2 and 0.04 and frequencies 0.1,
        /// 0.5 and 2.5.
        /// </summary>
        public NoiseProperties()
        {
            this.Enable = true;
            this.Intensity = 1f;
            this.LayerNb = 3;
            this.Amplitude = 1.0f;
            this.Frequency = 0.1f;
            this.Lacunarity = 5.0f;
            this.Gain = 0.2f;
        }
    }


    public static class NoiseGenerator
    {
        /// <summary>
        /// Compute a 1D fractal noise
        /// </summary>
        /// <param name="x"> position on the x axis</param>
        /// <param name="y"> position on the y axis</param>
        /// <param name="props"> noise properties used </param>
        public static float Compute1DFractalNoise(float x, float y, NoiseProperties props)
        {
            float total = 0;
            float currentAmp = props.Amplitude;
            float maxValue = 0;

            // The coordinates are first scaled by Frequency. Each later layer multiplies them by
            // Lacunarity and its amplitude by Gain, so finer detail contributes less.
            x *= props.Frequency;
            y *= props.Frequency;

            for (int i = 0; i < props.LayerNb; i++)
            {
                /*[-1*amp 1*amp]*/

                total += (Mathf.PerlinNoise(x, y) * 2 - 1) * currentAmp;
                maxValue += currentAmp;
                x *= props.Lacunarity;
                y *= props.Lacunarity;
                currentAmp *= props.Gain;
            }

            // Dividing by the summed amplitudes rescales the result to roughly -1..1 whatever
            // Amplitude is; with the defaults maxValue is 1.24. With LayerNb 0 both values stay 0
            // and the division gives NaN.
            total /= maxValue;

            return total;
        }

        /// <summary>
        /// Compute a 2D fractal noise
        /// </summary>
        /// <param name="x"> position on the x axis</param>
        /// <param name="y"> position on the y axis</param>
        /// <param name="props"> noise properties used </param>
        public static Vector2 Compute2DFractalNoise(float x, float y, NoiseProperties props)
        {

            Vector2 total = Vector2.zero;
            float currentAmp = props.Amplitude;
            float maxValue = 0;

            x *= props.Frequency;
            y *= props.Frequency;

            for (int i = 0; i < props.LayerNb; i++)
            {
                /*[-1*amp 1*amp]*/
                total.x += (Mathf.PerlinNoise(x, y) * 2 - 1) * currentAmp;
                // The y component samples with the coordinates swapped so the two axes follow
                // different noise paths.
                total.y += (Mathf.PerlinNoise(y, x) * 2 - 1) * currentAmp;
                maxValue += currentAmp;
                x *= props.Lacunarity;
                y *= props.Lacunarity;
                currentAmp *= props.Gain;
            }

            // Same normalisation as the 1D version, applied to both components at once.
            total /= maxValue;

            return total;
        }
    }
}


/// <summary>
/// Produces a rotational noise vector from a preset with yaw, pitch and roll settings. Each call
/// samples at the current Time.time and caches the result in RotationNoise.
/// </summary>
public class CameraNoise : MonoBehaviour
{
    [SerializeField]
    private Noise.NoiseRotationalPreset properties;

    private Vector3 currentNoiseRotation;

    public Vector3 RotationNoise { get { return this.currentNoiseRotation; } }

    public Vector3 GetRotationalNoise()
    {
        Vector3 rotNoise = Vector3.zero;

        //YAW NOISE
        if(this.properties.Yaw.Enable)
        {
            // Each axis walks a different line through the noise field: yaw along x at y 0.5,
            // pitch along y at x 0.5, and roll along x at half speed. A disabled axis stays 0.
            rotNoise.x = this.properties.Yaw.Intensity * Noise.NoiseGenerator.Compute1DFractalNoise(Time.time, 0.5f, this.properties.Yaw);
        }

        //PITCH NOISE
        if (this.properties.Pitch.Enable)
        {
            rotNoise.y = this.properties.Pitch.Intensity * Noise.NoiseGenerator.Compute1DFractalNoise(0.5f, Time.time, this.properties.Pitch);
        }


        //ROLL NOISE
        if(this.properties.Roll.Enable)
        {
            rotNoise.z = this.properties.Roll.Intensity * Noise.NoiseGenerator.Compute1DFractalNoise(Time.time * 0.5f, 0.5f, this.properties.Roll);
        }


        this.currentNoiseRotation = rotNoise;

        return this.currentNoiseRotation;
    }
}



/// <summary>
/// Shake effect driven by a coroutine that StartShaking begins; TranslationNoise and RotationNoise
/// hold the latest sample.
/// </summary>
public class Shaker2D : MonoBehaviour, IShake
{
    public Vector3 TranslationNoise { get { return this.currentNoiseTranslation; } }
    public Vector3 RotationNoise { get { return this.currentNoiseRotation; } }

    private bool isShaking = false;

    public bool IsShaking()
    {
        return isShaking;
    }

    IEnumerator shakeCoroutine;

    [SerializeField]
    private float duration;

    [SerializeField]
    private bool transShake;

    [SerializeField]
    private Noise.NoiseProperties transProperties;

    [SerializeField]
    private bool rotshake;

    [SerializeField]
    private Noise.NoiseProperties rotProperties;

    private Vector3 currentNoiseRotation;
    private Vector3 currentNoiseTranslation;

    public void StartShaking()
    {
        // Stopping the running coroutine first makes a repeated call restart the shake and its
        // duration timer instead of running two loops.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }

        shakeCoroutine = Shake();
        StartCoroutine(shakeCoroutine);
    }

    IEnumerator Shake()
    {
        isShaking = true;
        float shakeTimer = 0f;

        while (isShaking)
        {
            Vector3 rotNoise = Vector3.zero;
            Vector3 transNoise = Vector3.zero;

            if (this.rotshake)
            {
                // Only the z rotation is shaken, sampled at half time speed, while translation
                // uses x and y.
                rotNoise.z = Noise.NoiseGenerator.Compute1DFractalNoise(Time.time * 0.5f, 0.5f, this.rotProperties);
            }

            if (this.transShake)
            {
                Vector2 vec = Noise.NoiseGenerator.Compute2DFractalNoise(Time.time, 0.5f, this.transProperties);

                transNoise.x = vec.x;
                transNoise.y = vec.y;
            }

            this.currentNoiseRotation = rotNoise;
            this.currentNoiseTranslation = transNoise;

            shakeTimer += Time.deltaTime;

            // The loop ends on the first frame where elapsed time exceeds duration. The last
            // sampled offsets stay in the properties afterwards rather than going back to zero.
            if (shakeTimer > this.duration)
            {
                isShaking = false;
            }

            yield return null;
        }
    }
}
