// Stand-in for Unity's physics: Rigidbody (velocity, mass, drag, gravity, position constraints, AddForce as an impulse), ForceMode, RigidbodyConstraints.
namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse = 1,
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    // Moved by Physics.Step each fixed step. Rotation is not simulated, so rotation constraints change nothing.
    public class Rigidbody : Component
    {
        [SerializeField] private Vector3 m_Velocity;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private RigidbodyConstraints m_Constraints;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = Mathf.Max(value, 0f); }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }

        /// <summary>The game pushes with impulses only: the velocity changes by force / mass at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            m_Velocity = Mask(m_Velocity + force / m_Mass);
        }

        // A body frozen on all three position axes is pushed by nothing.
        internal bool Immovable => (m_Constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition;

        internal float InverseMass => Immovable ? 0f : 1f / m_Mass;

        // Zeroes the components along frozen position axes.
        internal Vector3 Mask(Vector3 v)
        {
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            return v;
        }
    }
}
