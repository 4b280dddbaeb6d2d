/*
 * Produces a rotation offset from fractal noise on up to three axes for a set time, while
 * translation stays zero. StartShaking restarts the coroutine, which writes currentNoiseRotation
 * every frame until its timer passes duration, and RotationNoise reads that value.
 */
using UnityEngine;
using Noise;
using System.Collections;

public class Shaker3D : MonoBehaviour, IShake{

    private bool isShaking;
    private IEnumerator shakeCoroutine;
    [SerializeField] private float duration;

    private Vector3 currentNoiseRotation;

    /// <summary>
    /// Entries 0, 1 and 2 switch the x, y and z axes; an unset axis stays at zero.
    /// </summary>
    [SerializeField] private bool[] XYZshake = new bool[3];
    [SerializeField] private Noise.NoiseProperties[] properties = new NoiseProperties[3];


    public Vector3 TranslationNoise { get => Vector3.zero; }

    public Vector3 RotationNoise { get => currentNoiseRotation; }

    public void StartShaking() {
        // Stopping the old coroutine keeps two loops from writing the rotation at once and resets
        // the timer.
        if (shakeCoroutine != null) {
            StopCoroutine(shakeCoroutine);
        }
        shakeCoroutine = Shake();
        StartCoroutine(shakeCoroutine);
    }
    public bool IsShaking() { return isShaking; }

    IEnumerator Shake() {
        isShaking = true;
        float shakeTimer = 0f;
        while (isShaking) {
            Vector3 rotNoise = Vector3.zero;
            if (XYZshake[0]) {
                rotNoise.x = NoiseGenerator.Compute1DFractalNoise(Time.time, 0.5f, properties[0] );
            }
            if (XYZshake[1]) {
                rotNoise.y = NoiseGenerator.Compute1DFractalNoise(0.5f, Time.time, properties[1]);
            }
            if (XYZshake[2]) {
                rotNoise.z = NoiseGenerator.Compute1DFractalNoise(Time.time * 0.5f, 0.5f, properties[2]);
            }

            currentNoiseRotation = rotNoise;

            shakeTimer += Time.deltaTime;
            // The test is strict, so a duration of 0 still yields one frame of noise.
            if (shakeTimer > duration) {
                isShaking = false;
            }
            yield return null;
        }
    }
}
