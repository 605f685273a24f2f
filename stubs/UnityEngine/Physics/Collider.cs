// Stand-in for Unity's physics: Collider base, SphereCollider, BoxCollider (taken axis-aligned) and Collision.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>
        /// Only looks on this collider's own GameObject; Unity also returns a Rigidbody on a parent
        /// that the collider is attached to.
        /// </summary>
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        // Distance along a normalized ray to the surface; a ray starting inside the collider does not hit it.
        internal virtual bool RayTest(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            return false;
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal static Vector3 Abs(Vector3 a) => new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private Vector3 m_Center;

        public float radius { get => m_Radius; set => m_Radius = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }

        internal Vector3 WorldCenter => transform.position + transform.rotation * Mul(m_Center, transform.lossyScale);

        // The radius grows with the largest axis of the scale.
        internal float WorldRadius
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
            }
        }

        internal override bool RayTest(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, dir);
            float k = Vector3.Dot(m, m) - r * r;
            if (k <= 0)
                return false;
            float disc = b * b - k;
            if (disc < 0)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0 || t > maxDistance)
                return false;
            distance = t;
            normal = (origin + dir * t - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = new Vector3(1, 1, 1);
        [SerializeField] private Vector3 m_Center;

        public Vector3 size { get => m_Size; set => m_Size = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }

        // World axis-aligned box: the scaled box, with a rotation widening it to the box that encloses it
        // (exact for quarter turns).
        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rot = transform.rotation;
            Vector3 c = transform.position + rot * Mul(m_Center, scale);
            Vector3 h = Abs(Mul(m_Size, scale)) * 0.5f;
            Vector3 half = Abs(rot * new Vector3(1, 0, 0)) * h.x + Abs(rot * new Vector3(0, 1, 0)) * h.y
                + Abs(rot * new Vector3(0, 0, 1)) * h.z;
            min = c - half;
            max = c + half;
        }

        /// <summary>
        /// Tests against the axis-aligned box from GetWorldBox. A box rotated by anything other
        /// than quarter turns is therefore hit on its wider enclosing box, and the normal is always
        /// a world axis. Unity tests the oriented box.
        /// </summary>
        internal override bool RayTest(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            GetWorldBox(out Vector3 min, out Vector3 max);
            float tMin = 0, tMax = maxDistance;
            int hitAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(min, i), hi = Axis(max, i);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    hitAxis = i;
                }
                if (t2 < tMax)
                    tMax = t2;
                if (tMin > tMax)
                    return false;
            }
            // No entering face means the ray starts inside the box.
            if (hitAxis < 0)
                return false;
            distance = tMin;
            float sign = Axis(dir, hitAxis) > 0 ? -1 : 1;
            normal = hitAxis == 0 ? new Vector3(sign, 0, 0) : hitAxis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            return true;
        }
    }

    // What OnCollisionEnter receives; gameObject, transform and collider are the other object's.
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get; internal set; }
        public Collider collider { get; internal set; }
        // This body's velocity minus the other's, taken as the contact began, before it was resolved.
        public Vector3 relativeVelocity { get; internal set; }
    }
}
