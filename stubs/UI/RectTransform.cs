// Stand-in for Unity's RectTransform: a Transform that also keeps its rectangle's size; no layout is computed.
namespace UnityEngine
{
    /// <summary>Added with AddComponent&lt;RectTransform&gt;(), it takes the place of the
    /// object's Transform, as in Unity.</summary>
    public class RectTransform : Transform
    {
        /// <summary>Size relative to the anchors; with anchors together it is the rectangle's
        /// size. Unity's default for a new RectTransform is 100 x 100.</summary>
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
