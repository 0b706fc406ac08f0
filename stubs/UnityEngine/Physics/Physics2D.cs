// Plain stand-in for Unity's Physics2D: point queries over the enabled colliders of active objects,
// and the step the frame loop runs each fixed update (EngineStep): bodies move, overlapping pairs
// are found, solid dynamic bodies are pushed apart, and OnTriggerEnter2D/Stay2D/Exit2D and
// OnCollisionEnter2D/Stay2D/Exit2D go to both sides' objects (the collider's and, if another, its
// body's). A pair needs a dynamic or kinematic Rigidbody2D on at least one side, as in Unity; it
// is a trigger pair if either collider is a trigger. Every solid pair reports, kinematic ones too
// (Unity leaves out a kinematic body's solid pairs with bodiless colliders; here a bodiless solid
// collider such as an explosion meets kinematic movers too). All layers collide but the pairs that
// IgnoreLayerCollision takes out, as the project's layer collision matrix does. Touching (within
// a small skin) counts as overlapping, so bodies pushed apart stay in contact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;

        // Shapes closer than this touch.
        const float Skin = 0.01f;

        static List<Contact> _contacts = new List<Contact>();
        static int[] _ignoredLayers = new int[32];

        // The colliders holding the point, by increasing z.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = AllLayers)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.Collides && InMask(collider, layerMask) && collider.OverlapPoint(point))
                {
                    found.Add(collider);
                }
            }
            return found.OrderBy(collider => collider.transform.position.z).ToArray();
        }

        internal static bool IsTouchingLayers(Collider2D collider, int layerMask)
        {
            foreach (Contact contact in _contacts)
            {
                if (ReferenceEquals(contact.A, collider) && InMask(contact.B, layerMask)
                    || ReferenceEquals(contact.B, collider) && InMask(contact.A, layerMask))
                {
                    return true;
                }
            }
            return false;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            _ignoredLayers[layer1] = ignore ? _ignoredLayers[layer1] | 1 << layer2 : _ignoredLayers[layer1] & ~(1 << layer2);
            _ignoredLayers[layer2] = ignore ? _ignoredLayers[layer2] | 1 << layer1 : _ignoredLayers[layer2] & ~(1 << layer1);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (_ignoredLayers[layer1] & 1 << layer2) != 0;
        }

        internal static void EngineReset()
        {
            _contacts = new List<Contact>();
            _ignoredLayers = new int[32];
            ResetMouse();
        }

        internal static void EngineStep(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
            }

            List<Contact> current = FindContacts();
            var previous = new Dictionary<long, Contact>();
            foreach (Contact contact in _contacts)
            {
                previous[contact.Key] = contact;
            }
            var kept = new HashSet<long>();
            foreach (Contact contact in current)
            {
                Contact old;
                if (previous.TryGetValue(contact.Key, out old) && old.IsTrigger == contact.IsTrigger)
                {
                    kept.Add(contact.Key);
                }
            }
            List<Contact> ended = new List<Contact>();
            foreach (Contact contact in _contacts)
            {
                if (!kept.Contains(contact.Key))
                {
                    ended.Add(contact);
                }
            }
            _contacts = current;

            foreach (Contact contact in ended)
            {
                Send(contact, "Exit2D");
            }
            foreach (Contact contact in current)
            {
                Send(contact, kept.Contains(contact.Key) ? "Stay2D" : "Enter2D");
            }
        }

        // Overlapping pairs, swept along x; solid pairs are pushed apart as they are found.
        static List<Contact> FindContacts()
        {
            var shapes = new List<Shape>();
            var offsets = new Dictionary<Rigidbody2D, BodyOffset>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.Collides)
                {
                    shapes.Add(new Shape(collider, offsets));
                }
            }
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].Order = i;
            }
            shapes.Sort((a, b) =>
            {
                int byX = a.MinX.CompareTo(b.MinX);
                return byX != 0 ? byX : a.Order.CompareTo(b.Order);
            });

            var contacts = new List<Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].MinX <= a.MaxX + Skin; j++)
                {
                    Shape b = shapes[j];
                    if (!a.Moves && !b.Moves || a.Body != null && ReferenceEquals(a.Body, b.Body) ||
                        GetIgnoreLayerCollision(a.Collider.gameObject.layer, b.Collider.gameObject.layer))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float separation = Separation(a, b, out normal);
                    if (separation > Skin)
                    {
                        continue;
                    }
                    bool isTrigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!isTrigger && separation < 0f)
                    {
                        PushApart(a, b, normal, -separation);
                    }
                    contacts.Add(new Contact(a.Collider, b.Collider, isTrigger));
                }
            }
            return contacts;
        }

        // The gap between two shapes (negative when they overlap) and the direction from a to b.
        static float Separation(Shape a, Shape b, out Vector2 normal)
        {
            Vector2 d = b.Center - a.Center;
            if (a.Round && b.Round)
            {
                float distance = d.magnitude;
                normal = distance > 0f ? d / distance : Vector2.right;
                return distance - a.Half.x - b.Half.x;
            }
            if (a.Round || b.Round)
            {
                Shape circle = a.Round ? a : b;
                Shape box = a.Round ? b : a;
                Vector2 local = circle.Center - box.Center;
                Vector2 closest = new Vector2(
                    Mathf.Clamp(local.x, -box.Half.x, box.Half.x), Mathf.Clamp(local.y, -box.Half.y, box.Half.y));
                Vector2 outward;
                float separation;
                if (closest != local)
                {
                    Vector2 gap = local - closest;
                    float distance = gap.magnitude;
                    outward = gap / distance;
                    separation = distance - circle.Half.x;
                }
                else
                {
                    separation = BoxSeparation(local, box.Half, Vector2.zero, out outward) - circle.Half.x;
                }
                normal = a.Round ? -outward : outward;
                return separation;
            }
            return BoxSeparation(d, a.Half, b.Half, out normal);
        }

        // Two boxes whose centres are d apart: the gap along the axis of least overlap.
        static float BoxSeparation(Vector2 d, Vector2 halfA, Vector2 halfB, out Vector2 normal)
        {
            float gapX = Mathf.Abs(d.x) - halfA.x - halfB.x;
            float gapY = Mathf.Abs(d.y) - halfA.y - halfB.y;
            if (gapX >= gapY)
            {
                normal = new Vector2(d.x < 0f ? -1f : 1f, 0f);
                return gapX;
            }
            normal = new Vector2(0f, d.y < 0f ? -1f : 1f);
            return gapY;
        }

        // Dynamic bodies move out of the overlap in inverse proportion to their mass and lose the
        // speed with which they approach each other.
        static void PushApart(Shape a, Shape b, Vector2 normal, float depth)
        {
            float wa = a.Body != null ? a.Body.InverseMass : 0f;
            float wb = b.Body != null ? b.Body.InverseMass : 0f;
            if (wa + wb <= 0f)
            {
                return;
            }
            Vector2 moveA = -normal * (depth * wa / (wa + wb));
            Vector2 moveB = normal * (depth * wb / (wa + wb));
            if (wa > 0f)
            {
                a.Body.Translate(moveA);
                a.Offset.Value += moveA;
            }
            if (wb > 0f)
            {
                b.Body.Translate(moveB);
                b.Offset.Value += moveB;
            }

            Vector2 va = a.Body != null ? a.Body.velocity : Vector2.zero;
            Vector2 vb = b.Body != null ? b.Body.velocity : Vector2.zero;
            float approach = Vector2.Dot(vb - va, normal);
            if (approach < 0f)
            {
                float impulse = -approach / (wa + wb);
                if (wa > 0f)
                {
                    a.Body.velocity = va - normal * (impulse * wa);
                }
                if (wb > 0f)
                {
                    b.Body.velocity = vb + normal * (impulse * wb);
                }
            }
        }

        // "Enter2D", "Stay2D" or "Exit2D" to both sides of the pair.
        static void Send(Contact contact, string phase)
        {
            if (contact.IsTrigger)
            {
                SendToSide(contact.A, "OnTrigger" + phase, contact.B);
                SendToSide(contact.B, "OnTrigger" + phase, contact.A);
            }
            else
            {
                SendToSide(contact.A, "OnCollision" + phase, new Collision2D(contact.B));
                SendToSide(contact.B, "OnCollision" + phase, new Collision2D(contact.A));
            }
        }

        // A destroyed collider's side gets nothing, nor does an inactive object.
        static void SendToSide(Collider2D collider, string message, object arg)
        {
            if (collider == null)
            {
                return;
            }
            GameObject own = collider.gameObject;
            Rigidbody2D body = collider.attachedRigidbody;
            if (own.activeInHierarchy)
            {
                own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
            if (body != null && body.gameObject != own && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool InMask(Collider2D collider, int layerMask)
        {
            return collider != null && (layerMask & (1 << collider.gameObject.layer)) != 0;
        }

        // How far the step has pushed a body; all its shapes move with it.
        class BodyOffset
        {
            public Vector2 Value;
        }

        // A collider's world shape for one step.
        class Shape
        {
            public readonly Collider2D Collider;
            public readonly Rigidbody2D Body;
            public readonly BodyOffset Offset;
            public readonly bool Round;
            public readonly Vector2 Half;
            public int Order;
            readonly Vector2 _center;

            public Shape(Collider2D collider, Dictionary<Rigidbody2D, BodyOffset> offsets)
            {
                Collider = collider;
                Body = collider.attachedRigidbody;
                Round = collider.IsRound;
                collider.WorldBox(out _center, out Half);
                if (Body != null && !offsets.TryGetValue(Body, out Offset))
                {
                    Offset = new BodyOffset();
                    offsets[Body] = Offset;
                }
            }

            // Only a dynamic or kinematic body makes pairs.
            public bool Moves
            {
                get { return Body != null && Body.bodyType != RigidbodyType2D.Static; }
            }

            public Vector2 Center
            {
                get { return Offset != null ? _center + Offset.Value : _center; }
            }

            public float MinX
            {
                get { return Center.x - Half.x; }
            }

            public float MaxX
            {
                get { return Center.x + Half.x; }
            }
        }

        class Contact
        {
            public readonly Collider2D A;
            public readonly Collider2D B;
            public readonly bool IsTrigger;
            public readonly long Key;

            public Contact(Collider2D a, Collider2D b, bool isTrigger)
            {
                A = a;
                B = b;
                IsTrigger = isTrigger;
                int idA = a.GetInstanceID();
                int idB = b.GetInstanceID();
                Key = idA < idB ? ((long)idA << 32) | (uint)idB : ((long)idB << 32) | (uint)idA;
            }
        }
    }
}
