// Stand-in for Unity's Physics: no physics engine. Queries test rays, swept spheres and boxes
// against the world-space axis-aligned bounds of the enabled colliders on active objects, with
// layer masks and QueryTriggerInteraction.Ignore (the only mode the scripts pass).
// EngineStep (called by the core each fixed step) moves bodies (with gravity), pushes them out of
// solid colliders, and sends the trigger/collision messages for collider bounds that begin, keep
// or stop overlapping (solid ones: coming within the contact offset).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { Ignore = 1 }

    public static class Physics
    {
        // ---- queries ----

        // A ray starting inside a collider does not hit it, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Sweep(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Nearest(Sweep(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        // Unsorted, as in Unity. Colliders the sphere overlaps at the start come back with
        // distance 0 and point zero.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Sweep(ray.origin, ray.direction, new Vector3(radius, radius, radius), maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        // Colliders the box overlaps at the start are not reported, as in Unity.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Vector3 ext = Aabb.RotatedExtents(halfExtents, orientation);
            return Nearest(Sweep(center, direction, ext, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Candidates(layerMask, queryTriggerInteraction)
                .Where(c => (c.GetWorldBounds().Clamp(position) - position).sqrMagnitude <= radius * radius)
                .ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Aabb box = Aabb.Around(center, Aabb.RotatedExtents(halfExtents, orientation));
            return Candidates(layerMask, queryTriggerInteraction).Where(c => c.GetWorldBounds().Overlaps(box)).ToArray();
        }

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query != QueryTriggerInteraction.Ignore;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !triggers) continue;
                yield return c;
            }
        }

        // Sweeps a box of half extents ext (zero for a ray, radius for a sphere) from origin along
        // direction: each collider's bounds grown by ext are hit by the centre's ray.
        static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, Vector3 ext, float maxDistance, int layerMask, QueryTriggerInteraction query, bool startOverlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.magnitude < 1e-6f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Candidates(layerMask, query))
            {
                Aabb bounds = c.GetWorldBounds();
                Aabb grown = bounds.Expanded(ext);
                if (StrictlyInside(grown, origin))
                {
                    if (startOverlaps) hits.Add(new RaycastHit { m_Collider = c, m_Distance = 0f, m_Point = Vector3.zero });
                    continue;
                }
                float enter;
                if (!grown.RayEnter(origin, dir, out enter) || enter > maxDistance) continue;
                // The touching point: the swept shape's centre at contact, brought onto the collider.
                Vector3 point = bounds.Clamp(origin + dir * enter);
                hits.Add(new RaycastHit { m_Collider = c, m_Distance = enter, m_Point = point });
            }
            return hits;
        }

        static bool StrictlyInside(Aabb b, Vector3 p)
        {
            return p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            if (hits.Count == 0) return false;
            hitInfo = hits.OrderBy(h => h.distance).First();
            return true;
        }

        // ---- simulation (called by the core) ----

        sealed class Contact
        {
            public Collider a, b;     // a has the lower instance id
            public bool trigger;
        }

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        // Unity's default gravity, which a non-kinematic body with useGravity gains each fixed step.
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Unity's default contactOffset: solid colliders closer than the sum of theirs are in
        // contact, so a body resting where it was pushed out keeps one steady contact.
        const float ContactOffset = 0.01f;

        // An overlap no deeper than this (the rounding of the bounds) is touching, not pushed out.
        const float Touching = 1e-4f;

        // The step's solid colliders, which bodies are pushed out of, and their bodies.
        static Collider[] solids = new Collider[0];
        static Rigidbody[] solidBodies = new Rigidbody[0];

        internal static void EngineReset() { contacts.Clear(); }

        // Moves each non-kinematic body by its velocity, then sends the contact messages.
        internal static void EngineStep(float dt)
        {
            solids = Object.FindObjectsOfType<Collider>().Where(c => c.IsLive && !c.isTrigger).ToArray();
            solidBodies = solids.Select(c => c.attachedRigidbody).ToArray();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (body != null) body.Step(dt);
            UpdateContacts();
        }

        // Each solid collider of the body that overlaps a solid collider of another object is pushed
        // out along the axis of least overlap of their bounds, and the body loses its velocity into
        // that collider along that axis. No friction, bounce or rotation.
        internal static void PushOut(Rigidbody body)
        {
            Collider[] own = solids.Where((c, i) => solidBodies[i] == body).ToArray();
            for (int j = 0; j < solids.Length; j++)
            {
                if (solidBodies[j] == body) continue;
                foreach (Collider mine in own)
                {
                    Aabb a = mine.GetWorldBounds(), b = solids[j].GetWorldBounds();
                    if (!a.Overlaps(b)) continue;
                    int axis = 0;
                    float depth = float.PositiveInfinity, side = 0f;
                    for (int i = 0; i < 3; i++)
                    {
                        float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                        if (System.Math.Min(up, down) >= depth) continue;
                        depth = System.Math.Min(up, down);
                        axis = i;
                        side = up < down ? 1f : -1f;
                    }
                    if (depth > Touching)
                    {
                        Vector3 push = Vector3.zero;
                        push[axis] = side * depth;
                        body.transform.position += push;
                    }
                    Vector3 v = body.velocity;
                    if (v[axis] * side < 0f)
                    {
                        v[axis] = 0f;
                        body.velocity = v;
                    }
                }
            }
        }

        static void UpdateContacts()
        {
            Collider[] live = Object.FindObjectsOfType<Collider>().Where(c => c.IsLive).OrderBy(c => c.GetInstanceID()).ToArray();
            Aabb[] bounds = live.Select(c => c.GetWorldBounds()).ToArray();
            Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();

            Dictionary<(int, int), Contact> current = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;        // two static colliders
                    if (ra != null && ra == rb) continue;           // parts of one body
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    float reach = trigger ? 0f : 2f * ContactOffset;
                    if (!bounds[i].Expanded(new Vector3(reach, reach, reach)).Overlaps(bounds[j])) continue;
                    // Collisions need a non-kinematic body; triggers need any body.
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    current[(live[i].GetInstanceID(), live[j].GetInstanceID())] = new Contact { a = live[i], b = live[j], trigger = trigger };
                }
            }

            List<(Contact, string)> events = new List<(Contact, string)>();
            foreach (KeyValuePair<(int, int), Contact> old in contacts)
            {
                Contact now;
                if (current.TryGetValue(old.Key, out now) && now.trigger == old.Value.trigger) continue;
                // A pair whose collider was disabled, destroyed or deactivated is dropped silently.
                if (old.Value.a.IsLive && old.Value.b.IsLive) events.Add((old.Value, "Exit"));
            }
            foreach (KeyValuePair<(int, int), Contact> now in current)
            {
                Contact old;
                bool kept = contacts.TryGetValue(now.Key, out old) && old.trigger == now.Value.trigger;
                events.Add((now.Value, kept ? "Stay" : "Enter"));
            }
            contacts = current;

            foreach ((Contact c, string phase) in events.OrderBy(e => e.Item2 == "Exit" ? 0 : e.Item2 == "Enter" ? 1 : 2))
            {
                if (c.trigger)
                {
                    Send(c.a, "OnTrigger" + phase, c.b);
                    Send(c.b, "OnTrigger" + phase, c.a);
                }
                else
                {
                    Rigidbody ra = c.a.attachedRigidbody, rb = c.b.attachedRigidbody;
                    Vector3 relative = (rb != null ? rb.stepVelocity : Vector3.zero) - (ra != null ? ra.stepVelocity : Vector3.zero);
                    Send(c.a, "OnCollision" + phase, new Collision { m_Collider = c.b, m_Body = rb, m_RelativeVelocity = relative });
                    Send(c.b, "OnCollision" + phase, new Collision { m_Collider = c.a, m_Body = ra, m_RelativeVelocity = -relative });
                }
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void Send(Collider self, string message, object arg)
        {
            if (self == null || self.gameObject == null) return;
            GameObject own = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != null && body.gameObject != own)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
