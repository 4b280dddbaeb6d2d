// Stand-in for Unity's play-on-awake rule of AudioSource, ParticleSystem and PlayableDirector (internal helper, no Unity type).
namespace UnityEngine
{
    /// <summary>
    /// These components get no Awake/OnEnable/OnDisable here, so they notice activation lazily:
    /// a component is "live" while its object is active in the hierarchy (and, for a Behaviour, it
    /// is enabled). It has just appeared when it is live now but was not live (or not seen) in the
    /// previous frame. In Unity, disabling stops playback and enabling plays again if playOnAwake;
    /// the components reset their playback when they reappear.
    /// </summary>
    internal sealed class Liveness
    {
        int lastFrame = -1;

        internal static bool IsLive(Component c)
        {
            if (c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        /// <summary>Returns true the first time c is seen live after not being live.</summary>
        internal bool Appeared(Component c)
        {
            if (!IsLive(c)) { lastFrame = -1; return false; }
            int f = Time.frameCount;
            bool appeared = lastFrame < 0 || f > lastFrame + 1;
            lastFrame = f;
            return appeared;
        }
    }
}
