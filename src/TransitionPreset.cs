using System;
using UnityEngine;

/// <summary>
/// Stores a transition in "Camera Transition" tools. This preset can be created by clicking on "Camera/TransitionPreset"
/// in the projet window of the editor.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "TransitionPreset", menuName = "Camera/TransitionPreset", order = 1)]
public class TransitionPreset : ScriptableObject
{
    /// <summary>
    /// Each curve is authored in the inspector; reversed and uvDisplacement are plain flags carried
    /// with the preset for whatever plays the transition.
    /// </summary>
    public Texture2D transitionTexture;
    public Texture2D replacementTexture;
    public AnimationCurve speed;
    public AnimationCurve threshold;
    public AnimationCurve opacity;
    public AnimationCurve noise;
    public AnimationCurve rotation;
    public AnimationCurve scale;
    public bool reversed;
    public bool uvDisplacement;
}
