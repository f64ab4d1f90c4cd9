// Plain stand-in for Unity's Collider and Rigidbody, written for this project: state only, no physics.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // Forces are accepted and nothing moves; explosions are counted.
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public int explosionCount { get; private set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) =>
            explosionCount++;
    }
}
