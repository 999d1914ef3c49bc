// Stand-in for UnityEngine's physics (the real engine is not available here): colliders are boxes,
// ray and sphere casts test their world bounds, and nothing is simulated. Trigger and collision
// messages are sent by whoever moves things (the start or a test).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;

        /// <summary>The transform of the Rigidbody the collider belongs to, or else of the collider itself.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                for (Transform t = m_Collider.transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body.transform;
                }
                return m_Collider.transform;
            }
        }
    }

    /// <summary>What OnCollisionEnter receives: the other collider and its object.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public GameObject gameObject => collider == null ? null : collider.gameObject;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        /// <summary>Every layer but 2, "Ignore Raycast".</summary>
        const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The acceleration of falling things (nothing here applies it by itself).</summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            First(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask), out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            First(Cast(origin, direction, 0f, maxDistance, DefaultRaycastLayers), out hitInfo);

        /// <summary>Fills results with the hits, nearest first, as many as fit; returns how many.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance)
        {
            List<RaycastHit> hits = Cast(ray.origin, ray.direction, 0f, maxDistance, DefaultRaycastLayers);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>Sweeps a sphere along the direction: a ray against the bounds grown by the radius.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            First(Cast(origin, direction, radius, maxDistance, DefaultRaycastLayers), out hitInfo);

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// Hits of enabled colliders on active objects in the mask, triggers included (Unity's default),
        /// nearest first. A collider the cast starts inside is not reported, as in Unity.
        /// </summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            var ray = new Ray(origin, direction);
            foreach (Collider c in Object.FindObjectsOfType<Collider>(false))
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                if (b.Contains(origin) || !b.IntersectRay(ray, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                hits.Add(new RaycastHit { m_Collider = c, point = ray.GetPoint(distance) - normal * radius, normal = normal, distance = distance });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }

    /// <summary>
    /// A box collider: a local box (m_Center, m_Size, set by the scene builder by name) placed, turned
    /// and scaled by the transform. Other shapes (meshes) are given as their box.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>The world-space box that holds the collider.</summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion rotation = t.rotation;
            Vector3 half = Vector3.Scale(m_Size, scale) * 0.5f;
            Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, half.z);
            var extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.position + rotation * Vector3.Scale(m_Center, scale), extents * 2f);
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] bool m_Convex;

        public bool convex { get => m_Convex; set => m_Convex = value; }
    }

    /// <summary>
    /// An upright capsule moved by Move. It lands on the top of the highest non-trigger collider under
    /// it; with nothing under it, it falls. Walls do not stop it, and it sends no messages.
    /// </summary>
    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Height = 2f;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            float h = Mathf.Max(m_Height * Mathf.Abs(scale.y), 2f * r);
            return new Bounds(transform.position + Vector3.Scale(m_Center, scale), new Vector3(2f * r, h, 2f * r));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Vector3 start = transform.position;
            Vector3 target = start + motion;
            Bounds own = WorldBounds();
            float bottom = own.min.y - start.y; // the capsule's bottom, relative to the position
            float r = own.extents.x;

            float ground = float.NegativeInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>(false))
            {
                if (!c.enabled || c.isTrigger || c.gameObject == gameObject) continue;
                Bounds b = c.bounds;
                Vector3 p = target + (own.center - start);
                if (p.x < b.min.x - r || p.x > b.max.x + r || p.z < b.min.z - r || p.z > b.max.z + r) continue;
                float top = b.max.y;
                if (top <= start.y + bottom + 0.01f && top > ground) ground = top;
            }

            CollisionFlags flags = CollisionFlags.None;
            float targetBottom = target.y + bottom;
            if (targetBottom < ground || (motion.y <= 0f && targetBottom <= ground + 0.001f))
            {
                target.y = ground - bottom;
                flags = CollisionFlags.Below;
            }
            transform.position = target;
            isGrounded = flags == CollisionFlags.Below;
            velocity = Time.deltaTime > 0f ? (target - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    /// <summary>A body that keeps a velocity; AddForce changes it, but nothing integrates it.</summary>
    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic;
        Vector3 m_Velocity;

        /// <summary>Turning a body kinematic drops its velocity.</summary>
        public bool isKinematic
        {
            get => m_IsKinematic;
            set
            {
                m_IsKinematic = value;
                if (value) m_Velocity = Vector3.zero;
            }
        }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>No effect on a kinematic body.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
                case ForceMode.Force: m_Velocity += force / m_Mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
            }
        }
    }
}
