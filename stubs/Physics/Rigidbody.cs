// Stand-in for Unity's Rigidbody: keeps velocity and the forces added to it; each fixed step
// (Physics.EngineStep) a non-kinematic body takes its pending forces and gravity (when useGravity),
// moves its transform by its velocity and is pushed out of solid colliders (Physics.PushOut).
// No friction, bounce or rotation from contacts, no inertia tensor (torque divides by mass).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f; // kept; bodies never sleep here
        public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;

        // The velocity this step moved the body with, before the push-out took any of it (zero
        // when kinematic): what Collision.relativeVelocity reads.
        internal Vector3 stepVelocity;

        // Applied at the next fixed step, as Unity applies added forces in its simulation step.
        Vector3 pendingAcceleration, pendingVelocityChange;
        Vector3 pendingAngularAcceleration, pendingAngularVelocityChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Accumulate(force, mode, ref pendingAcceleration, ref pendingVelocityChange);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            Accumulate(transform.rotation * torque, mode, ref pendingAngularAcceleration, ref pendingAngularVelocityChange);
        }

        // Pushes away from explosionPosition, falling off linearly to nothing at explosionRadius
        // (a radius of 0 gives the full force at any distance).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 offset = transform.position - explosionPosition;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = distance > 1e-6f ? offset / distance : Vector3.up;
            AddForce(dir * (explosionForce * scale));
        }

        void Accumulate(Vector3 amount, ForceMode mode, ref Vector3 perSecond, ref Vector3 instant)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: perSecond += amount / m; break;
                case ForceMode.Acceleration: perSecond += amount; break;
                case ForceMode.Impulse: instant += amount / m; break;
            }
        }

        // One fixed step: pending forces and gravity, angular drag, then the move and the push out.
        internal void Step(float dt)
        {
            if (isKinematic)
            {
                stepVelocity = Vector3.zero;
                pendingAcceleration = pendingVelocityChange = Vector3.zero;
                pendingAngularAcceleration = pendingAngularVelocityChange = Vector3.zero;
                return;
            }
            velocity += pendingAcceleration * dt + pendingVelocityChange;
            if (useGravity) velocity += Physics.gravity * dt;
            angularVelocity += pendingAngularAcceleration * dt + pendingAngularVelocityChange;
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            pendingAngularAcceleration = pendingAngularVelocityChange = Vector3.zero;
            stepVelocity = velocity;

            if (angularDrag > 0f) angularVelocity *= 1f / (1f + angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;

            if (velocity != Vector3.zero)
            {
                // Touching a solid collider, it loses its velocity into it first (so a body resting
                // on a floor stays where it is); after the move it is pushed out of what it entered.
                Physics.PushOut(this);
                transform.position += velocity * dt;
                Physics.PushOut(this);
            }
            float spin = angularVelocity.magnitude;
            if (spin > 1e-6f)
                transform.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, angularVelocity / spin) * transform.rotation;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
}
