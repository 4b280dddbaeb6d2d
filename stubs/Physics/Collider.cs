// Stand-in for Unity's Collider: no physics engine; a collider is its shape's world-space
// axis-aligned bounds, which the plain queries and contacts in Physics test against.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Unity's Collider.enabled (Collider is a Component, not a Behaviour).
        public bool enabled = true;
        public bool isTrigger;

        // The Rigidbody on this object or the nearest parent, as in Unity.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // Closest point on the collider's world bounds; the position itself when inside.
        public Vector3 ClosestPoint(Vector3 position) { return GetWorldBounds().Clamp(position); }

        // The shape in local space, taken through the transform, as world-space min/max.
        internal abstract Aabb GetWorldBounds();

        // Enabled, alive and on an active object: the colliders that queries and contacts see.
        internal bool IsLive { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    // World-space axis-aligned box used by the plain queries.
    internal struct Aabb
    {
        public Vector3 min, max;

        public Aabb(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

        public static Aabb Around(Vector3 center, Vector3 extents) { return new Aabb(center - extents, center + extents); }

        public Aabb Expanded(Vector3 extents) { return new Aabb(min - extents, max + extents); }

        public void Encapsulate(Vector3 p) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }

        public bool Overlaps(Aabb o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        public Vector3 Clamp(Vector3 p)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        // World bounds of a local box (center, half extents) placed by a transform.
        public static Aabb OfLocalBox(Transform t, Vector3 center, Vector3 half)
        {
            Aabb box = new Aabb(Vector3.positiveInfinity, Vector3.negativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                box.Encapsulate(t.TransformPoint(center + corner));
            }
            return box;
        }

        // Bounds of a box with the given half extents turned by a rotation.
        public static Vector3 RotatedExtents(Vector3 half, Quaternion rotation)
        {
            Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, half.z);
            return new Vector3(
                System.Math.Abs(ax.x) + System.Math.Abs(ay.x) + System.Math.Abs(az.x),
                System.Math.Abs(ax.y) + System.Math.Abs(ay.y) + System.Math.Abs(az.y),
                System.Math.Abs(ax.z) + System.Math.Abs(ay.z) + System.Math.Abs(az.z));
        }

        // Slab test of a ray (unit direction) against the box: the entering distance; false when
        // missed, behind, or when the origin is inside.
        public bool RayEnter(Vector3 origin, Vector3 dir, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                if (System.Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float near = System.Math.Min(t1, t2), far = System.Math.Max(t1, t2);
                if (near > enter) enter = near;
                if (far < exit) exit = far;
                if (enter > exit) return false;
            }
            return enter >= 0f && exit >= 0f;
        }
    }
}
