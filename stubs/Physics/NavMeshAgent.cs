// Stand-in for Unity's NavMeshAgent (UnityEngine.AI): no navigation mesh. Each frame the agent
// moves straight toward its destination over the ground plane (x/z; its height is kept) at its
// speed, stops at stoppingDistance, turns toward its movement at Unity's default angular speed
// (120 degrees/s), and reports that movement as its velocity. No acceleration or avoidance; the
// host puts it on an off-mesh link (Host.SetOnOffMeshLink), where it waits unless
// autoTraverseOffMeshLink.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance = 0f;
        public bool autoTraverseOffMeshLink = true;
        public int avoidancePriority = 50;   // kept; no avoidance here

        Vector3 m_Destination;
        bool m_HasPath;
        Vector3 m_Velocity;
        const float AngularSpeed = 120f;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        // Setting it overrides the velocity until the next update recomputes it, as a push.
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public bool isOnOffMeshLink { get; internal set; }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            m_Velocity = Vector3.zero;
            // Without auto-traverse the agent waits at the off-mesh link it reached.
            if (!m_HasPath || dt <= 0f || (isOnOffMeshLink && !autoTraverseOffMeshLink)) return;

            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            toTarget.y = 0f;
            float remaining = toTarget.magnitude;
            if (remaining <= stoppingDistance || remaining < 1e-5f) return;

            float step = System.Math.Min(speed * dt, remaining - stoppingDistance);
            if (step <= 0f) return;
            Vector3 dir = toTarget / remaining;
            transform.position = position + dir * step;
            m_Velocity = dir * (step / dt);

            Vector3 euler = transform.eulerAngles;
            float targetYaw = (float)System.Math.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
            float delta = Mathf.DeltaAngle(euler.y, targetYaw);
            float turn = AngularSpeed * dt;
            euler.y += System.Math.Max(-turn, System.Math.Min(turn, delta));
            transform.eulerAngles = euler;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Stand-in only: puts the agent on an off-mesh link (or takes it off), as its path would.</summary>
        public static void SetOnOffMeshLink(AI.NavMeshAgent agent, bool onLink) { agent.isOnOffMeshLink = onLink; }
    }
}
