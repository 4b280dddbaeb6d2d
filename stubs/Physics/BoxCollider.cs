// Stand-in for Unity's BoxCollider: a box (center, size in local space); its world bounds are
// the box's corners through the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Aabb GetWorldBounds() { return Aabb.OfLocalBox(transform, center, size * 0.5f); }
    }
}
