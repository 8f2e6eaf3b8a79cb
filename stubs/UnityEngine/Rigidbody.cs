// Stand-in for the Unity engine's rigid bodies and joints (Rigidbody, ForceMode, RigidbodyConstraints, HingeJoint, JointSpring, JointLimits).
// Physics.Step integrates the bodies: forces -> velocity with drag, velocity -> position.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public bool useGravity = true;
        public bool isKinematic = false;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;
        public float sleepThreshold = 0.005f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 pendingAcceleration; // collected by AddForce until the next physics step
        internal Vector3 pendingVelocityChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!float.IsFinite(force.x + force.y + force.z)) return; // not a number (e.g. a zero-length direction divided by its length): refused, as the engine's physics does
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / Math.Max(mass, 1e-6f); break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / Math.Max(mass, 1e-6f); break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
            }
        }

        // asleep when its energy per unit mass is below the threshold
        public bool IsSleeping() => isKinematic || 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude) < sleepThreshold;

        internal void Integrate(float dt)
        {
            if (isKinematic) { pendingAcceleration = pendingVelocityChange = Vector3.zero; return; }
            velocity += pendingAcceleration * dt + pendingVelocityChange;
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if (velocity != Vector3.zero) transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero && (constraints & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct JointLimits
    {
        public float min;
        public float max;
    }

    // kept as data: the plain physics does not solve joints
    public class HingeJoint : Component
    {
        public Vector3 anchor;
        public Vector3 axis = Vector3.right;
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 connectedAnchor;
        public bool useSpring;
        public JointSpring spring;
        public bool useLimits;
        public JointLimits limits;
        public bool enablePreprocessing = true;
        public Rigidbody connectedBody;
    }
}
