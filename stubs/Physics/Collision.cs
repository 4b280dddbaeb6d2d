// Stand-in for Unity's Collision: the argument of OnCollisionEnter/Stay/Exit, filled by
// Physics.EngineStep with the other collider, its rigidbody and the velocity of the two bodies
// relative to each other as they met.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal Vector3 m_RelativeVelocity;

        // The other body's velocity less this one's, each as its step began to move it (before the
        // push-out); a body without a Rigidbody, or a kinematic one, counts as still.
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }

        // As in Unity: the other rigidbody's object when there is one, else the other collider's.
        public Transform transform { get { return m_Body != null ? m_Body.transform : (m_Collider != null ? m_Collider.transform : null); } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : (m_Collider != null ? m_Collider.gameObject : null); } }
    }
}
