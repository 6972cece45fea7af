// Stand-in for the Unity engine: colliders, contacts and raycasts, without a solver.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Enabled, not destroyed, on an active object.
        internal bool Live => this != null && enabled && gameObject != null && gameObject.activeInHierarchy;
        internal virtual bool Contains(Vector3 p) => false;
        // Entry distance t >= 0 along a unit direction.
        internal virtual bool RayEntry(Vector3 o, Vector3 d, out float t) { t = 0; return false; }
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))); }
        }
        internal override bool Contains(Vector3 p) { var d = p - WorldCenter; float r = WorldRadius; return Dot(d, d) < r * r; }
        internal override bool RayEntry(Vector3 o, Vector3 d, out float t)
        {
            var c = WorldCenter; float r = WorldRadius; var m = o - c;
            float b = Dot(m, d), disc = b * b - (Dot(m, m) - r * r);
            t = 0;
            if (disc < 0) return false;
            t = -b - MathF.Sqrt(disc);
            return t >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        /// <summary>
        /// The transform's rotation is ignored, so the box stays axis-aligned in world space;
        /// Unity's BoxCollider turns with its object.
        /// </summary>
        internal Vector3 HalfExtents
        {
            get { var s = transform.lossyScale; return new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) * 0.5f; }
        }
        internal override bool Contains(Vector3 p)
        {
            var c = WorldCenter; var h = HalfExtents;
            return MathF.Abs(p.x - c.x) < h.x && MathF.Abs(p.y - c.y) < h.y && MathF.Abs(p.z - c.z) < h.z;
        }
        internal override bool RayEntry(Vector3 o, Vector3 d, out float t)
        {
            // Slab method on the axis-aligned box.
            var c = WorldCenter; var h = HalfExtents;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = (i == 0 ? c.x : i == 1 ? c.y : c.z) - (i == 0 ? h.x : i == 1 ? h.y : h.z);
                float hi = lo + 2 * (i == 0 ? h.x : i == 1 ? h.y : h.z);
                if (di == 0) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float near = MathF.Min(t1, t2), far = MathF.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = i; }
                tmax = MathF.Min(tmax, far);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            t = tmin;
            return true;
        }
    }

    public enum RigidbodyConstraints { None }

    // Keeps the settings the scripts give it; nothing moves it, so forces are taken and dropped.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddTorque(Vector3 torque) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
        public Collision(Collider other) { collider = other; }
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);

        // Nearest hit within maxDistance; triggers count, colliders containing the origin do not.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float len = MathF.Sqrt(Collider.Dot(direction, direction));
            if (!(len > 0)) return false;
            var d = direction / len;
            bool found = false;
            foreach (var go in Host.SceneObjects)
            {
                if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var comp in go.components)
                {
                    if (!(comp is Collider c) || !c.Live || c.Contains(origin)) continue;
                    if (!c.RayEntry(origin, d, out float t) || t > maxDistance) continue;
                    if (found && t >= hitInfo.distance) continue;
                    found = true;
                    hitInfo = new RaycastHit { distance = t, collider = c };
                }
            }
            return found;
        }

        // Unordered pair of collider instances.
        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Trigger => a.isTrigger || b.isTrigger;
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        static List<Pair> touching = new List<Pair>();

        internal static void Clear() { touching = new List<Pair>(); }

        static bool Overlap(Collider p, Collider q)
        {
            if (p is SphereCollider s1 && q is SphereCollider s2)
            {
                var d = s1.WorldCenter - s2.WorldCenter; float r = s1.WorldRadius + s2.WorldRadius;
                return Collider.Dot(d, d) <= r * r;
            }
            if (p is BoxCollider b1 && q is BoxCollider b2)
            {
                Vector3 c1 = b1.WorldCenter, c2 = b2.WorldCenter, h1 = b1.HalfExtents, h2 = b2.HalfExtents;
                return MathF.Abs(c1.x - c2.x) <= h1.x + h2.x && MathF.Abs(c1.y - c2.y) <= h1.y + h2.y && MathF.Abs(c1.z - c2.z) <= h1.z + h2.z;
            }
            var s = p as SphereCollider ?? q as SphereCollider; var b = p as BoxCollider ?? q as BoxCollider;
            if (s == null || b == null) return false;
            Vector3 sc = s.WorldCenter, bc = b.WorldCenter, h = b.HalfExtents;
            float dx = sc.x - Math.Clamp(sc.x, bc.x - h.x, bc.x + h.x), dy = sc.y - Math.Clamp(sc.y, bc.y - h.y, bc.y + h.y), dz = sc.z - Math.Clamp(sc.z, bc.z - h.z, bc.z + h.z);
            float sr = s.WorldRadius;
            return dx * dx + dy * dy + dz * dz <= sr * sr;
        }

        static bool Alive(GameObject go) => go != null && go.activeInHierarchy;

        // Sends trigger/collision enter, trigger stay and trigger exit for the pairs that overlap now
        // against those that overlapped after the previous pass.
        internal static void ContactPass()
        {
            var cols = new List<Collider>();
            foreach (var go in Host.SceneObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var comp in go.components) if (comp is Collider c && c.Live) cols.Add(c);
            }
            var now = new List<Pair>();
            // Any two live colliders on different objects are tested; Unity sends trigger and
            // collision messages only when at least one side has a Rigidbody, and this stub does
            // not check for one.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (!ReferenceEquals(cols[i].gameObject, cols[j].gameObject) && Overlap(cols[i], cols[j])) now.Add(new Pair(cols[i], cols[j]));

            var prev = new HashSet<Pair>(touching);
            var nowSet = new HashSet<Pair>(now);
            var next = new List<Pair>();
            // Pairs that ended: exit to the sides still alive.
            foreach (var p in touching)
            {
                if (nowSet.Contains(p) || !p.Trigger) continue;
                if (Alive(p.a.gameObject)) Host.Send(p.a.gameObject, "OnTriggerExit", p.b);
                if (Alive(p.b.gameObject)) Host.Send(p.b.gameObject, "OnTriggerExit", p.a);
            }
            foreach (var p in now)
            {
                bool was = prev.Contains(p);
                next.Add(p);
                // Each side hears of the contact while its own object is active, whatever a handler
                // earlier in this pass did to the other side.
                if (p.Trigger)
                {
                    string m = was ? "OnTriggerStay" : "OnTriggerEnter";
                    if (Alive(p.a.gameObject)) Host.Send(p.a.gameObject, m, p.b);
                    if (Alive(p.b.gameObject)) Host.Send(p.b.gameObject, m, p.a);
                }
                else if (!was)
                {
                    if (Alive(p.a.gameObject)) Host.Send(p.a.gameObject, "OnCollisionEnter", new Collision(p.b));
                    if (Alive(p.b.gameObject)) Host.Send(p.b.gameObject, "OnCollisionEnter", new Collision(p.a));
                }
            }
            touching = next;
        }
    }
}
