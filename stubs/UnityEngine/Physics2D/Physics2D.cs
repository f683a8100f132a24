// Stand-in for UnityEngine.Physics2D: the fixed-step simulation, trigger/collision messages and queries (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Messages also reach the body's object when the collider sits on a child. A disabled collider's
    // pairs get exit messages on the next step; a destroyed one's just end. Gravity: a line
    // "gravity x y" in ProjectSettings/Physics2D.txt, else the engine default (0, -9.81).
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity = ProjectGravity();
        private const float defaultContactOffset = 0.01f;

        private struct Contact
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
        }

        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider2D, Collider2D) pair)
            {
                return RuntimeHelpers.GetHashCode(pair.Item1) ^ RuntimeHelpers.GetHashCode(pair.Item2);
            }
        }

        private static Dictionary<(Collider2D, Collider2D), Contact> contacts = NewContactTable();

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterFixedUpdate += Step;
            EngineLoop.OnReset += () =>
            {
                contacts = NewContactTable();
                gravity = ProjectGravity();
            };
        }

        /// <summary>
        /// Unity's RaycastHit2D also carries normal, distance and fraction, but this hit fills in
        /// only the collider and the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return best;
            }
            Vector2 dir = direction.normalized;
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (collider.GetShape().Raycast(origin, dir, distance, out float hitDistance) && hitDistance < bestDistance)
                {
                    bestDistance = hitDistance;
                    best = new RaycastHit2D { collider = collider, point = origin + dir * hitDistance };
                }
            }
            return best;
        }

        private static Dictionary<(Collider2D, Collider2D), Contact> NewContactTable()
        {
            return new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());
        }

        private static Vector2 ProjectGravity()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Physics2D.txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 3 && parts[0] == "gravity")
                    {
                        return new Vector2(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                            float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            return new Vector2(0f, -9.81f);
        }

        private static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    list.Add(collider);
                }
            }
            return list;
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body != null && body.gameObject.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
            }

            List<Collider2D> colliders = ActiveColliders();
            Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
            }

            Dictionary<(Collider2D, Collider2D), Contact> current = NewContactTable();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb)))
                    {
                        continue;
                    }
                    bool aStatic = ra == null || ra.bodyType == RigidbodyType2D.Static;
                    bool bStatic = rb == null || rb.bodyType == RigidbodyType2D.Static;
                    bool aDynamic = ra != null && ra.bodyType == RigidbodyType2D.Dynamic;
                    bool bDynamic = rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ((aStatic && bStatic) || (!trigger && !aDynamic && !bDynamic))
                    {
                        continue;
                    }
                    Shape2D sa = a.GetShape(), sb = b.GetShape();
                    float depth = Shape2D.Penetration(sa, sb, out Vector2 normal);
                    // Solid bodies that were touching stay in contact within the contact offset.
                    bool touching = !trigger && contacts.ContainsKey((a, b));
                    if (!(depth > (touching ? -defaultContactOffset : 0f)))
                    {
                        continue;
                    }
                    if (!trigger && depth > 0f)
                    {
                        PushApart(ra, rb, aDynamic, bDynamic, normal, depth);
                    }
                    current[(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }
            }

            List<(string, Contact)> events = new List<(string, Contact)>();
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> entry in current)
            {
                bool stays = contacts.TryGetValue(entry.Key, out Contact before) && before.trigger == entry.Value.trigger;
                events.Add((stays ? "Stay2D" : "Enter2D", entry.Value));
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> entry in contacts)
            {
                if (!current.TryGetValue(entry.Key, out Contact now) || now.trigger != entry.Value.trigger)
                {
                    events.Add(("Exit2D", entry.Value));
                }
            }
            contacts = current;

            foreach ((string phase, Contact contact) in events)
            {
                // A destroyed collider can no longer be handed over, so its pairs end without exit messages.
                if (contact.a == null || contact.b == null)
                {
                    continue;
                }
                if (contact.trigger)
                {
                    Deliver(contact.a, "OnTrigger" + phase, contact.b);
                    Deliver(contact.b, "OnTrigger" + phase, contact.a);
                }
                else
                {
                    Deliver(contact.a, "OnCollision" + phase, MakeCollision(contact.b));
                    Deliver(contact.b, "OnCollision" + phase, MakeCollision(contact.a));
                }
            }
        }

        /// <summary>
        /// Unlike Unity's solver, this only moves dynamic bodies out along the normal and removes
        /// the velocity heading into the contact. There is no bounce, friction or rotation, and two
        /// dynamic bodies each take half the depth whatever their masses.
        /// </summary>
        private static void PushApart(Rigidbody2D ra, Rigidbody2D rb, bool aDynamic, bool bDynamic, Vector2 normal, float depth)
        {
            float shareA = aDynamic ? (bDynamic ? 0.5f : 1f) : 0f;
            float shareB = bDynamic ? 1f - shareA : 0f;
            if (aDynamic)
            {
                ra.position = ra.position - normal * (depth * shareA);
                float into = Vector2.Dot(ra.velocity, normal);
                if (into > 0f)
                {
                    ra.velocity -= normal * into;
                }
            }
            if (bDynamic)
            {
                rb.position = rb.position + normal * (depth * shareB);
                float into = Vector2.Dot(rb.velocity, normal);
                if (into < 0f)
                {
                    rb.velocity -= normal * into;
                }
            }
        }

        private static Collision2D MakeCollision(Collider2D other)
        {
            return new Collision2D { collider = other, rigidbody = other != null ? other.attachedRigidbody : null };
        }

        // Sends to the collider's object, and to its body's object when that is a parent.
        private static void Deliver(Collider2D self, string message, object arg)
        {
            if (self == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject target = self.gameObject;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (self == null)
            {
                return;
            }
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, target))
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
