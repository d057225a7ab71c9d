// Stand-in for Unity's physics: colliders as world-space boxes/spheres, rigidbodies with gravity, trigger/collision messages, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        internal bool Active => enabled && !destroyed && go.Live;
        /// <summary>World-space axis-aligned box around the collider.</summary>
        internal virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Hit(Ray ray, out float distance)
        {
            Bounds b = bounds; distance = 0;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) near = t1;
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            distance = near;
            return near >= 0; // a ray starting inside a collider does not hit it
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Raycasts and overlap tests here use this world-axis box, which for a rotated box is
        /// larger than the box itself, whereas Unity tests the rotated shape.
        /// </summary>
        internal override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(size * 0.5f, transform.lossyScale), ext = Vector3.zero;
                Quaternion r = transform.rotation;
                foreach (Vector3 axis in new[] { Vector3.right * e.x, Vector3.up * e.y, Vector3.forward * e.z })
                {
                    Vector3 a = r * axis;
                    ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        /// <summary>
        /// Overlap tests here treat a sphere as the cube around it, so corner contacts register
        /// that Unity, which tests the real sphere, would not report.
        /// </summary>
        internal override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2);
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
            distance = 0;
            if (disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            if (distance < 0) return false; // behind, or the ray starts inside
            return true;
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 lastPosition;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.deltaTime;
            velocity += mode == ForceMode.Force ? force * dt / mass : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            AddForce(d.normalized * explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1), mode);
        }
        /// <summary>
        /// The position is ignored here and no rotation results, whereas Unity also applies the
        /// torque that an off-centre force produces.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>Nearest collider (triggers included) on an enabled layer within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in AllColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out float d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c };
                }
            return hitInfo.collider != null;
        }

        static Collider[] AllColliders() => Engine.Live<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>One physics step: moves rigidbodies and agents, then sends trigger/collision messages for meeting bounds.</summary>
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            {
                rb.lastPosition = rb.transform.position;
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }
            AI.NavMeshAgent.MoveAll(dt);
            foreach (TrailRenderer trail in Engine.Live<TrailRenderer>())
                if (trail.enabled) trail.points.Add(trail.transform.position);

            Collider[] cols = AllColliders();
            Rigidbody[] rbs = cols.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] bs = cols.Select(c => c.bounds).ToArray();
            // Sweep along x: only colliders whose x ranges overlap are paired; a pair keeps the colliders' scene order.
            int[] order = Enumerable.Range(0, cols.Length).OrderBy(k => bs[k].min.x).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int oi = 0; oi < order.Length; oi++)
                for (int oj = oi + 1; oj < order.Length && bs[order[oj]].min.x <= bs[order[oi]].max.x; oj++)
                {
                    int i = Math.Min(order[oi], order[oj]), j = Math.Max(order[oi], order[oj]);
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ReferenceEquals(ra, rb) || !bs[i].Intersects(bs[j]) || !a.Active || !b.Active) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
                    // A trigger here fires even when neither collider has a Rigidbody, while Unity
                    // sends trigger messages only when at least one side has one, kinematic or
                    // not.
                    if (!trigger && !dynamic) continue;
                    now.Add((a, b));
                    bool enter = !contacts.Contains((a, b));
                    if (trigger) Send(a, b, enter ? "OnTriggerEnter" : "OnTriggerStay", x => x);
                    else
                    {
                        Send(a, b, enter ? "OnCollisionEnter" : "OnCollisionStay", x => new Collision { collider = x });
                        // A dynamic body whose move made it meet the other collider goes back and stops (one that started inside passes).
                        foreach (var (body, own, other) in new[] { (ra, a, b), (rb, b, a) })
                        {
                            if (body == null || body.isKinematic) continue;
                            Bounds before = own.bounds;
                            before.center += body.lastPosition - body.transform.position;
                            if (!before.Intersects(other.bounds)) { body.transform.position = body.lastPosition; body.velocity = Vector3.zero; }
                        }
                    }
                }
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && a.Active && b.Active)
                {
                    if (a.isTrigger || b.isTrigger) Send(a, b, "OnTriggerExit", x => x);
                    else Send(a, b, "OnCollisionExit", x => new Collision { collider = x });
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        /// <summary>Sends the message to each side's object (and its rigidbody's object) with the other side as argument.</summary>
        static void Send(Collider a, Collider b, string message, Func<Collider, object> arg)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                GameObject target = self.gameObject, body = self.attachedRigidbody?.gameObject;
                foreach (GameObject g in body != null && body != target ? new[] { target, body } : new[] { target })
                    if (g.Live) foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToArray())
                        Engine.Call(mb, message, arg(other)); // disabled behaviours get these too, as in Unity
            }
        }
    }
}
