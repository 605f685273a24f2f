// Stand-in for Unity's physics: Physics.gravity and ray casts against sphere and box colliders, Ray, RaycastHit, LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction)
            => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
            => Raycast(origin, direction, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
            => Cast(origin, direction, maxDistance, layerMask, null, out RaycastHit hit);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out hitInfo);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
            => RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);

        // Every collider the ray passes into, nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Cast(origin, direction, maxDistance, layerMask, hits, out RaycastHit nearest);
            // Sorted nearest first here; Unity returns RaycastAll hits in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Tests the live, enabled colliders on the mask's layers; gives the nearest hit and, if asked, all of them.
        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask,
            List<RaycastHit> all, out RaycastHit nearest)
        {
            nearest = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0)
                return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (!c.RayTest(origin, dir, maxDistance, out float distance, out Vector3 normal))
                    continue;
                RaycastHit hit = new RaycastHit(c, origin + dir * distance, normal, distance);
                all?.Add(hit);
                if (!found || distance < nearest.distance)
                {
                    nearest = hit;
                    found = true;
                }
            }
            return found;
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            // Only sphere and box colliders are collected, so ray casts and the step simulation
            // ignore every other collider type, unlike Unity.
            foreach (SphereCollider s in Object.FindObjectsOfType<SphereCollider>())
                if (s.enabled)
                    list.Add(s);
            foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
                if (b.enabled)
                    list.Add(b);
            return list;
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

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider collider => m_Collider;

        /// <summary>
        /// Always the collider's transform; Unity gives the attached Rigidbody's transform when
        /// there is one.
        /// </summary>
        public Transform transform => m_Collider == null ? null : m_Collider.transform;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the project's own ("Ball", "Floor").
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Ball", 8 }, { "Floor", 9 },
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)

            => layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }
}
