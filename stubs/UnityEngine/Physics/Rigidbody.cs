// Stand-in for the Unity engine: UnityEngine.Rigidbody (a body moved each physics step by its velocity, gravity and the forces added to it; stopped by solid colliders in its way).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // Every rigidbody made through AddComponent/Instantiate; destroyed ones are dropped lazily.
        internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();

        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        private float m_Mass = 1f;
        private float m_Drag;
        private float m_AngularDrag = 0.05f;
        private bool m_IsKinematic;
        private bool m_UseGravity = true;
        private bool m_FreezeRotation;
        private bool m_Sleeping;
        // Forces and torques added since the last step (ForceMode.Force and Acceleration, as accelerations).
        private Vector3 m_PendingAcceleration;
        private Vector3 m_PendingAngularAcceleration;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; m_Sleeping = false; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        protected internal override void OnComponentAdded()
        {
            base.OnComponentAdded();
            s_All.Add(this);
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_PendingAcceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_PendingAcceleration += force; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        // Torque acts on a body treated as of unit inertia per unit mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_PendingAngularAcceleration += torque / m_Mass; break;
                case ForceMode.Acceleration: m_PendingAngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocity += torque / m_Mass; break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        // A force at a world point: it pushes the body and turns it about its position.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        // A push away from the explosion (lowered by `upwardsModifier`, so bodies are also thrown up), fading to nothing at `explosionRadius`.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 bodyPosition = transform.position;
            Vector3 offset = bodyPosition - explosionPosition;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            float strength = explosionRadius > 0f ? explosionForce * (1f - distance / explosionRadius) : explosionForce;
            Vector3 source = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 direction = bodyPosition - source;
            direction = direction.sqrMagnitude > 1e-12f ? direction.normalized : Vector3.up;
            AddForce(direction * strength, mode);
        }

        // ---- the physics step ----

        internal bool IsSimulated()
        {
            return this != null && !m_IsKinematic && !m_Sleeping && gameObject.activeInHierarchy;
        }

        // Works out where the body goes this step (velocity, gravity, forces, drag; stopped and slowed by solid colliders in its way).
        internal void Integrate(float deltaTime, Vector3 gravity, out Vector3 newPosition, out Quaternion newRotation)
        {
            if (m_UseGravity)
                m_Velocity += gravity * deltaTime;
            m_Velocity += m_PendingAcceleration * deltaTime;
            m_AngularVelocity += m_PendingAngularAcceleration * deltaTime;
            m_PendingAcceleration = Vector3.zero;
            m_PendingAngularAcceleration = Vector3.zero;
            m_Velocity *= Mathf.Clamp01(1f - m_Drag * deltaTime);
            m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * deltaTime);
            if (m_FreezeRotation)
                m_AngularVelocity = Vector3.zero;

            newPosition = transform.position;
            Vector3 displacement = m_Velocity * deltaTime;
            Collider shape = GetComponent<Collider>();
            if (shape != null && shape.IsLive() && !shape.isTrigger)
            {
                // Sweep one world axis at a time, so a body sliding or resting on the ground stays on it.
                Bounds box = shape.bounds;
                Vector3 center = box.center;
                Vector3 extents = box.extents;
                Vector3 moved = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                {
                    float step = PhysicsGeometry.Axis(displacement, axis);
                    if (Mathf.Abs(step) < 1e-9f)
                        continue;
                    float length = Mathf.Abs(step);
                    Vector3 direction = PhysicsGeometry.AxisVector(axis, step > 0f ? 1f : -1f);
                    float reach = PhysicsGeometry.Axis(extents, axis);
                    RaycastHit hit;
                    if (Physics.CastForBody(center + moved, direction, reach + length, shape, this, out hit))
                    {
                        float allowed = Mathf.Clamp(hit.distance - reach, 0f, length);
                        moved += direction * allowed;
                        Touch(hit.normal, gravity, deltaTime);
                    }
                    else
                    {
                        moved += direction * length;
                    }
                }
                displacement = moved;
            }
            newPosition += displacement;

            newRotation = transform.rotation;
            float spin = m_AngularVelocity.magnitude;
            if (spin > 1e-9f)
                newRotation = Quaternion.AngleAxis(spin * deltaTime * Mathf.Rad2Deg, m_AngularVelocity / spin) * newRotation;
        }

        // Stopped by a surface: lose the speed into it, and slow along it by friction (a default material's 0.6).
        private void Touch(Vector3 normal, Vector3 gravity, float deltaTime)
        {
            float into = Vector3.Dot(m_Velocity, normal);
            if (into < 0f)
                m_Velocity -= normal * into;
            Vector3 tangent = m_Velocity - normal * Vector3.Dot(m_Velocity, normal);
            float speed = tangent.magnitude;
            float friction = 0.6f * Mathf.Abs(Vector3.Dot(gravity, normal)) * deltaTime;
            if (speed > 0f)
                m_Velocity -= tangent * (Mathf.Min(speed, friction) / speed);
            m_AngularVelocity *= Mathf.Clamp01(1f - 4f * deltaTime);
        }

        // Drops destroyed bodies from the registry and returns the ones to move this step.
        internal static List<Rigidbody> CollectSimulated()
        {
            s_All.RemoveAll(body => body == null);
            List<Rigidbody> simulated = new List<Rigidbody>();
            foreach (Rigidbody body in s_All)
            {
                if (body.IsSimulated())
                    simulated.Add(body);
            }
            return simulated;
        }
    }
}
