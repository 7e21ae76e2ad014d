// Stands in for the engine's physics: rigidbodies, box colliders, trigger/collision messages and ray/sphere casts over axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>
    /// An axis-aligned box.
    /// </summary>
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        /// <summary>
        /// Grows the size by amount on every axis.
        /// </summary>
        public void Expand(float amount)
        {
            m_Extents += new Vector3(amount, amount, amount) * 0.5f;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }

        /// <summary>
        /// Always normalized.
        /// </summary>
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// Moves its GameObject by velocity each physics step; the colliders on it and its children are its body.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    /// <summary>
    /// Base of colliders; a plain Collider has an empty box at its position.
    /// </summary>
    public class Collider : Component
    {
        private static int lastId;

        /// <summary>
        /// Creation order, used to keep pairs and message order stable.
        /// </summary>
        internal readonly int physicsId = ++lastId;

        public bool isTrigger;

        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// The nearest Rigidbody on this GameObject or its ancestors.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal virtual Bounds GetWorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box of center and size, rotated and scaled by the transform, then enclosed by an axis-aligned box.
        /// </summary>
        internal override Bounds GetWorldBounds()
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 worldCenter = t.position + r * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, size.y * s.y * 0.5f, 0f);
            Vector3 az = r * new Vector3(0f, 0f, size.z * s.z * 0.5f);
            var extents = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(worldCenter, extents * 2f);
        }
    }

    /// <summary>
    /// The argument of a collision message; the game reads nothing from it.
    /// </summary>
    public class Collision
    {
        /// <summary>
        /// The other collider is ignored, so this Collision carries no collider, contacts or
        /// velocity, unlike Unity's.
        /// </summary>
        internal Collision(Collider other)
        {
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Distance within which two solid boxes still count as touching, so a resting body stays in contact.
        /// </summary>
        private const float ContactSkin = 0.01f;

        private struct Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        private static Dictionary<(int, int), Pair> pairs = new Dictionary<(int, int), Pair>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Raycasts start outside the boxes they hit: a box containing the origin is skipped, as the engine does.

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction.normalized, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// A ray against boxes widened by radius; boxes the sphere starts in are skipped.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// Every box hit by the sweep; a box the sphere starts in is hit at distance 0 with the normal opposite the direction.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var col in Queryable(layerMask, queryTriggerInteraction))
            {
                if (CastBox(col, origin, direction, radius, maxDistance, true, out RaycastHit hit))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var col in Queryable(layerMask, query))
            {
                if (CastBox(col, origin, direction, radius, maxDistance, false, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Active, enabled colliders in the layer mask, triggers as the query says (UseGlobal hits them), in creation order.
        /// </summary>
        private static List<Collider> Queryable(int layerMask, QueryTriggerInteraction query)
        {
            var result = new List<Collider>();
            foreach (var col in Object.FindObjectsOfType<Collider>())
            {
                if (col.enabled && ((1 << col.gameObject.layer) & layerMask) != 0 && !(col.isTrigger && query == QueryTriggerInteraction.Ignore))
                {
                    result.Add(col);
                }
            }
            result.Sort((p, q) => p.physicsId.CompareTo(q.physicsId));
            return result;
        }

        /// <summary>
        /// Slab test of the ray against the collider's box widened by radius.
        /// </summary>
        private static bool CastBox(Collider col, Vector3 origin, Vector3 direction, float radius, float maxDistance, bool hitFromInside, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude == 0f)
            {
                return false;
            }
            // Casts test the axis-aligned box that encloses the collider, so a rotated BoxCollider
            // is hit anywhere in that larger box, where Unity tests the rotated box itself.
            Bounds box = col.GetWorldBounds();
            // Widening by the radius on every side gives the box square edges and corners, so a
            // sphere sweeping past a corner can hit where Unity's rounded sweep would miss.
            box.Expand(radius * 2f);
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { box.min.x, box.min.y, box.min.z };
            float[] hi = { box.max.x, box.max.y, box.max.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-9f)
                {
                    if (o[k] < lo[k] || o[k] > hi[k])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[k] - o[k]) / d[k];
                float t2 = (hi[k] - o[k]) / d[k];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = k;
                }
                far = Math.Min(far, t2);
            }
            if (near > far || far < 0f || near > maxDistance)
            {
                return false;
            }

            hit.collider = col;
            if (near < 0f)
            {
                if (!hitFromInside)
                {
                    return false;
                }
                hit.distance = 0f;
                hit.normal = -direction;
                // The start point is given as the hit point here, whereas Unity's SphereCastAll
                // gives the zero vector as the point for a collider the sphere already overlaps.
                hit.point = origin;
                return true;
            }
            var normal = Vector3.zero;
            if (axis == 0) normal.x = d[0] > 0 ? -1f : 1f;
            if (axis == 1) normal.y = d[1] > 0 ? -1f : 1f;
            if (axis == 2) normal.z = d[2] > 0 ? -1f : 1f;
            hit.distance = near;
            hit.normal = normal;
            hit.point = origin + direction * near - normal * radius;
            return true;
        }

        /// <summary>
        /// One physics step: moves the bodies, pushes them out of static solids, then sends the
        /// trigger and collision messages of the pairs that begin, go on or end.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider>();
            foreach (var col in Object.FindObjectsOfType<Collider>())
            {
                if (col.enabled)
                {
                    colliders.Add(col);
                }
            }
            colliders.Sort((p, q) => p.physicsId.CompareTo(q.physicsId));

            var attached = new Dictionary<Collider, Rigidbody>();
            var statics = new List<Collider>();
            foreach (var col in colliders)
            {
                var rb = col.attachedRigidbody;
                attached[col] = rb;
                if (rb == null && !col.isTrigger)
                {
                    statics.Add(col);
                }
            }

            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.position += body.velocity * dt;
                foreach (var col in colliders)
                {
                    if (!col.isTrigger && attached[col] == body)
                    {
                        // Bodies are pushed only out of colliders that have no Rigidbody, so two
                        // bodies pass through each other while still exchanging collision
                        // messages, where Unity resolves the contact between them.
                        foreach (var solid in statics)
                        {
                            PushOut(body, col, solid);
                        }
                    }
                }
            }

            var bounds = new Dictionary<Collider, Bounds>();
            foreach (var col in colliders)
            {
                bounds[col] = col.GetWorldBounds();
            }

            var current = new Dictionary<(int, int), Pair>();
            var order = new List<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = attached[a], rb = attached[b];
                    if ((ra == null && rb == null) || ra == rb)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    Bounds box = bounds[a];
                    if (!trigger)
                    {
                        box.Expand(ContactSkin * 2f);
                    }
                    if (box.Intersects(bounds[b]))
                    {
                        var key = (a.physicsId, b.physicsId);
                        current[key] = new Pair { a = a, b = b, trigger = trigger };
                        order.Add(key);
                    }
                }
            }

            var previous = pairs;
            pairs = current;
            foreach (var key in order)
            {
                var pair = current[key];
                if (previous.TryGetValue(key, out Pair old) && old.trigger == pair.trigger)
                {
                    Send(pair, "Stay");
                }
                else
                {
                    if (previous.ContainsKey(key))
                    {
                        Send(old, "Exit");
                    }
                    Send(pair, "Enter");
                }
            }
            foreach (var entry in previous)
            {
                // A pair whose collider was destroyed, deactivated or disabled, or whose colliders now
                // belong to one Rigidbody (an object parented into the body), is forgotten without an Exit.
                if (!current.ContainsKey(entry.Key) && Present(entry.Value.a) && Present(entry.Value.b)
                    && entry.Value.a.attachedRigidbody != entry.Value.b.attachedRigidbody)
                {
                    Send(entry.Value, "Exit");
                }
            }
        }

        /// <summary>
        /// Moves the body out of the solid along the axis of least penetration and removes the velocity into it.
        /// </summary>
        private static void PushOut(Rigidbody body, Collider col, Collider solid)
        {
            Bounds a = col.GetWorldBounds(), s = solid.GetWorldBounds();
            Vector3 alo = a.min, ahi = a.max, slo = s.min, shi = s.max;
            float[] up = { shi.x - alo.x, shi.y - alo.y, shi.z - alo.z };
            float[] down = { ahi.x - slo.x, ahi.y - slo.y, ahi.z - slo.z };
            int axis = -1;
            float depth = float.PositiveInfinity, sign = 0f;
            for (int k = 0; k < 3; k++)
            {
                if (up[k] <= 0f || down[k] <= 0f)
                {
                    return;
                }
                if (up[k] < depth)
                {
                    depth = up[k];
                    sign = 1f;
                    axis = k;
                }
                if (down[k] < depth)
                {
                    depth = down[k];
                    sign = -1f;
                    axis = k;
                }
            }
            Vector3 shift = Vector3.zero, v = body.velocity;
            if (axis == 0)
            {
                shift.x = sign * depth;
                if (v.x * sign < 0f) v.x = 0f;
            }
            else if (axis == 1)
            {
                shift.y = sign * depth;
                if (v.y * sign < 0f) v.y = 0f;
            }
            else
            {
                shift.z = sign * depth;
                if (v.z * sign < 0f) v.z = 0f;
            }
            body.position += shift;
            body.velocity = v;
        }

        private static bool Present(Collider col)
        {
            return col != null && col.enabled && col.gameObject.activeInHierarchy;
        }

        private static void Send(Pair pair, string phase)
        {
            if (pair.trigger)
            {
                SendTo(pair.a, "OnTrigger" + phase, pair.b);
                SendTo(pair.b, "OnTrigger" + phase, pair.a);
            }
            else
            {
                SendTo(pair.a, "OnCollision" + phase, new Collision(pair.b));
                SendTo(pair.b, "OnCollision" + phase, new Collision(pair.a));
            }
        }

        /// <summary>
        /// Sends to the collider's GameObject and, when different, to its rigidbody's GameObject.
        /// </summary>
        private static void SendTo(Collider receiver, string method, object arg)
        {
            if (receiver == null)
            {
                return;
            }
            var go = receiver.gameObject;
            go.SendMessageToAll(method, arg);
            var rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
            {
                rb.gameObject.SendMessageToAll(method, arg);
            }
        }
    }
}
