// Stand-in for Unity's Physics: no physics engine. Queries test rays, swept spheres and boxes
// against the world-space axis-aligned bounds of the enabled colliders on active objects, with
// layer masks and QueryTriggerInteraction.Ignore (the only mode the scripts pass).
// EngineStep (called by the core each fixed step) moves bodies and sends the trigger/collision
// messages for collider bounds that begin, keep or stop overlapping.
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

        internal static void EngineReset() { contacts.Clear(); }

        // Moves each non-kinematic body by its velocity, then sends the contact messages.
        internal static void EngineStep(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (body != null) body.Step(dt);
            UpdateContacts();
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
                    if (!bounds[i].Overlaps(bounds[j])) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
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
                    Send(c.a, "OnCollision" + phase, new Collision { m_Collider = c.b, m_Body = c.b.attachedRigidbody });
                    Send(c.b, "OnCollision" + phase, new Collision { m_Collider = c.a, m_Body = c.a.attachedRigidbody });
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
