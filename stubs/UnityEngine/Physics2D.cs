// Stand-in for the Unity engine (not Unity's code): simple 2D physics. Bodies move only where the
// scripts move them; each fixed step finds which colliders touch and sends the contact messages.
// A dynamic body that runs into a solid edge without a body (the level's walls) goes back to where
// it last stood free of one; there is no other solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;

        internal Vector3? freePosition;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>
        /// The outline in world space; closed for every shape but the edge.
        /// </summary>
        internal abstract Vector2[] WorldPoints();

        internal virtual bool Closed
        {
            get { return true; }
        }

        /// <summary>
        /// No collider offset is applied, as these colliders have none, unlike Unity, where each
        /// Collider2D's offset shifts its shape away from the transform.
        /// </summary>
        internal Vector2 World(Vector2 local)
        {
            return transform.TransformPoint(local);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override Vector2[] WorldPoints()
        {
            return new[] { World(Vector2.zero) };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2[] WorldPoints()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0, 0.5f) };

        internal override Vector2[] WorldPoints()
        {
            return points.Select(World).ToArray();
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override bool Closed
        {
            get { return false; }
        }

        internal override Vector2[] WorldPoints()
        {
            return points.Select(World).ToArray();
        }
    }

    /// <summary>
    /// Carries only the other collider, unlike Unity's Collision2D, which also gives the contact
    /// points, the relative velocity and the other rigidbody.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    /// <summary>
    /// Layer numbers and the names the host gives them.
    /// </summary>
    public struct LayerMask
    {
        /// <summary>
        /// Every layer starts unnamed here, so until the host fills this in, even layer 0 gives ""
        /// from LayerToName and NameToLayer("Default") gives -1, unlike Unity, where built-in
        /// layers such as Default always have names.
        /// </summary>
        internal static string[] names = new string[32];

        public int value;

        internal static void Reset()
        {
            names = new string[32];
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        }

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            contacts = new HashSet<(Collider2D, Collider2D)>();
        }

        /// <summary>
        /// Along -z this is a point query: the closed shapes that hold the origin, on a layer in
        /// the mask.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored and each hit's point is the origin, unlike Unity,
            // which casts along direction up to distance and reports where the ray meets each
            // collider.
            return Engine.ActiveColliders()
                .Where(c => c.Closed && (layerMask & 1 << c.gameObject.layer) != 0 && Contains(c, origin))
                .Select(c => new RaycastHit2D { collider = c, point = origin })
                .ToArray();
        }

        /// <summary>
        /// Two enabled colliders touch when at least one has a body above it (not the same one) and
        /// their outlines cross or one lies inside the other's closed shape.
        /// </summary>
        internal static void Simulate()
        {
            List<Collider2D> colliders = Engine.ActiveColliders().ToList();
            HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> ordered = new List<(Collider2D, Collider2D)>();
            HashSet<Rigidbody2D> blocked = new HashSet<Rigidbody2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB) continue;
                    if (!Touch(a, b)) continue;
                    current.Add((a, b));
                    ordered.Add((a, b));
                    // Any pair with a body gets collision messages here, whatever its body types,
                    // unlike Unity, where a kinematic body touching another kinematic or a static
                    // one gets none unless full kinematic contacts are turned on.
                    if (a.isTrigger || b.isTrigger) continue;
                    if (bodyB == null && b is EdgeCollider2D && bodyA.bodyType == RigidbodyType2D.Dynamic) blocked.Add(bodyA);
                    if (bodyA == null && a is EdgeCollider2D && bodyB.bodyType == RigidbodyType2D.Dynamic) blocked.Add(bodyB);
                }
            }
            foreach (Rigidbody2D body in colliders.Select(c => c.attachedRigidbody).Where(b => b != null).Distinct())
            {
                if (body.bodyType != RigidbodyType2D.Dynamic) continue;
                if (!blocked.Contains(body)) body.freePosition = body.transform.position;
                else if (body.freePosition.HasValue) body.transform.position = body.freePosition.Value;
            }

            foreach ((Collider2D a, Collider2D b) in ordered)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                bool stays = contacts.Contains((a, b));
                // A trigger pair that stays gets no message here, unlike Unity, which sends
                // OnTriggerStay2D every step while the colliders overlap.
                if (trigger && stays) continue;
                string message = trigger ? "OnTriggerEnter2D" : stays ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                SendBoth(a, b, message, trigger);
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(pair => !current.Contains(pair)).ToList())
            {
                bool trigger = a.isTrigger || b.isTrigger;
                SendBoth(a, b, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger);
            }
            contacts = current;
        }

        private static void SendBoth(Collider2D a, Collider2D b, string message, bool trigger)
        {
            Send(a, b, message, trigger);
            Send(b, a, message, trigger);
        }

        private static void Send(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            object argument = trigger ? other : (object)new Collision2D { collider = other };
            List<GameObject> receivers = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject receiver in receivers.Where(r => r.activeInHierarchy))
                foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
                    Engine.Send(mb, message, argument);
        }

        private static bool Contains(Collider2D collider, Vector2 point)
        {
            if (collider is CircleCollider2D circle)
                return Vector2.Distance(circle.WorldPoints()[0], point) <= circle.WorldRadius;
            return collider.Closed && Inside(point, collider.WorldPoints());
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            if (b is CircleCollider2D && !(a is CircleCollider2D)) (a, b) = (b, a);
            if (a is CircleCollider2D circle)
            {
                Vector2 centre = circle.WorldPoints()[0];
                float r = circle.WorldRadius;
                if (b is CircleCollider2D other)
                    return Vector2.Distance(centre, other.WorldPoints()[0]) <= r + other.WorldRadius;
                Vector2[] outline = b.WorldPoints();
                if (b.Closed && Inside(centre, outline)) return true;
                return Segments(outline, b.Closed).Any(s => DistanceToSegment(centre, s.Item1, s.Item2) <= r);
            }

            Vector2[] pa = a.WorldPoints(), pb = b.WorldPoints();
            var sa = Segments(pa, a.Closed).ToList();
            var sb = Segments(pb, b.Closed).ToList();
            if (sa.Any(s => sb.Any(t => Cross(s.Item1, s.Item2, t.Item1, t.Item2)))) return true;
            return (b.Closed && pa.Any(p => Inside(p, pb))) || (a.Closed && pb.Any(p => Inside(p, pa)));
        }

        private static IEnumerable<(Vector2, Vector2)> Segments(Vector2[] points, bool closed)
        {
            for (int i = 0; i + 1 < points.Length; i++) yield return (points[i], points[i + 1]);
            if (closed && points.Length > 2) yield return (points[points.Length - 1], points[0]);
        }

        private static bool Inside(Vector2 p, Vector2[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 a = polygon[i], b = polygon[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }

        private static float Orientation(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        private static bool Cross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Orientation(q1, q2, p1), d2 = Orientation(q1, q2, p2);
            float d3 = Orientation(p1, p2, q1), d4 = Orientation(p1, p2, q2);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && OnSegment(q1, q2, p1)) || (d2 == 0 && OnSegment(q1, q2, p2))
                || (d3 == 0 && OnSegment(p1, p2, q1)) || (d4 == 0 && OnSegment(p1, p2, q2));
        }

        private static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            return Mathf.Min(a.x, b.x) <= p.x && p.x <= Mathf.Max(a.x, b.x) && Mathf.Min(a.y, b.y) <= p.y && p.y <= Mathf.Max(a.y, b.y);
        }

        private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float lengthSquared = ab.x * ab.x + ab.y * ab.y;
            float t = lengthSquared == 0 ? 0 : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSquared);
            return Vector2.Distance(p, a + ab * t);
        }
    }
}
