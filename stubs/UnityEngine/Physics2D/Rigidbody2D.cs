// Stand-in for UnityEngine's rigid bodies (2D physics: moved by velocity each fixed step; the 3D body is plain state).
namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        static Rigidbody2D() { Physics2D.Hook(); }

        // Inertia is taken as 1; the torque is in degrees here.
        public void AddTorque(float torque, ForceMode2D mode) => angularVelocity += torque * Mathf.Rad2Deg;

        internal void Move(float dt)
        {
            if (!simulated) return;
            velocity = velocity * (1f / (1f + drag * dt));
            var step = velocity * dt;
            if (step.x != 0f || step.y != 0f) transform.position += (Vector3)step;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0f)
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
        }
    }

    // No 3D simulation: a body is awake once a force has been added to it.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        bool awake;

        public void AddForce(Vector3 force) { if (force.x != 0f || force.y != 0f || force.z != 0f) awake = true; }

        public bool IsSleeping() => !awake;
    }
}
