// Stand-in for UnityEngine's rigid bodies (2D physics: moved by velocity each fixed step, stopped by solid colliders;
// the 3D body is plain state).
using System.Collections.Generic;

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

        // Returns the pairs of solid colliders at which the move stopped.
        internal List<(Collider2D, Collider2D)> Move(float dt, List<Collider2D> solids)
        {
            if (!simulated) return new List<(Collider2D, Collider2D)>();
            velocity = velocity * (1f / (1f + drag * dt));
            var blocked = Physics2D.Slide(this, velocity * dt, solids);
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0f)
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
            return blocked;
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
