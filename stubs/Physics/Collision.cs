// Stand-in for Unity's Collision and ContactPoint: the argument of OnCollisionEnter/Stay/Exit,
// filled by Physics.EngineStep from the overlap of the two colliders' world bounds.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Body; } }
        // The other body's velocity minus this one's.
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        // As in Unity: the other rigidbody's object when there is one, else the other collider's.
        public Transform transform { get { return m_Body != null ? m_Body.transform : (m_Collider != null ? m_Collider.transform : null); } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : (m_Collider != null ? m_Collider.gameObject : null); } }

        public int contactCount { get { return m_Contacts.Length; } }
        public ContactPoint[] contacts { get { return (ContactPoint[])m_Contacts.Clone(); } }
        public ContactPoint GetContact(int index) { return m_Contacts[index]; }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;
        internal float m_Separation;

        public Vector3 point { get { return m_Point; } }
        // Points from the other collider toward this one.
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_ThisCollider; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
        public float separation { get { return m_Separation; } }
    }
}
