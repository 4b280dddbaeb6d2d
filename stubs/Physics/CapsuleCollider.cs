// Stand-in for Unity's CapsuleCollider: a capsule (center, radius, height along the local Y
// axis, Unity's default direction); its world bounds enclose the two end spheres.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Aabb GetWorldBounds()
        {
            Vector3 s = transform.lossyScale;
            // The radius scales with the larger of X and Z, the height with Y.
            float r = System.Math.Abs(radius) * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.z));
            float halfSegment = System.Math.Max(System.Math.Abs(height * s.y) * 0.5f - r, 0f);
            Vector3 along = transform.rotation * new Vector3(0f, halfSegment, 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 ext = new Vector3(r, r, r);
            Aabb box = Aabb.Around(c + along, ext);
            Aabb other = Aabb.Around(c - along, ext);
            box.Encapsulate(other.min);
            box.Encapsulate(other.max);
            return box;
        }
    }
}
