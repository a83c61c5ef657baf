// Stand-in for UnityEngine physics (Collider, SphereCollider, BoxCollider, Rigidbody, ForceMode, Collision,
// ContactPoint, Physics): bodies move by velocity and gravity, shapes are spheres and axis-aligned boxes,
// colliders are swept between fixed steps and OnCollisionEnter is sent when a pair starts to touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal override bool IsEnabled => enabled;
        internal Vector3 at, ext, last;
        internal int seen = int.MinValue;
        internal abstract bool Round { get; }
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 Extent { get; }
        internal void OnEnable() => seen = int.MinValue;
        internal Collider Refresh() { at = transform.TransformPoint(LocalCenter); ext = Extent; return this; }
        // The point of this shape, placed with its centre at c, closest to p (p itself when inside).
        internal Vector3 Closest(Vector3 c, Vector3 p)
        {
            Vector3 d = p - c;
            if (!Round) return c + new Vector3(Mathf.Clamp(d.x, -ext.x, ext.x), Mathf.Clamp(d.y, -ext.y, ext.y), Mathf.Clamp(d.z, -ext.z, ext.z));
            float m = d.magnitude;
            return m <= ext.x ? p : c + d * (ext.x / m);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override bool Round => true;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 Extent
        {
            get { Vector3 s = transform.lossyScale; float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public Vector3 center;
        internal override bool Round => false;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 Extent
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f; }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity { get; set; }
        /// <summary>
        /// The value is stored but never applied by Step, so bodies do not rotate, unlike Unity,
        /// which turns a body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        internal Vector3 accel;

        // Unity: forces on an inactive body have no effect; Force/Acceleration act over the next step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!gameObject.activeInHierarchy) return;
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // Describes the other side of a contact.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static int step;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.Closest(c.at, position) - position).sqrMagnitude <= radius * radius).ToArray();

        // Enabled colliders on active objects, with their world shape refreshed.
        internal static Collider[] Live() => StandIn.Engine.Components<Collider>().Where(c => c.enabled).Select(c => c.Refresh()).ToArray();

        // Does a shape (sphere of radius ext.x if round, else box of half-size ext) whose centre moves a->b
        // meet collider c where it was last refreshed? t is the first touching fraction of the way.
        internal static bool Sweep(Vector3 a, Vector3 b, bool round, Vector3 ext, Collider c, out float t)
        {
            Vector3 e = ext + c.ext;
            if (round && c.Round) return SegSphere(a, b, c.at, e.x, out t);
            t = 0; float t1 = 1;
            return Slab(a.x, b.x - a.x, c.at.x, e.x, ref t, ref t1) && Slab(a.y, b.y - a.y, c.at.y, e.y, ref t, ref t1) && Slab(a.z, b.z - a.z, c.at.z, e.z, ref t, ref t1);
        }

        static bool SegSphere(Vector3 a, Vector3 b, Vector3 c, float r, out float t)
        {
            Vector3 d = b - a, m = a - c;
            t = 0;
            float k = Vector3.Dot(m, m) - r * r;
            if (k <= 0) return true;
            float dd = Vector3.Dot(d, d), md = Vector3.Dot(m, d), disc = md * md - dd * k;
            if (dd < 1e-12f || md >= 0 || disc < 0) return false;
            t = (-md - MathF.Sqrt(disc)) / dd;
            return t <= 1;
        }

        static bool Slab(float a, float d, float c, float e, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return Math.Abs(a - c) <= e;
            float u = (c - e - a) / d, v = (c + e - a) / d;
            if (u > v) (u, v) = (v, u);
            t0 = Math.Max(t0, u); t1 = Math.Min(t1, v);
            return t0 <= t1;
        }

        static Vector3 Unit(Vector3 v, Vector3 fallback)
        {
            if (v.sqrMagnitude > 1e-10f) return v.normalized;
            return fallback.sqrMagnitude > 1e-10f ? fallback.normalized : Vector3.up;
        }

        internal static void Step(float dt)
        {
            // Colliders new to this step (or enabled again) sweep from where they are before the bodies move.
            foreach (var c in Live()) if (c.seen != step - 1)
            {
                c.last = c.at; c.seen = step - 1;
                touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c);
            }
            // Bodies only move by velocity and gravity and are never pushed apart or bounced,
            // whereas Unity's solver stops colliding bodies from passing through each other.
            foreach (var rb in StandIn.Engine.Components<Rigidbody>())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity += (rb.accel + (rb.useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
                    rb.transform.position += rb.velocity * dt;
                }
                rb.accel = Vector3.zero;
            }
            var cs = Live();
            int n = cs.Length;
            var body = new Rigidbody[n];
            var from = new Vector3[n];
            for (int i = 0; i < n; i++) { body[i] = cs[i].GetComponentInParent<Rigidbody>(); from[i] = cs[i].last; }
            var now = new HashSet<(Collider, Collider)>();
            var hits = new List<(Collider to, Rigidbody body, Collision what)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider A = cs[i], B = cs[j];
                    // Pairs of a kinematic body with a static collider, or with another kinematic
                    // body, still produce OnCollisionEnter here, while Unity sends no collision
                    // messages for those pairs.
                    if (body[i] == body[j]) continue; // both static, or one body
                    // A's centre relative to B, with B kept where it is now.
                    Vector3 a = from[i] + B.at - from[j], b = A.at;
                    if (!Sweep(a, b, A.Round, A.ext, B, out float t)) continue;
                    now.Add((A, B));
                    if (touching.Contains((A, B)) || touching.Contains((B, A))) continue;
                    // Both centres at the moment of touching.
                    Vector3 back = (B.at - from[j]) * (1 - t), pa = a + (b - a) * t - back, pb = B.at - back;
                    Vector3 onB = B.Closest(pb, pa), onA = A.Closest(pa, pb), normal = Unit(pa - onB, Unit(a - b, pa - pb));
                    hits.Add((A, body[i], new Collision { collider = B, rigidbody = body[j], contacts = new[] { new ContactPoint { point = onB, normal = normal } } }));
                    hits.Add((B, body[j], new Collision { collider = A, rigidbody = body[i], contacts = new[] { new ContactPoint { point = onA, normal = -normal } } }));
                }
            touching = now;
            foreach (var c in cs) { c.last = c.at; c.seen = step; }
            step++;
            foreach (var h in hits)
            {
                StandIn.Engine.Send(h.to.gameObject, "OnCollisionEnter", h.what);
                if (h.body != null && h.body.gameObject != h.to.gameObject) StandIn.Engine.Send(h.body.gameObject, "OnCollisionEnter", h.what);
            }
        }
    }
}
