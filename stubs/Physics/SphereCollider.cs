// Stand-in for Unity's SphereCollider: a sphere (center, radius in local space); the radius is
// scaled by the largest axis of the lossy scale, as in Unity.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Aabb GetWorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = System.Math.Abs(radius) * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            return Aabb.Around(transform.TransformPoint(center), new Vector3(r, r, r));
        }
    }
}
