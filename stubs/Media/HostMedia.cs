// Stand-in only, not part of Unity: the host's part's handle for what an Animator's clips would do (see Core/Host.cs).
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Sets the clip that the animator's layer reports as playing through
        /// GetCurrentAnimatorClipInfo (null for none), as the state machine would.
        /// </summary>
        public static void SetAnimatorClip(Animator animator, int layerIndex, AnimationClip clip)
        {
            animator.EngineSetCurrentClip(layerIndex, clip);
        }
    }
}
