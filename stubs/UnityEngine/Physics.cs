// Stand-in for Unity's UnityEngine.Physics: plain physics over spheres. Each enabled collider counts as
// the sphere round it (Collider.GetWorldSphere); Simulate moves the rigidbodies, pushes touching
// bodies apart and sends the contact messages; the queries answer from the same spheres.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Physics
    {
        /// <summary>Colliders closer than this count as touching (Unity's default contact offset).</summary>
        const float ContactOffset = 0.01f;

        /// <summary>Unity's default physic material does not bounce.</summary>
        const float Bounciness = 0f;

        const int AllLayers = -1;
        const int DefaultRaycastLayers = ~(1 << 2);

        static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
        static Dictionary<Pair, Contact> s_Contacts = new Dictionary<Pair, Contact>();

        /// <summary>host API (as Unity's layer collision matrix): colliders on these layers do not touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_IgnoredLayers[layer1, layer2] = ignore;
            s_IgnoredLayers[layer2, layer1] = ignore;
        }

        // ---------------------------------------------------------------- queries

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);

        /// <summary>Every enabled collider on a layer in layerMask whose sphere meets the given one.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Overlapping(position, radius, layerMask).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results) =>
            OverlapSphereNonAlloc(position, radius, results, AllLayers);

        /// <summary>As OverlapSphere, into results; returns how many were stored (at most results.Length).</summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider collider in Overlapping(position, radius, layerMask))
            {
                if (count == results.Length) break;
                results[count++] = collider;
            }
            return count;
        }

        static IEnumerable<Collider> Overlapping(Vector3 position, float radius, int layerMask)
        {
            foreach (Body body in Bodies(layerMask, false))
                if ((body.Center - position).sqrMagnitude <= (body.Radius + radius) * (body.Radius + radius))
                    yield return body.Collider;
        }

        /// <summary>
        /// The colliders that the ray enters within maxDistance, nearest first, into results; a collider
        /// that holds the origin is not hit (as in Unity). Returns how many were stored.
        /// </summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return 0;
            var hits = new List<RaycastHit>();
            foreach (Body body in Bodies(layerMask, false))
            {
                Vector3 toCenter = body.Center - origin;
                float along = Vector3.Dot(toCenter, dir);
                float sqrOff = toCenter.sqrMagnitude - along * along;
                float sqrRadius = body.Radius * body.Radius;
                if (toCenter.sqrMagnitude <= sqrRadius || sqrOff > sqrRadius) continue;
                float distance = along - Mathf.Sqrt(sqrRadius - sqrOff);
                if (distance < 0f || distance > maxDistance) continue;
                hits.Add(new RaycastHit { m_Collider = body.Collider, m_Point = origin + dir * distance, m_Distance = distance });
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            int count = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        // ---------------------------------------------------------------- simulation

        /// <summary>
        /// One fixed step (called by EngineLoop): moves every non-kinematic rigidbody, resolves the
        /// touching pairs, then sends OnCollisionEnter/Stay/Exit and OnTriggerEnter/Stay/Exit.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rigidbody in Object.AllLive<Rigidbody>().ToList())
            {
                if (rigidbody.isKinematic) rigidbody.ClearPending();
                else rigidbody.Step(dt);
            }

            List<Body> bodies = Bodies(AllLayers, true).ToList();
            var current = new Dictionary<Pair, Contact>();
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Body a = bodies[i], b = bodies[j];
                    if (a.Rigidbody == null && b.Rigidbody == null) continue;
                    if (a.Rigidbody != null && ReferenceEquals(a.Rigidbody, b.Rigidbody)) continue;
                    if (s_IgnoredLayers[a.Layer, b.Layer]) continue;
                    float reach = a.Radius + b.Radius;
                    if ((b.Center - a.Center).sqrMagnitude > (reach + ContactOffset) * (reach + ContactOffset)) continue;

                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!trigger && !a.Dynamic && !b.Dynamic) continue;
                    var contact = new Contact { A = a.Collider, B = b.Collider, Trigger = trigger };
                    if (!trigger) Resolve(a, b, contact);
                    current[new Pair(a.Collider, b.Collider)] = contact;
                }
            }

            var messages = new List<(Contact contact, string phase)>();
            foreach (var entry in current)
                messages.Add((entry.Value, s_Contacts.ContainsKey(entry.Key) ? "Stay" : "Enter"));
            var live = new HashSet<Collider>(bodies.Select(b => b.Collider));
            foreach (var entry in s_Contacts)
            {
                // Pairs whose collider went away (destroyed, disabled, inactive) end without a message.
                if (!current.ContainsKey(entry.Key) && live.Contains(entry.Value.A) && live.Contains(entry.Value.B))
                    messages.Add((entry.Value, "Exit"));
            }
            s_Contacts = current;

            foreach (var (contact, phase) in messages)
            {
                Send(contact, phase, contact.A, contact.B, -contact.Impulse);
                Send(contact, phase, contact.B, contact.A, contact.Impulse);
            }
        }

        /// <summary>
        /// Stops the two bodies approaching along the line between their centres (an impulse from
        /// the mass ratio) and moves them apart until the spheres no longer overlap.
        /// </summary>
        static void Resolve(Body a, Body b, Contact contact)
        {
            Vector3 delta = b.Center - a.Center;
            float distance = delta.magnitude;
            // Coincident centres part along +x, a fixed direction in the game's plane.
            Vector3 normal = distance > Vector3.kEpsilon ? delta / distance : Vector3.right;
            contact.Point = a.Center + normal * (a.Radius - (a.Radius + b.Radius - distance) * 0.5f);

            float inverseA = a.Dynamic ? 1f / a.Rigidbody.mass : 0f;
            float inverseB = b.Dynamic ? 1f / b.Rigidbody.mass : 0f;
            float inverseSum = inverseA + inverseB;
            Vector3 velocityA = a.Dynamic ? a.Rigidbody.velocity : Vector3.zero;
            Vector3 velocityB = b.Dynamic ? b.Rigidbody.velocity : Vector3.zero;
            float approach = Vector3.Dot(velocityB - velocityA, normal);
            if (approach < 0f)
            {
                float j = -(1f + Bounciness) * approach / inverseSum;
                contact.Impulse = normal * j;
                if (a.Dynamic) a.Rigidbody.velocity = velocityA - normal * (j * inverseA);
                if (b.Dynamic) b.Rigidbody.velocity = velocityB + normal * (j * inverseB);
            }

            float depth = a.Radius + b.Radius - distance;
            if (depth > 0f)
            {
                if (a.Dynamic) a.Rigidbody.position -= normal * (depth * inverseA / inverseSum);
                if (b.Dynamic) b.Rigidbody.position += normal * (depth * inverseB / inverseSum);
            }
        }

        /// <summary>Sends the message to the receiving collider's object and to its rigidbody's object.</summary>
        static void Send(Contact contact, string phase, Collider self, Collider other, Vector3 impulse)
        {
            object argument;
            if (contact.Trigger)
                argument = other;
            else
            {
                var contacts = phase == "Exit"
                    ? new ContactPoint[0]
                    : new[] { new ContactPoint { m_Point = contact.Point, m_ThisCollider = self } };
                argument = new Collision(other, phase == "Exit" ? Vector3.zero : impulse, contacts);
            }
            string message = (contact.Trigger ? "OnTrigger" : "OnCollision") + phase;

            GameObject target = self.gameObject;
            target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, target))
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }

        // ---------------------------------------------------------------- spheres

        /// <summary>An enabled live collider as the stand-in sees it (its rigidbody only when asked for).</summary>
        struct Body
        {
            public Collider Collider;
            public Vector3 Center;
            public float Radius;
            public int Layer;
            public Rigidbody Rigidbody;
            public bool Dynamic;
        }

        static IEnumerable<Body> Bodies(int layerMask, bool withRigidbodies)
        {
            foreach (Collider collider in Object.AllLive<Collider>().ToList())
            {
                if (!collider.enabled) continue;
                int layer = collider.gameObject.layer;
                if ((layerMask & (1 << layer)) == 0) continue;
                collider.GetWorldSphere(out Vector3 center, out float radius);
                Rigidbody rigidbody = withRigidbodies ? collider.attachedRigidbody : null;
                yield return new Body
                {
                    Collider = collider, Center = center, Radius = radius, Layer = layer,
                    Rigidbody = rigidbody, Dynamic = rigidbody != null && !rigidbody.isKinematic,
                };
            }
        }

        /// <summary>A touching pair of colliders in this step.</summary>
        class Contact
        {
            public Collider A, B;
            public bool Trigger;
            public Vector3 Point;
            /// <summary>The impulse given to B (A got its opposite).</summary>
            public Vector3 Impulse;
        }

        /// <summary>An unordered pair of colliders, by identity.</summary>
        readonly struct Pair : System.IEquatable<Pair>
        {
            readonly Collider _a, _b;

            public Pair(Collider a, Collider b) { _a = a; _b = b; }

            public bool Equals(Pair other) =>
                (ReferenceEquals(_a, other._a) && ReferenceEquals(_b, other._b)) ||
                (ReferenceEquals(_a, other._b) && ReferenceEquals(_b, other._a));

            public override bool Equals(object obj) => obj is Pair other && Equals(other);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(_a) ^ RuntimeHelpers.GetHashCode(_b);
        }
    }
}
