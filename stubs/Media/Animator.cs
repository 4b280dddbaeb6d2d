// Stand-in for Unity's Animator, AnimatorClipInfo and AnimationClip: parameters are kept, no clip is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip clipValue;

        internal AnimatorClipInfo(AnimationClip clip) { clipValue = clip; }

        public AnimationClip clip { get { return clipValue; } }
    }

    /// <summary>
    /// Keeps bool, float and trigger parameters by name. A trigger stays set until ResetTrigger
    /// (no state machine consumes it); GetBool reads a trigger as Unity does. Nothing plays, so
    /// the clip reported per layer is whatever the host's part set (none by default).
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, AnimationClip> layerClips = new Dictionary<int, AnimationClip>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }

        /// <summary>An Animator on an inactive object is not initialised, as in Unity.</summary>
        public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

        /// <summary>Puts the Animator back to its default state: every parameter returns to its default.</summary>
        public void Rebind()
        {
            bools.Clear();
            floats.Clear();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip c;
            if (layerClips.TryGetValue(layerIndex, out c) && c != null) return new[] { new AnimatorClipInfo(c) };
            return new AnimatorClipInfo[0];
        }

        /// <summary>Host hook: the clip the given layer is "playing" (null for none).</summary>
        internal void EngineSetCurrentClip(int layerIndex, AnimationClip clip)
        {
            if (clip == null) layerClips.Remove(layerIndex);
            else layerClips[layerIndex] = clip;
        }
    }
}
