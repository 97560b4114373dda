// Stand-in for Unity's UnityEngine.Rigidbody: a body moved by the stand-in physics in each fixed step
// (see Physics.Simulate): forces and torques, velocity, drag, constraints.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>Unity's default cap on the angular speed, in radians per second.</summary>
        const float MaxAngularVelocity = 7f;

        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        bool m_IsKinematic;
        bool m_UseGravity = true;
        RigidbodyConstraints m_Constraints;
        Vector3 m_CenterOfMass;

        // Runtime state, not copied by Instantiate (Unity does not serialize it).
        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] Vector3 m_AngularVelocity;
        [NonSerialized] Vector3 m_PendingVelocityChange;
        [NonSerialized] Vector3 m_PendingAcceleration;
        [NonSerialized] Vector3 m_PendingAngularVelocityChange;
        [NonSerialized] Vector3 m_PendingAngularAcceleration;

        /// <summary>The velocity of the centre of mass, in world space.</summary>
        public Vector3 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        /// <summary>The angular velocity in radians per second, in world space.</summary>
        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Math.Max(value, 1E-07f);
        }

        /// <summary>Linear damping: each step the velocity is divided by (1 + drag x dt).</summary>
        public float drag
        {
            get => m_Drag;
            set => m_Drag = value;
        }

        /// <summary>Angular damping: each step the angular velocity is divided by (1 + angularDrag x dt).</summary>
        public float angularDrag
        {
            get => m_AngularDrag;
            set => m_AngularDrag = value;
        }

        /// <summary>A kinematic body is not moved by the physics; only the code moves it.</summary>
        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        /// <summary>Kept as set; the stand-in physics has no gravity.</summary>
        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public RigidbodyConstraints constraints
        {
            get => m_Constraints;
            set => m_Constraints = value;
        }

        /// <summary>The centre of mass relative to the transform's origin, in its local space.</summary>
        public Vector3 centerOfMass
        {
            get => m_CenterOfMass;
            set => m_CenterOfMass = value;
        }

        /// <summary>Puts the centre of mass back at the transform's origin.</summary>
        public void ResetCenterOfMass() => m_CenterOfMass = Vector3.zero;

        /// <summary>The world position of the body (its transform's).</summary>
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>The world rotation of the body (its transform's).</summary>
        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        Vector3 WorldCenterOfMass => transform.position + transform.rotation * m_CenterOfMass;

        /// <summary>Adds a force at the centre of mass; Force and Acceleration act over the next fixed step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_PendingAcceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_PendingAcceleration += force; break;
                case ForceMode.Impulse: m_PendingVelocityChange += force / m_Mass; break;
                case ForceMode.VelocityChange: m_PendingVelocityChange += force; break;
            }
        }

        /// <summary>
        /// Adds a torque (world space). Force and Impulse are divided by a unit inertia per kilogram
        /// (the shape's inertia is not modelled).
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_PendingAngularAcceleration += torque / m_Mass; break;
                case ForceMode.Acceleration: m_PendingAngularAcceleration += torque; break;
                case ForceMode.Impulse: m_PendingAngularVelocityChange += torque / m_Mass; break;
                case ForceMode.VelocityChange: m_PendingAngularVelocityChange += torque; break;
            }
        }

        /// <summary>
        /// Pushes the body away from explosionPosition (lowered by upwardsModifier) with
        /// explosionForce, falling off linearly to zero at explosionRadius; a radius of 0 means the
        /// full force at any distance.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 origin = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 away = WorldCenterOfMass - origin;
            float distance = away.magnitude;
            if (distance < Vector3.kEpsilon) return;
            float falloff = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius) return;
                falloff = 1f - distance / explosionRadius;
            }
            AddForce(away / distance * (explosionForce * falloff), mode);
        }

        /// <summary>The velocity of the body at a world point, its spin included.</summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) =>
            m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - WorldCenterOfMass);

        /// <summary>One fixed step: pending forces, damping, constraints, then the move (see Physics.Simulate).</summary>
        internal void Step(float dt)
        {
            Vector3 v = m_Velocity + m_PendingVelocityChange + m_PendingAcceleration * dt;
            Vector3 w = m_AngularVelocity + m_PendingAngularVelocityChange + m_PendingAngularAcceleration * dt;
            ClearPending();
            v *= 1f / (1f + m_Drag * dt);
            w *= 1f / (1f + m_AngularDrag * dt);
            if (w.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity)
                w = w.normalized * MaxAngularVelocity;
            m_Velocity = v = Freeze(v, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
            m_AngularVelocity = w = Freeze(w, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);

            float speed = w.magnitude;
            if (speed == 0f && v.sqrMagnitude == 0f) return;
            Transform t = transform;
            Quaternion rot = t.rotation;
            Vector3 com = t.position + rot * m_CenterOfMass + v * dt;
            if (speed > 0f)
            {
                rot = Quaternion.Normalize(Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * rot);
                t.rotation = rot;
            }
            t.position = com - rot * m_CenterOfMass;
        }

        internal void ClearPending()
        {
            m_PendingVelocityChange = m_PendingAcceleration = Vector3.zero;
            m_PendingAngularVelocityChange = m_PendingAngularAcceleration = Vector3.zero;
        }

        Vector3 Freeze(Vector3 v, RigidbodyConstraints fx, RigidbodyConstraints fy, RigidbodyConstraints fz)
        {
            if ((m_Constraints & fx) != 0) v.x = 0f;
            if ((m_Constraints & fy) != 0) v.y = 0f;
            if ((m_Constraints & fz) != 0) v.z = 0f;
            return v;
        }
    }
}
