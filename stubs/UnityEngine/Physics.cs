// Stand-in for the Unity engine: plain physics. Bodies keep their velocities and forces change
// them as the ForceMode says; nothing moves, falls or collides by itself: contacts, triggers and
// joint breaks come from the host.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationY = 32
    }

    public class Rigidbody : Component
    {
        /// <summary>Unity's default cap on angular speed, in radians per second.</summary>
        const float MaxAngularVelocity = 7f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }

        static Vector3 Change(Vector3 amount, float mass, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unity applies a force at the next physics step; this stub changes the velocity at
            // once, so a read right after the call already sees the new speed.
            if (!isKinematic) velocity += Change(force, mass, mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Unity turns torque into spin through the body's inertia tensor; this stub divides by
            // mass, as for a force, so Force and Impulse torque scale only with mass.
            Vector3 spin = angularVelocity + Change(new Vector3(x, y, z), mass, mode);
            angularVelocity = spin.magnitude > MaxAngularVelocity ? spin.normalized * MaxAngularVelocity : spin;
        }

        /// <summary>A push off the centre also turns the body.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            Vector3 torque = Vector3.Cross(position - (transform.position + centerOfMass), force);
            AddTorque(torque.x, torque.y, torque.z, mode);
        }

        /// <summary>Pushes away from the explosion, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 offset = transform.position - from;
            float distance = offset.magnitude;
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float strength = explosionRadius > 0 ? explosionForce * (1f - distance / explosionRadius) : explosionForce;
            AddForce((distance > 1e-5f ? offset / distance : Vector3.up) * strength, mode);
        }

        public void MoveRotation(Quaternion rotation)
        {
            // Unity applies MoveRotation during the next physics step; this stub sets the
            // transform's rotation at once.
            transform.rotation = rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// Unity lets the radius be set; in this stub it is fixed at 0.5.
        /// </summary>
        public float radius { get; } = 0.5f;
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct JointMotor
    {
        public float targetVelocity;
        public float force;
        public bool freeSpin;
    }

    /// <summary>Joints keep their settings; a broken one is destroyed by the host.</summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public bool enablePreprocessing { get; set; } = true;
    }

    public class FixedJoint : Joint
    {
    }

    public class HingeJoint : Joint
    {
        public JointSpring spring { get; set; }
        public bool useSpring { get; set; }
        public JointMotor motor { get; set; }
        public bool useMotor { get; set; }
        public float angle { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider.transform; }
        }

        public GameObject gameObject
        {
            get { return transform.gameObject; }
        }
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>The active, enabled colliders whose position lies within the radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Unity tests each collider's shape against the sphere, so a large collider can
            // overlap while its centre is outside; this stub compares only the transform's
            // position with the radius.
            return Engine.Live<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy
                && (c.transform.position - position).magnitude <= radius).ToArray();
        }

        /// <summary>There is no geometry, so a ray finds nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
