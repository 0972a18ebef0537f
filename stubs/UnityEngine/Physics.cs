// Stand-in for the Unity engine (physics: raycasts, colliders, terrain, rigidbodies, contacts): written for this project from its callers; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultMask = ~(1 << 2);
        const float ContactOffset = 0.01f;
        static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// Only SphereCollider and TerrainCollider report a box here, so a ray or sphere cast
        /// passes through every other collider, where Unity would hit box, capsule and mesh
        /// colliders.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float length = direction.magnitude;
            if (length < 1e-12f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            bool found = false;
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                float limit = found ? hitInfo.distance : maxDistance;
                if (c.Box(out Vector3 min, out Vector3 max) && Slab(origin, dir, min, max, limit, out _, out _) && c.Ray(origin, dir, limit, out float t, out Vector3 n))
                {
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
                    found = true;
                }
            }
            return found;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float length = direction.magnitude;
            if (length < 1e-12f)
            {
                return false;
            }
            Vector3 dir = direction / length, pad = new Vector3(radius, radius, radius);
            bool found = false;
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                float limit = found ? hitInfo.distance : maxDistance;
                if (!c.Box(out Vector3 min, out Vector3 max) || !Slab(origin, dir, min - pad, max + pad, limit, out float t0, out float t1) || c.Touch(origin, radius, out _, out _))
                {
                    continue;
                }
                float step = Math.Max(Math.Max(radius * 0.25f, 0.01f), (t1 - t0) / 10000f), lo = 0f;
                for (float s = t0; ; s += step)
                {
                    float hi = Math.Min(s, t1);
                    if (c.Touch(origin + dir * hi, radius, out _, out _))
                    {
                        for (int i = 0; i < 24; i++)
                        {
                            float mid = (lo + hi) * 0.5f;
                            if (c.Touch(origin + dir * mid, radius, out _, out _))
                            {
                                hi = mid;
                            }
                            else
                            {
                                lo = mid;
                            }
                        }
                        c.Touch(origin + dir * hi, radius, out Vector3 point, out Vector3 normal);
                        hitInfo = new RaycastHit { point = point, normal = normal, distance = hi, collider = c };
                        found = true;
                        break;
                    }
                    if (hi >= t1)
                    {
                        break;
                    }
                    lo = hi;
                }
            }
            return found;
        }

        internal static void Reset()
        {
            pairs.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody body)
                    {
                        body.Integrate(dt);
                    }
                }
            }
            List<Collider> all = new List<Collider>(Query(-1, QueryTriggerInteraction.Collide));
            int count = all.Count;
            Vector3[] mins = new Vector3[count], maxs = new Vector3[count];
            bool[] shaped = new bool[count];
            Rigidbody[] bodies = new Rigidbody[count];
            for (int i = 0; i < count; i++)
            {
                shaped[i] = all[i].Box(out mins[i], out maxs[i]);
                bodies[i] = all[i].GetComponentInParent<Rigidbody>();
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(int, int, bool, Collision, Collision)> events = new List<(int, int, bool, Collision, Collision)>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = all[i], b = all[j];
                    bool trigger = a.isTrigger || b.isTrigger, movesA = Moves(bodies[i]), movesB = Moves(bodies[j]);
                    if (!shaped[i] || !shaped[j] || a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if ((bodies[i] == null && bodies[j] == null) || (!trigger && !movesA && !movesB) || !Overlap(mins[i], maxs[i], mins[j], maxs[j]))
                    {
                        continue;
                    }
                    bool enter = !pairs.Contains((a, b));
                    if (!Contact(a, b, enter || trigger ? 0f : ContactOffset, out Vector3 normal, out float depth))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (trigger)
                    {
                        events.Add((i, j, enter, null, null));
                        continue;
                    }
                    if (enter)
                    {
                        Vector3 va = bodies[i] != null ? bodies[i].velocity : Vector3.zero;
                        Vector3 vb = bodies[j] != null ? bodies[j].velocity : Vector3.zero;
                        events.Add((i, j, true, new Collision { relativeVelocity = va - vb, gameObject = b.gameObject, collider = b }, new Collision { relativeVelocity = vb - va, gameObject = a.gameObject, collider = a }));
                    }
                    // The overlap is resolved only by moving bodies apart and removing their
                    // inward velocity. Unity also applies bounce, friction, physic materials and
                    // the bodies' masses.
                    float share = movesA && movesB ? 0.5f : 1f;
                    if (movesA)
                    {
                        bodies[i].PushOut(normal, depth * share);
                    }
                    if (movesB)
                    {
                        bodies[j].PushOut(-normal, depth * share);
                    }
                }
            }
            pairs.Clear();
            pairs.UnionWith(now);
            // Collisions send only OnCollisionEnter, and triggers only OnTriggerEnter and
            // OnTriggerStay; unlike Unity, OnCollisionStay, OnCollisionExit and OnTriggerExit are
            // never sent.
            foreach ((int i, int j, bool enter, Collision ca, Collision cb) in events)
            {
                Collider a = all[i], b = all[j];
                if (ca != null)
                {
                    Send(a, bodies[i], "OnCollisionEnter", ca);
                    Send(b, bodies[j], "OnCollisionEnter", cb);
                    continue;
                }
                if (enter)
                {
                    Send(a, bodies[i], "OnTriggerEnter", b);
                    Send(b, bodies[j], "OnTriggerEnter", a);
                }
                Send(a, bodies[i], "OnTriggerStay", b);
                Send(b, bodies[j], "OnTriggerStay", a);
            }
        }

        static bool Moves(Rigidbody body) => body != null && !body.isKinematic;

        static void Send(Collider self, Rigidbody body, string message, object argument)
        {
            if (self == null)
            {
                return;
            }
            Engine.Send(self.gameObject, message, argument);
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, message, argument);
            }
        }

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction query)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider collider && collider.enabled && !(collider.isTrigger && query == QueryTriggerInteraction.Ignore))
                    {
                        yield return collider;
                    }
                }
            }
        }

        // Whether two colliders touch (within pad), with the normal along which a leaves b and how deep they overlap.
        static bool Contact(Collider a, Collider b, float pad, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            if (!(a is SphereCollider) && b is SphereCollider)
            {
                bool touching = Contact(b, a, pad, out normal, out depth);
                normal = -normal;
                return touching;
            }
            // A contact is found only when at least one collider is a SphereCollider; two terrain,
            // mesh or plain colliders never touch here, while Unity collides all its shaped
            // colliders.
            if (!(a is SphereCollider sphere))
            {
                return false;
            }
            Vector3 center = sphere.WorldCenter;
            float radius = sphere.WorldRadius;
            if (!b.Touch(center, radius + pad, out Vector3 point, out normal))
            {
                return false;
            }
            depth = Math.Max(0f, radius - Vector3.Dot(center - point, normal));
            return true;
        }

        static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            return minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z;
        }

        internal static bool Slab(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, float limit, out float t0, out float t1)
        {
            t0 = 0f;
            t1 = limit;
            for (int i = 0; i < 3; i++)
            {
                float o = At(origin, i), d = At(dir, i), lo = At(min, i), hi = At(max, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float a = (lo - o) / d, b = (hi - o) / d;
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
                if (t0 > t1)
                {
                    return false;
                }
            }
            return true;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // A collider without a shape is where it is asked about and is met by nothing.
        public virtual Vector3 ClosestPoint(Vector3 position) => position;

        internal virtual bool Box(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }

        internal virtual bool Ray(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal virtual bool Touch(Vector3 center, float radius, out Vector3 point, out Vector3 normal)
        {
            point = center;
            normal = Vector3.up;
            return false;
        }
    }

    /// <summary>
    /// This SphereCollider has no center offset and always sits on the transform position; Unity's
    /// SphereCollider adds its center property.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.position;

        internal float WorldRadius
        {
            get
            {
                Vector3 o = transform.TransformPoint(Vector3.zero);
                float x = (transform.TransformPoint(Vector3.right) - o).magnitude;
                float y = (transform.TransformPoint(Vector3.up) - o).magnitude;
                float z = (transform.TransformPoint(Vector3.forward) - o).magnitude;
                return radius * Math.Max(x, Math.Max(y, z));
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter, v = position - c;
            float r = WorldRadius, d = v.magnitude;
            return d <= r ? position : c + v * (r / d);
        }

        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            float r = WorldRadius;
            min = WorldCenter - new Vector3(r, r, r);
            max = WorldCenter + new Vector3(r, r, r);
            return true;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter, m = origin - c;
            float r = WorldRadius, b = Vector3.Dot(m, dir), k = Vector3.Dot(m, m) - r * r, disc = b * b - k;
            distance = disc < 0f ? 0f : -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * distance - c) / r;
            return k > 0f && b < 0f && disc >= 0f && distance <= maxDistance;
        }

        internal override bool Touch(Vector3 center, float radius, out Vector3 point, out Vector3 normal)
        {
            Vector3 c = WorldCenter, v = center - c;
            float d = v.magnitude, r = WorldRadius;
            normal = d > 1e-6f ? v / d : Vector3.up;
            point = c + normal * r;
            return d <= r + radius;
        }
    }

    // Nothing here gives a MeshCollider a shape: src/ only asks whether a collider is one and whether it is convex.
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class TerrainCollider : Collider
    {
        Terrain terrain => GetComponent<Terrain>();

        public override Vector3 ClosestPoint(Vector3 position)
        {
            if (!Box(out Vector3 min, out Vector3 max))
            {
                return position;
            }
            float x = Math.Clamp(position.x, min.x, max.x), z = Math.Clamp(position.z, min.z, max.z);
            return new Vector3(x, terrain.WorldHeight(x, z), z);
        }

        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            Terrain t = terrain;
            min = max = Vector3.zero;
            if (t == null || t.terrainData == null)
            {
                return false;
            }
            min = t.transform.position - new Vector3(0f, 1f, 0f);
            max = t.transform.position + t.terrainData.size + new Vector3(0f, 1f, 0f);
            return true;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Terrain t = terrain;
            if (!Box(out Vector3 min, out Vector3 max) || !Physics.Slab(origin, dir, min, max, maxDistance, out float t0, out float t1))
            {
                return false;
            }
            float level(float s) => origin.y + dir.y * s - t.WorldHeight(origin.x + dir.x * s, origin.z + dir.z * s);
            float flat = (float)Math.Sqrt(dir.x * dir.x + dir.z * dir.z);
            float step = Math.Max(Math.Max(flat > 1e-6f ? t.terrainData.Cell * 0.5f / flat : t1 - t0, (t1 - t0) / 100000f), 1e-4f);
            float lo = t0;
            if (level(t0) <= 0f)
            {
                return false;
            }
            for (float s = t0 + step; ; s += step)
            {
                float hi = Math.Min(s, t1);
                if (level(hi) <= 0f)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (level(mid) <= 0f)
                        {
                            hi = mid;
                        }
                        else
                        {
                            lo = mid;
                        }
                    }
                    distance = hi;
                    normal = t.Normal(origin.x + dir.x * hi, origin.z + dir.z * hi);
                    return true;
                }
                if (hi >= t1)
                {
                    return false;
                }
                lo = hi;
            }
        }

        internal override bool Touch(Vector3 center, float radius, out Vector3 point, out Vector3 normal)
        {
            point = center;
            normal = Vector3.up;
            if (!Box(out Vector3 min, out Vector3 max) || center.x < min.x || center.x > max.x || center.z < min.z || center.z > max.z)
            {
                return false;
            }
            Terrain t = terrain;
            normal = t.Normal(center.x, center.z);
            float d = (center.y - t.WorldHeight(center.x, center.z)) * normal.y;
            point = center - normal * d;
            return d <= radius;
        }
    }

    public class TerrainData
    {
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public float[,] heights { get; set; }

        internal float Cell => heights == null ? Math.Min(size.x, size.z) : Math.Min(size.x / Math.Max(1, heights.GetLength(1) - 1), size.z / Math.Max(1, heights.GetLength(0) - 1));

        internal float Height(float u, float v)
        {
            float[,] h = heights;
            if (h == null || h.Length == 0)
            {
                return 0f;
            }
            int rows = h.GetLength(0), cols = h.GetLength(1);
            float fx = Math.Clamp(u, 0f, 1f) * (cols - 1), fz = Math.Clamp(v, 0f, 1f) * (rows - 1);
            int x0 = (int)fx, z0 = (int)fz, x1 = Math.Min(x0 + 1, cols - 1), z1 = Math.Min(z0 + 1, rows - 1);
            float ax = fx - x0, az = fz - z0;
            float near = h[z0, x0] + (h[z0, x1] - h[z0, x0]) * ax, far = h[z1, x0] + (h[z1, x1] - h[z1, x0]) * ax;
            return (near + (far - near) * az) * size.y;
        }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData { get; set; } = new TerrainData();

        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 o = transform.position, s = terrainData.size;
            return terrainData.Height((worldPosition.x - o.x) / s.x, (worldPosition.z - o.z) / s.z);
        }

        internal float WorldHeight(float x, float z) => transform.position.y + SampleHeight(new Vector3(x, 0f, z));

        internal Vector3 Normal(float x, float z)
        {
            float e = terrainData.Cell * 0.5f;
            float dx = WorldHeight(x + e, z) - WorldHeight(x - e, z), dz = WorldHeight(x, z + e) - WorldHeight(x, z - e);
            return new Vector3(-dx, 2f * e, -dz).normalized;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 force, impulse, torque, angularImpulse;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(ref this.force, ref impulse, force, mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(ref this.force, ref impulse, transform.rotation * force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Add(ref this.torque, ref angularImpulse, transform.rotation * torque, mode);
        }

        void Add(ref Vector3 perSecond, ref Vector3 atOnce, Vector3 value, ForceMode mode)
        {
            // Every body weighs 1, so a force is an acceleration and an impulse a change of velocity.
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                perSecond += value;
            }
            else
            {
                atOnce += value;
            }
        }

        // Moves the body out of a solid collider along its normal and takes away the velocity that goes into it.
        internal void PushOut(Vector3 normal, float depth)
        {
            transform.position += normal * depth;
            float into = Vector3.Dot(velocity, normal);
            if (into < 0f)
            {
                velocity -= normal * into;
            }
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                // Gravity here is a fixed -9.81 on y; Unity reads Physics.gravity, which has that
                // value by default but can be changed.
                velocity += force * dt + impulse + (useGravity ? new Vector3(0f, -9.81f * dt, 0f) : Vector3.zero);
                // There is no drag here: Unity defaults angularDrag to 0.05 and caps spin with
                // maxAngularVelocity, so a spun body slows and stays bounded there but keeps its
                // spin unchanged in this stub.
                angularVelocity += torque * dt + angularImpulse;
                transform.position += velocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 0f)
                {
                    transform.rotation = Quaternion.AngleAxis(w * dt * 180f / (float)Math.PI, angularVelocity / w) * transform.rotation;
                }
            }
            force = impulse = torque = angularImpulse = Vector3.zero;
        }
    }
}
