// Stand-in for the post-processing stack's UnityEngine.PostProcessing.GraphicsUtils (only Destroy).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys a non-null object the way play mode does (Object.Destroy, at the end of the frame).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
