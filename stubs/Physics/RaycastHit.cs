// Stand-in for Unity's RaycastHit: what a plain query found (point, distance, collider).
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }

        // As in Unity: the rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }
}
