// Stand-in for Unity's physics, kept plain: box colliders as boxes turned with their transforms, rigidbodies that fall
// and take forces, raycasts and overlap queries, and enter/exit messages when boxes start or stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Box Box() => new Box(transform.position, Quaternion.identity, Vector3.zero);
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Box Box()
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2;
            return new Box(transform.TransformPoint(center), transform.rotation, half);
        }
    }

    /// <summary>A box in the world: its center, its three unit axes as its transform turns them, and its half sizes along them.</summary>
    internal struct Box
    {
        public Vector3 center, half;
        public Vector3[] axes;
        public Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            this.center = center;
            this.half = half;
            axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
        }
        // A world direction, or a world point, in the box's own frame.
        public Vector3 LocalDir(Vector3 d) => new Vector3(Vector3.Dot(d, axes[0]), Vector3.Dot(d, axes[1]), Vector3.Dot(d, axes[2]));
        public Vector3 Local(Vector3 p) => LocalDir(p - center);
        // Half the box's length along a unit axis.
        public float Reach(Vector3 axis) => Math.Abs(Vector3.Dot(axes[0], axis)) * half.x + Math.Abs(Vector3.Dot(axes[1], axis)) * half.y + Math.Abs(Vector3.Dot(axes[2], axis)) * half.z;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;

        // A force over one step.
        public void AddForce(Vector3 force)
        {
            // Unity applies a ForceMode.Force push at the next physics step, scaled by
            // Time.fixedDeltaTime. This stub changes velocity at once, scaled by Time.deltaTime,
            // or by 0.02 before any frame has passed.
            velocity += force / mass * (Time.deltaTime > 0 ? Time.deltaTime : 0.02f);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            // Unity measures from the body's colliders and can add spin. This stub measures from
            // transform.position and only changes velocity.
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            AddForce((dist > 0 ? d / dist : Vector3.up) * explosionForce * falloff);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        /// <summary>
        /// Unity's Collision also carries contacts, relative velocity and the other body; this stub
        /// carries only the collider.
        /// </summary>
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.001f;
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>(), triggering = new HashSet<(int, int)>();

        internal static void Reset() { touching.Clear(); triggering.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static List<Collider> All() => EngineHost.SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in All())
            {
                Box box = c.Box();
                Vector3 o = box.Local(origin);
                if (Inside(o, -box.half, box.half)) continue;
                if (RayBox(o, box.LocalDir(dir), -box.half, box.half, out float t) && t <= best)
                {
                    best = t;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * t };
                }
            }
            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => All().Where(c =>
        {
            Box box = c.Box();
            Vector3 p = box.Local(position), h = box.half;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return (q - p).sqrMagnitude <= radius * radius;
        }).ToArray();

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, mn = { min.x, min.y, min.z }, mx = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f)
                {
                    if (oo[i] < mn[i] || oo[i] > mx[i]) { t = 0; return false; }
                    continue;
                }
                float a = (mn[i] - oo[i]) / dd[i], b = (mx[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(a, b));
                tmax = Math.Min(tmax, Math.Max(a, b));
            }
            t = tmin;
            return tmin <= tmax;
        }

        // Two boxes overlap when no axis of either, nor a cross of one of each, parts them; boxes that only touch don't.
        static bool Overlap(Box a, Box b)
        {
            if ((b.center - a.center).magnitude >= a.half.magnitude + b.half.magnitude) return false;
            var tests = a.axes.Concat(b.axes).Concat(a.axes.SelectMany(x => b.axes.Select(y => Vector3.Cross(x, y)))).ToList();
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-6f) continue;
                Vector3 n = axis.normalized;
                if (Math.Abs(Vector3.Dot(b.center - a.center, n)) >= a.Reach(n) + b.Reach(n) - Skin) return false;
            }
            return true;
        }

        /// <summary>One physics step: bodies fall and move, then contacts that began or ended send their messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Bodies here only move: colliders that meet are reported below but never pushed
                // apart, and there is no rotation or drag, unlike Unity.
                rb.transform.position += rb.velocity * dt;
            }
            List<Collider> all = All();
            var boxes = all.Select(c => c.Box()).ToList();
            var nowTouching = new HashSet<(int, int)>();
            var nowTriggering = new HashSet<(int, int)>();
            var enters = new List<(string, Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !Overlap(boxes[i], boxes[j])) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == rbb && ra != null) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ra == null && rbb == null) continue;
                        nowTriggering.Add(key);
                        if (!triggering.Contains(key)) enters.Add(("OnTriggerEnter", a, b));
                    }
                    else if ((ra != null && !ra.isKinematic) || (rbb != null && !rbb.isKinematic))
                    {
                        nowTouching.Add(key);
                        if (!touching.Contains(key)) enters.Add(("OnCollisionEnter", a, b));
                    }
                }
            }
            // Unity also sends OnTriggerStay, OnCollisionStay and OnCollisionExit; this stub sends
            // only the enter messages and OnTriggerExit.
            var exits = triggering.Where(k => !nowTriggering.Contains(k)).ToList();
            touching.Clear(); touching.UnionWith(nowTouching);
            triggering.Clear(); triggering.UnionWith(nowTriggering);
            foreach (var (message, a, b) in enters)
            {
                Tell(message, a, b);
                Tell(message, b, a);
            }
            foreach (var (ia, ib) in exits)
            {
                Collider a = all.FirstOrDefault(c => c.id == ia), b = all.FirstOrDefault(c => c.id == ib);
                if (Object.IsDead(a) || Object.IsDead(b)) continue;
                EngineHost.SendToObject(a.gameObject, "OnTriggerExit", b);
                EngineHost.SendToObject(b.gameObject, "OnTriggerExit", a);
            }
        }

        static void Tell(string message, Collider to, Collider other)
        {
            if (!Object.IsDead(to) && !Object.IsDead(other)) EngineHost.SendToObject(to.gameObject, message, message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other);
        }
    }
}
