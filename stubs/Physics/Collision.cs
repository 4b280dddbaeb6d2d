// Stand-in for Unity's Collision: the argument of OnCollisionEnter/Stay/Exit, filled by
// Physics.EngineStep with the other collider and its rigidbody.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;

        // As in Unity: the other rigidbody's object when there is one, else the other collider's.
        public Transform transform { get { return m_Body != null ? m_Body.transform : (m_Collider != null ? m_Collider.transform : null); } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : (m_Collider != null ? m_Collider.gameObject : null); } }
    }
}
