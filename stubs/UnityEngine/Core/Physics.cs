// Stand-in for the engine's physics (UnityEngine): box triggers, raycasts against boxes, layers. No dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>
        /// A collider other than a box has a zero-size box at its position in this stub, so it is
        /// never hit or touched, unlike Unity, which uses the collider's real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        // World-space AABB of the (possibly rotated) box.
        public override Bounds bounds
        {
            get
            {
                var t = transform;
                var h = Vector3.Scale(m_Size, t.lossyScale) * 0.5f;
                var r = t.rotation;
                Vector3 a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
                var ext = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                    Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
                return new Bounds(t.TransformPoint(m_Center), ext * 2f);
            }
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5 }

    // Holds its settings only: the stand-in simulates no dynamics (bodies do not move on their own).
    public class Rigidbody : Component
    {
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        internal static readonly string[] Names = new string[32];
        internal static void ResetNames()
        {
            Array.Clear(Names, 0, 32);
            Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI";
        }
        static LayerMask() { ResetNames(); }

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly int[] ignore = new int[32];   // bit j of ignore[i]: layers i and j do not touch
        static readonly Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignoreIt = true)
        {
            if (ignoreIt) { ignore[layer1] |= 1 << layer2; ignore[layer2] |= 1 << layer1; }
            else { ignore[layer1] &= ~(1 << layer2); ignore[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignore[layer1] & (1 << layer2)) != 0;

        internal static void Reset() { Array.Clear(ignore, 0, 32); touching.Clear(); }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var go in EngineHost.Objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is Collider col && !col.destroyed && col.enabled) list.Add(col);
            }
            return list;
        }

        // After each fixed step: OnTriggerEnter/Exit for pairs (one a trigger) whose boxes start/stop overlapping.
        internal static void DetectTriggers()
        {
            var cols = Live();
            int n = cols.Count;
            var lo = new Vector3[n]; var hi = new Vector3[n]; var bodies = new Rigidbody[n];
            var keys = new float[n]; var idx = new int[n];
            for (int i = 0; i < n; i++)
            {
                var bb = cols[i].bounds; lo[i] = bb.min; hi[i] = bb.max;
                bodies[i] = cols[i].attachedRigidbody; keys[i] = lo[i].x; idx[i] = i;
            }
            Array.Sort(keys, idx);   // sweep along x: only boxes whose x ranges meet are tested
            var now = new HashSet<long>();
            var entered = new List<(Collider, Collider)>();
            for (int ii = 0; ii < n; ii++)
                for (int jj = ii + 1; jj < n && keys[jj] <= hi[idx[ii]].x; jj++)
                {
                    int i = Math.Min(idx[ii], idx[jj]), j = Math.Max(idx[ii], idx[jj]);
                    Collider a = cols[i], b = cols[j];
                    // No Rigidbody is needed on either collider here, while Unity sends trigger
                    // messages only when at least one of the pair has a Rigidbody attached.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.go == b.go || (bodies[i] != null && bodies[i] == bodies[j])) continue;
                    if (GetIgnoreLayerCollision(a.go.layer, b.go.layer)) continue;
                    if (lo[i].y > hi[j].y || hi[i].y < lo[j].y || lo[i].z > hi[j].z || hi[i].z < lo[j].z) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!touching.ContainsKey(key)) { touching[key] = (a, b); entered.Add((a, b)); }
                }
            var exited = new List<(Collider, Collider)>();
            foreach (var kv in new List<KeyValuePair<long, (Collider a, Collider b)>>(touching))
            {
                if (now.Contains(kv.Key)) continue;
                touching.Remove(kv.Key);
                var (a, b) = kv.Value;
                // A collider that was disabled, deactivated or destroyed leaves silently, as in the engine.
                if (a && b && a.enabled && b.enabled && a.go.activeInHierarchy && b.go.activeInHierarchy) exited.Add(kv.Value);
            }
            // Only enter and exit are sent, with no OnTriggerStay on each step while a pair keeps
            // overlapping as Unity sends.
            foreach (var (a, b) in entered) { Send(a, b, true); Send(b, a, true); }
            foreach (var (a, b) in exited) { Send(a, b, false); Send(b, a, false); }
        }

        // Messages go to the collider's object and to its rigidbody's object when that is another one.
        static void Send(Collider self, Collider other, bool enter)
        {
            // An object deactivated earlier in the same step gets no more messages.
            if (!self || !other || !self.go.activeInHierarchy || !other.go.activeInHierarchy) return;
            EngineHost.SendTrigger(self.go, other, enter);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) EngineHost.SendTrigger(rb.go, other, enter);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);

        // Slab test against each collider's box; nearest first. Rays starting inside a box do not hit it.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                // A rotated box is tested as its axis-aligned bounds, so a ray can hit the empty
                // corners around it, unlike Unity, which tests the box itself.
                var b = c.bounds;
                Vector3 mn = b.min, mx = b.max;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool hit = true;
                for (int k = 0; k < 3 && hit; k++)
                {
                    if (Math.Abs(dir[k]) < 1e-9f) { if (origin[k] < mn[k] || origin[k] > mx[k]) hit = false; continue; }
                    float t1 = (mn[k] - origin[k]) / dir[k], t2 = (mx[k] - origin[k]) / dir[k];
                    if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) tmin = t1;
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) hit = false;
                }
                if (!hit || tmin < 0 || tmin > maxDistance) continue;
                hits.Add(new RaycastHit { point = origin + dir * tmin, distance = tmin, collider = c });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
    }
}
