using UnityEngine;

/// <summary>
/// A shaker gives a translation and a rotation offset while it shakes.
/// </summary>
public interface IShake
{
    Vector3 TranslationNoise { get; }
    Vector3 RotationNoise { get; }
    void StartShaking();
    bool IsShaking();
}
