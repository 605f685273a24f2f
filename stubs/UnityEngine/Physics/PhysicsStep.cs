// Stand-in for Unity's physics: the fixed-step simulation (gravity, drag, sphere-sphere and sphere-box contacts, OnCollisionEnter).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        const float MaxMovePerSubstep = 0.1f;    // fast bodies take sub-steps so they cannot pass through a ball or wall
        const int MaxSubsteps = 25;
        const float ContactMargin = 0.01f;       // surfaces this close still count as touching
        const float BounceSpeed = 0.5f;          // slower approaches do not bounce, so resting contact stays still
        const float SleepSpeed = 0.1f;           // a supported body slower than this stops
        const float RollingDeceleration = 1f;    // slows bodies rolling on a support
        const float BallRestitution = 0.6f;
        const float WallRestitution = 0.3f;

        sealed class Shape
        {
            public Collider collider;
            public SphereCollider sphere;
            public Rigidbody body;
            public float invMass;
        }

        sealed class Contact
        {
            public Collider a, b;
            public Vector3 relativeVelocity;      // a's velocity minus b's, as the contact began
        }

        // Pairs touching at the end of the last step, by the colliders' instance ids.
        static HashSet<long> touchingPairs = new HashSet<long>();
        // Bodies that rested on something (a contact from below) in the last step.
        static HashSet<int> supportedBodies = new HashSet<int>();

        internal static void Step(float dt)
        {
            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in LiveColliders())
            {
                Rigidbody rb = c.attachedRigidbody;
                shapes.Add(new Shape { collider = c, sphere = c as SphereCollider, body = rb,
                    invMass = rb != null ? rb.InverseMass : 0 });
            }
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            float maxSpeed = 0;
            foreach (Rigidbody rb in bodies)
            {
                Vector3 v = rb.velocity;
                if (supportedBodies.Contains(rb.GetInstanceID()) && v.magnitude < SleepSpeed)
                    v = Vector3.zero;
                rb.velocity = rb.Mask(v);
                maxSpeed = Mathf.Max(maxSpeed, rb.velocity.magnitude);
            }
            int steps = Mathf.Clamp(Mathf.CeilToInt(maxSpeed * dt / MaxMovePerSubstep), 1, MaxSubsteps);
            float h = dt / steps;

            Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
            HashSet<int> supported = new HashSet<int>();
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody rb in bodies)
                    Integrate(rb, h);
                for (int i = 0; i < shapes.Count; i++)
                    for (int j = i + 1; j < shapes.Count; j++)
                        Collide(shapes[i], shapes[j], contacts, supported);
            }
            supportedBodies = supported;

            HashSet<long> previous = touchingPairs;
            touchingPairs = new HashSet<long>(contacts.Keys);
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                if (previous.Contains(pair.Key))
                    continue;
                Contact c = pair.Value;
                Send(c.a, c.b, c.relativeVelocity);
                Send(c.b, c.a, -c.relativeVelocity);
            }
        }

        static void Integrate(Rigidbody rb, float h)
        {
            Vector3 v = rb.Mask(rb.velocity);
            bool supported = supportedBodies.Contains(rb.GetInstanceID());
            // A stopped body on a support stays put instead of sinking into it and being pushed out again.
            if (rb.Immovable || (supported && v == Vector3.zero))
            {
                rb.velocity = v;
                return;
            }
            if (rb.useGravity)
                v += gravity * h;
            v *= 1f / (1f + rb.drag * h);
            if (supported)
            {
                Vector3 flat = new Vector3(v.x, 0, v.z);
                float speed = flat.magnitude;
                if (speed > 0)
                    v -= flat * (Mathf.Min(speed, RollingDeceleration * h) / speed);
            }
            v = rb.Mask(v);
            rb.velocity = v;
            rb.transform.position += v * h;
        }

        static void Collide(Shape a, Shape b, Dictionary<long, Contact> contacts, HashSet<int> supported)
        {
            // Keep a sphere first; box-box contacts are not simulated, nor contacts without a body.
            if (a.sphere == null)
            {
                Shape t = a; a = b; b = t;
            }
            if (a.sphere == null || (a.body == null && b.body == null) || a.collider.gameObject == b.collider.gameObject)
                return;

            // n points from b to a; depth is how far they overlap.
            Vector3 n;
            float depth;
            Vector3 ca = a.sphere.WorldCenter;
            float r = a.sphere.WorldRadius;
            if (b.sphere != null)
            {
                Vector3 d = ca - b.sphere.WorldCenter;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : new Vector3(0, 1, 0);
                depth = r + b.sphere.WorldRadius - dist;
            }
            else
            {
                ((BoxCollider)b.collider).GetWorldBox(out Vector3 min, out Vector3 max);
                Vector3 q = new Vector3(Mathf.Clamp(ca.x, min.x, max.x), Mathf.Clamp(ca.y, min.y, max.y),
                    Mathf.Clamp(ca.z, min.z, max.z));
                Vector3 d = ca - q;
                float dist = d.magnitude;
                if (dist > 1e-6f)
                {
                    n = d / dist;
                    depth = r - dist;
                }
                else
                {
                    // Centre inside the box: leave through the nearest face.
                    float[] faces = { ca.x - min.x, max.x - ca.x, ca.y - min.y, max.y - ca.y, ca.z - min.z, max.z - ca.z };
                    int best = 0;
                    for (int k = 1; k < 6; k++)
                        if (faces[k] < faces[best])
                            best = k;
                    float sign = best % 2 == 0 ? -1 : 1;
                    n = best < 2 ? new Vector3(sign, 0, 0) : best < 4 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
                    depth = r + faces[best];
                }
            }
            if (depth < -ContactMargin)
                return;

            Rigidbody ra = a.body, rb = b.body;
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            long key = PairKey(a.collider, b.collider);
            if (!contacts.ContainsKey(key))
                contacts[key] = new Contact { a = a.collider, b = b.collider, relativeVelocity = va - vb };
            // Resting on it: really touching, from above.
            if (ra != null && n.y > 0.9f && depth > -0.001f)
                supported.Add(ra.GetInstanceID());
            if (rb != null && n.y < -0.9f && depth > -0.001f)
                supported.Add(rb.GetInstanceID());

            // Separate in proportion to the inverse masses, then exchange an impulse along n if they approach.
            // Frozen bodies still touch (and get OnCollisionEnter) but neither moves.
            float inv = a.invMass + b.invMass;
            if (inv <= 0)
                return;
            if (depth > 0)
            {
                if (a.invMass > 0)
                    ra.transform.position += ra.Mask(n * (depth * a.invMass / inv));
                if (b.invMass > 0)
                    rb.transform.position -= rb.Mask(n * (depth * b.invMass / inv));
            }
            float approach = Vector3.Dot(va - vb, n);
            if (approach >= 0)
                return;
            float e = -approach > BounceSpeed ? (b.sphere != null && rb != null ? BallRestitution : WallRestitution) : 0f;
            float j = -(1 + e) * approach / inv;
            if (a.invMass > 0)
                ra.velocity = ra.Mask(va + n * (j * a.invMass));
            if (b.invMass > 0)
                rb.velocity = rb.Mask(vb - n * (j * b.invMass));
        }

        static long PairKey(Collider a, Collider b)
        {
            int x = Mathf.Min(a.GetInstanceID(), b.GetInstanceID()), y = Mathf.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }

        static void Send(Collider self, Collider other, Vector3 relativeVelocity)
        {
            if (self == null || other == null)
                return;
            Collision collision = new Collision
            {
                gameObject = other.gameObject,
                transform = other.transform,
                collider = other,
                relativeVelocity = relativeVelocity,
            };
            self.gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
        }
    }
}
