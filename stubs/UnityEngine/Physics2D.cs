// Stand-in for Unity 4.6's 2D physics (engine not available here), plain: a Rigidbody2D integrates
// its forces, drag and velocities each step; colliders are axis-aligned boxes (a circle is its
// box) whose overlaps give the trigger and collision messages, raycasts and overlap tests.
// There is no solver: bodies are not pushed apart. The game is top-down, so there is no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque;

        public void AddForce(Vector2 force) { this.force += force; }
        public void AddRelativeForce(Vector2 relativeForce) { force += (Vector2)(transform.rotation * (Vector3)relativeForce); }
        public void AddTorque(float torque) { this.torque += torque; }
        public Vector2 GetVector(Vector2 vector) { return transform.InverseTransformDirection(vector); }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                float m = mass > 0 ? mass : 1f;
                velocity = (velocity + force / m * dt) * (1f / (1f + drag * dt));
                // Torque is divided by mass here, while Unity divides it by the body's rotational
                // inertia, so one torque spins bodies of different sizes at different rates than
                // Unity would.
                angularVelocity = (angularVelocity + torque / m * Mathf.Rad2Deg * dt) * (1f / (1f + angularDrag * dt));
            }
            force = Vector2.zero;
            torque = 0f;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0f, 0f, transform.eulerAngles.z + angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 center { get; set; }

        internal Rigidbody2D attachedRigidbody { get { var t = transform; while ((object)t != null && t.GetComponent<Rigidbody2D>() == null) t = t.parent; return (object)t == null ? null : t.GetComponent<Rigidbody2D>(); } }

        internal virtual Vector2 Extents { get { return Vector2.zero; } }

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                Vector2 e = Extents;
                e = new Vector2(Mathf.Abs(e.x * s.x), Mathf.Abs(e.y * s.y));
                float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Abs(Mathf.Cos(a)), n = Mathf.Abs(Mathf.Sin(a));
                var ext = new Vector3(c * e.x + n * e.y, n * e.x + c * e.y, 0f);
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }

        /// <summary>
        /// The point is tested against bounds, the axis-aligned box that encloses the collider,
        /// while Unity tests the collider's real shape, so a point near a circle's edge or a
        /// rotated box's corner can count here and not in Unity.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Extents { get { return size * 0.5f; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 Extents { get { return new Vector2(radius, radius); } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static void Reset() { contacts.Clear(); }

        static Collider2D[] Active()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        internal static void Simulate(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(dt);
            var all = Active();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((object)ra == (object)rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if (!(trigger ? (ra != null || rb != null) : dynamic) || !Overlap(a.bounds, b.bounds)) continue;
                    now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in now) Send(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToArray())
                if (pair.Item1 && pair.Item2) Send(pair, "Exit");
            contacts = now;
        }

        static void Send(Tuple<Collider2D, Collider2D> pair, string phase)
        {
            Collider2D a = pair.Item1, b = pair.Item2;
            if (a.isTrigger || b.isTrigger)
            {
                Notify(a, "OnTrigger" + phase + "2D", b);
                Notify(b, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Notify(a, "OnCollision" + phase + "2D", new Collision2D { collider = b });
                Notify(b, "OnCollision" + phase + "2D", new Collision2D { collider = a });
            }
        }

        static void Notify(Collider2D c, string message, object arg)
        {
            if (!c) return;
            EngineLoop.Broadcast(c.gameObject, message, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) EngineLoop.Broadcast(body.gameObject, message, arg);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            // No layer mask is applied here, so colliders on the Ignore Raycast layer are found
            // too, while Unity's overload without a mask skips that layer by default.
            return Active().Where(c => c.bounds.SqrDistance(point) <= radius * radius).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return RaycastAll(origin, direction, Mathf.Infinity, ~(1 << 2)).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float enter = 0f, exit = distance;
                if (Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit) && Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit))
                    hits.Add(new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Mathf.Max(enter, Mathf.Min(t1, t2));
            exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            return enter <= exit;
        }
    }

    public static class Physics
    {
        // The game's scenes hold no 3D colliders; one that a scene adds is the box of its
        // transform (a default BoxCollider, or a Quad's), and the ray hits the nearest.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            // Layers are not checked and the hit gets only a point and a distance, while Unity's
            // overload skips the Ignore Raycast layer by default and also reports the hit collider
            // and surface normal.
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
            {
                Vector3 p = c.transform.position, e = c.transform.lossyScale * 0.5f, o = ray.origin, d = ray.direction;
                float enter = 0f, exit = hit ? hitInfo.distance : maxDistance;
                if (Physics2D.Slab(o.x, d.x, p.x - Mathf.Abs(e.x), p.x + Mathf.Abs(e.x), ref enter, ref exit) && Physics2D.Slab(o.y, d.y, p.y - Mathf.Abs(e.y), p.y + Mathf.Abs(e.y), ref enter, ref exit)
                    && Physics2D.Slab(o.z, d.z, p.z - Mathf.Abs(e.z), p.z + Mathf.Abs(e.z), ref enter, ref exit))
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(enter), distance = enter };
                    hit = true;
                }
            }
            return hit;
        }
    }
}
