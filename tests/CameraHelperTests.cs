/*
 * Checks the camera helpers one at a time: shakers, layer masks, smoothing curves, the post-effect
 * material cache and the noise under the shake. Time advances only through Host frames, so every
 * expected number follows from the frame length given.
 */
using Noise;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class CameraHelperTests : GameTest
{
    // A shaker shakes for its duration once started, giving noise only on the axes it shakes.
    [Fact]
    public void ShakersShakeForTheirDurationOnTheirAxes()
    {
        GameObject go = new GameObject("Shakers");
        Shaker3D s3 = go.AddComponent<Shaker3D>();
        SceneTools.Set(s3, "duration", 0.5f);
        // The y axis is not shaken, so rotation noise must stay exactly 0 on y.
        SceneTools.Set(s3, "XYZshake", new[] { true, false, true });
        SceneTools.Set(s3, "properties", new[] { new NoiseProperties(), new NoiseProperties(), new NoiseProperties() });
        Shaker2D s2 = go.AddComponent<Shaker2D>();
        SceneTools.Set(s2, "duration", 0.5f);
        SceneTools.Set(s2, "transShake", true);
        Host.Frames(10);
        Assert.False(s3.IsShaking());

        s3.StartShaking();
        s2.StartShaking();
        Host.Frames(10);
        Assert.True(s3.IsShaking() && s2.IsShaking());
        Vector3 rot = s3.RotationNoise;
        Assert.True(rot.x != 0 && rot.z != 0 && rot.y == 0 && Mathf.Abs(rot.x) <= 1, rot.ToString());
        // Shaking rotation only, the 3D shaker's translation noise stays zero; the 2D shaker with
        // transShake gives translation only.
        Assert.Equal(Vector3.zero, s3.TranslationNoise);
        Assert.True(s2.TranslationNoise.x != 0 && s2.TranslationNoise.z == 0 && s2.RotationNoise == Vector3.zero);

        // After the 0.5 s duration both stop, and a new StartShaking starts again.
        Host.Seconds(0.5f);
        Assert.False(s3.IsShaking() || s2.IsShaking());
        s3.StartShaking();
        Host.Frame();
        Assert.True(s3.IsShaking());
        NoExceptions();
    }

    // LayerHelper shows, hides and toggles one layer's bit on a camera or a mask.
    [Fact]
    public void LayerHelperShowsHidesAndTogglesALayer()
    {
        Camera cam = new GameObject("Cam").AddComponent<Camera>();
        int cam1 = 1 << 14;
        // The cullingMask starts with every bit set, so hiding Cam1 (bit 14) leaves ~(1 << 14);
        // Show is idempotent, giving -1 after both calls.
        LayerHelper.Hide(cam, "Cam1");
        Assert.Equal(~cam1, cam.cullingMask);
        LayerHelper.Show(cam, "Cam1");
        LayerHelper.Show(cam, "Cam1");
        Assert.Equal(-1, cam.cullingMask);
        LayerHelper.Toggle(cam, "Cam2");
        Assert.Equal(~(1 << 15), cam.cullingMask);

        LayerMask mask = 0;
        // Worked: Show Player gives 1 << 9 = 512, and toggling Magic adds 1 << 10 for 1536. Hide
        // then clears Player and the second Toggle clears Magic.
        LayerHelper.Show(ref mask, "Player");
        LayerHelper.Toggle(ref mask, "Magic");
        Assert.Equal((1 << 9) | (1 << 10), mask.value);
        LayerHelper.Hide(ref mask, "Player");
        LayerHelper.Toggle(ref mask, "Magic");
        Assert.Equal(0, mask.value);
    }

    // SmoothStep's curves, and its lerps keep 2^(-2^logRate * dt) of the gap each frame.
    [Fact]
    public void SmoothStepCurvesAndFrameRateIndependentLerps()
    {
        // The values fit 3t² − 2t³ and 6t⁵ − 15t⁴ + 10t³: at t = 0.2, 0.12 − 0.016 = 0.104 and
        // 0.00192 − 0.024 + 0.08 = 0.05792.
        Assert.Equal(0.5f, SmoothStep.Cubic(0.5f), 5);
        Assert.Equal(0.104f, SmoothStep.Cubic(0.2f), 5);
        Assert.Equal(0.05792f, SmoothStep.Quintic(0.2f), 5);
        Assert.Equal(1f, SmoothStep.Quintic(1f), 5);

        // With a 1 s frame, rate 0 keeps 2^(−1) = 1/2 of the gap (5) and rate 1 keeps 2^(−2) = 1/4
        // (7.5).
        Host.Frame(1f);
        Assert.Equal(5f, SmoothStep.Lerp(0f, 10f, 0f), 4);
        Assert.Equal(7.5f, SmoothStep.Lerp(0f, 10f, 1f), 4);
        Assert.Equal(new Vector3(5f, 0f, -5f), SmoothStep.Lerp(Vector3.zero, new Vector3(10f, 0f, -10f), 0f));
    }

    // One material per shader name, disposed together.
    [Fact]
    public void MaterialFactoryGivesOneMaterialPerShaderAndDisposesThem()
    {
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Fog"));

        // Dispose destroys the materials. After the next frame Unity's == sees bloom as null, and
        // Get must build a fresh material, not return the cached one.
        factory.Dispose();
        Host.Frame();
        Assert.True(bloom == null);
        Material fresh = factory.Get("Hidden/Post FX/Bloom");
        Assert.True(fresh != null && !ReferenceEquals(fresh, bloom));
    }

    // Rules under the shake: fractal noise is normalised by the layer weights (NaN with none);
    // CameraNoise leaves a disabled axis at zero and scales the others by their intensity.
    [Fact]
    public void FractalNoiseIsNormalisedAndCameraNoiseScalesByIntensity()
    {
        var one = new NoiseProperties(true, 1f, 1, 3f, 1f, 2f, 0.5f);
        float n = NoiseGenerator.Compute1DFractalNoise(0.3f, 0.7f, one);
        // With one layer the result is plain Perlin noise mapped from 0..1 to −1..1; with zero
        // layers the weight sum is zero, and the test expects NaN.
        Assert.Equal(Mathf.PerlinNoise(0.3f, 0.7f) * 2 - 1, n, 5);
        Vector2 n2 = NoiseGenerator.Compute2DFractalNoise(0.3f, 0.7f, one);
        Assert.Equal(new Vector2(n, Mathf.PerlinNoise(0.7f, 0.3f) * 2 - 1), n2);
        Assert.True(float.IsNaN(NoiseGenerator.Compute1DFractalNoise(0.3f, 0.7f, new NoiseProperties(true, 1f, 0, 1f, 1f, 2f, 0.5f))));

        var preset = ScriptableObject.CreateInstance<NoiseRotationalPreset>();
        preset.yawProps = new NoiseProperties(true, 4f, 1, 1f, 1f, 2f, 0.5f);
        preset.pitchProps = new NoiseProperties(false, 4f, 1, 1f, 1f, 2f, 0.5f);
        preset.rollProps = new NoiseProperties(true, 2f, 1, 1f, 1f, 2f, 0.5f);
        CameraNoise noise = new GameObject("Noise").AddComponent<CameraNoise>();
        SceneTools.Set(noise, "properties", preset);
        Host.Frame(0.3f);
        // At 0.3 s yaw fills x scaled by its intensity 4, and disabled pitch leaves y at exactly
        // 0. Roll fills z scaled by 2, sampled at 0.15 rather than 0.3.
        Vector3 rot = noise.GetRotationalNoise();
        Assert.Equal(4f * (Mathf.PerlinNoise(0.3f, 0.5f) * 2 - 1), rot.x, 4);
        Assert.Equal(0f, rot.y);
        Assert.Equal(2f * (Mathf.PerlinNoise(0.15f, 0.5f) * 2 - 1), rot.z, 4);
        Assert.Equal(rot, noise.RotationNoise);
    }
}
