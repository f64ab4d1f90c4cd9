// Plain stand-in for Unity's Collider and Rigidbody, written for this project: state only, no physics.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    // Forces are accepted and recorded (count and last value); nothing moves.
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public int forceCount { get; private set; }
        public Vector3 lastForce { get; private set; }
        public ForceMode lastForceMode { get; private set; }
        public int torqueCount { get; private set; }
        public Vector3 lastTorque { get; private set; }
        public int explosionCount { get; private set; }
        public float lastExplosionForce { get; private set; }
        public Vector3 lastExplosionPosition { get; private set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            forceCount++;
            lastForce = force;
            lastForceMode = mode;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            torqueCount++;
            lastTorque = torque;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            explosionCount++;
            lastExplosionForce = explosionForce;
            lastExplosionPosition = explosionPosition;
        }
    }
}
