// Stand-in for Unity's CapsuleCollider: a capsule (center, radius, height along direction
// 0=X, 1=Y, 2=Z in local space); its world bounds enclose the two end spheres.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Aabb GetWorldBounds()
        {
            Vector3 s = transform.lossyScale;
            int axis = direction < 0 || direction > 2 ? 1 : direction;
            // The radius scales with the larger of the two other axes, the height with its own.
            float radial = 0f;
            for (int i = 0; i < 3; i++) if (i != axis) radial = System.Math.Max(radial, System.Math.Abs(s[i]));
            float r = System.Math.Abs(radius) * radial;
            float halfSegment = System.Math.Max(System.Math.Abs(height * s[axis]) * 0.5f - r, 0f);
            Vector3 local = Vector3.zero;
            local[axis] = 1f;
            Vector3 along = (transform.rotation * local) * halfSegment;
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
