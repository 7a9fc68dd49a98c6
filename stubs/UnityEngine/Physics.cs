// Stand-in for Unity's 3D physics queries: box colliders on layers, Physics.Raycast/RaycastAll
// against the active enabled colliders in a layer mask, RaycastHit, and trigger contacts
// (OnTriggerEnter/OnTriggerExit sent once a fixed step when two colliders, one a trigger, start
// or stop overlapping). No rigid-body dynamics.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>The collider's box in its object's local space.</summary>
        internal abstract Bounds LocalBox { get; }
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Vector3 c = transform.TransformPoint(local.center);
                // Rotation is ignored for the size, so a turned box keeps its local extents, while
                // Unity's bounds grow to enclose the rotated box.
                Vector3 s = Vector3.Scale(local.size, transform.lossyScale);
                return new Bounds(c, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Bounds LocalBox => new Bounds(m_Center, m_Size);
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;
        internal Vector3 m_Point;
        public Collider collider => m_Collider;
        public Vector3 point { get => m_Point; set => m_Point = value; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest hit along the ray within maxDistance among colliders on the mask's layers.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (RaycastHit h in Hits(origin, direction, maxDistance, layerMask))
                if (h.m_Distance < best) { best = h.m_Distance; hitInfo = h; }
            return hitInfo.m_Collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Hits(origin, direction, maxDistance, layerMask).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers);

        static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A box that contains the origin is hit at distance 0, whereas Unity's raycasts
                // skip colliders they start inside.
                if (Intersect(c.bounds, origin, dir, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, m_Distance = d, m_Point = origin + dir * d });
            }
            return hits;
        }

        internal static IEnumerable<Collider> ActiveColliders()
        {
            foreach (GameObject go in Engine.AllActiveObjects())
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled) yield return c;
        }

        /// <summary>Slab test of a ray (unit direction) against a box: the distance to where it enters (0 when it starts inside).</summary>
        internal static bool Intersect(Bounds b, Vector3 o, Vector3 d, out float distance)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = b.min[i], max = b.max[i];
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min || o[i] > max) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0; return false; }
            }
            distance = tmin;
            return true;
        }

        // ---- triggers ----
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        /// <summary>One fixed step of trigger contacts.</summary>
        internal static void StepTriggers()
        {
            List<Collider> all = new List<Collider>(ActiveColliders());
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Any pair with a trigger qualifies here, while Unity also needs a Rigidbody
                    // on one of the two.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            // Only enter and exit are sent, while Unity also sends OnTriggerStay each fixed step
            // as long as a pair keeps overlapping.
            foreach (var pair in now)
                if (s_Touching.Add(pair)) Send(pair, "OnTriggerEnter");
            foreach (var pair in new List<(Collider, Collider)>(s_Touching))
                if (!now.Contains(pair)) { s_Touching.Remove(pair); if (pair.Item1 != null && pair.Item2 != null) Send(pair, "OnTriggerExit"); }
        }

        static bool Overlap(Bounds a, Bounds b)
            => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour mb in pair.a.GetComponents<MonoBehaviour>()) if (pair.b != null) Messages.Send(mb, message, pair.b);
            foreach (MonoBehaviour mb in pair.b.GetComponents<MonoBehaviour>()) if (pair.a != null) Messages.Send(mb, message, pair.a);
        }
    }
}
