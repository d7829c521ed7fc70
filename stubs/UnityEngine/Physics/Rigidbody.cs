// Stand-in for Unity's Rigidbody, ForceMode and RigidbodyConstraints (UnityEngine physics), written
// for this project: forces are summed and applied by Physics.Step after FixedUpdate.

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag = 0;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public Vector3 velocity;
        // Local to the transform, without its scale.
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        internal Vector3 angularVelocity;
        // Summed until the next physics step: forces (per second) and impulses, linear and turning.
        internal Vector3 force;
        internal Vector3 impulse;
        internal Vector3 torque;
        internal Vector3 angularImpulse;
        internal bool sleeping;
        // Extent of the body's solid colliders in its own frame, gathered each step (for inertia).
        internal bool hasBounds;
        internal Vector3 boundsMin;
        internal Vector3 boundsMax;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            if (mode == ForceMode.Impulse)
            {
                impulse = impulse + f;
            }
            else
            {
                force = force + f;
            }
        }

        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(f, mode);
            Vector3 arm = position - Physics.WorldCenterOfMass(this);
            if (mode == ForceMode.Impulse)
            {
                angularImpulse = angularImpulse + Vector3.Cross(arm, f);
            }
            else
            {
                torque = torque + Vector3.Cross(arm, f);
            }
        }

        // Stops the body until a force or a velocity wakes it.
        public void Sleep()
        {
            sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            force = impulse = torque = angularImpulse = Vector3.zero;
        }
    }
}
