// Stand-in for the Unity engine: UnityEngine.Collider (base of the colliders: enabled, isTrigger, world bounds from the transform, ray and overlap tests; keeps the registry that Physics queries).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // Every collider made through AddComponent/Instantiate; destroyed ones are dropped lazily.
        internal static readonly List<Collider> s_All = new List<Collider>();

        /// <summary>
        /// There is no enabled property here, unlike Unity's Collider, so m_Enabled stays true and
        /// a collider can't be switched off.
        /// </summary>
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The world-space axis-aligned box around the shape.
        public Bounds bounds
        {
            // Unity gives an empty box for a disabled collider or an inactive object; this stub
            // computes the box regardless.
            get { return ComputeWorldBounds(); }
        }

        // The rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform current = transform; current != null; current = current.parent)
                {
                    Rigidbody body = current.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        protected internal override void OnComponentAdded()
        {
            base.OnComponentAdded();
            s_All.Add(this);
        }

        // Casts a ray against this collider only (layers and other colliders don't matter).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!IsLive())
                return false;
            Vector3 direction = ray.direction.normalized;
            if (direction.sqrMagnitude < 1e-12f)
                return false;
            return RaycastShape(ray.origin, direction, distance, out hitInfo);
        }

        // ---- for Physics and the subclasses ----

        // Not destroyed, enabled, on an active object.
        internal bool IsLive()
        {
            return this != null && m_Enabled && gameObject.activeInHierarchy;
        }

        internal virtual Bounds ComputeWorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // `direction` is unit length. Default: the world bounds as a box.
        internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!PhysicsGeometry.RayBox(origin, direction, ComputeWorldBounds(), maxDistance, out distance, out normal))
                return false;
            hitInfo = MakeHit(origin + direction * distance, normal, distance);
            return true;
        }

        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            Vector3 closest = PhysicsGeometry.ClosestPointOnBox(ComputeWorldBounds(), center);
            return (closest - center).sqrMagnitude <= radius * radius;
        }

        // Whether this shape touches a box (the other collider's bounds), within the contact skin.
        internal virtual bool TouchesBox(Bounds box)
        {
            return PhysicsGeometry.BoxesTouch(ComputeWorldBounds(), box, PhysicsGeometry.ContactOffset);
        }

        // Contact point and normal (pointing from this shape towards the box) for a touching box.
        internal virtual void ContactWithBox(Bounds box, out Vector3 point, out Vector3 normal)
        {
            Bounds mine = ComputeWorldBounds();
            Vector3 overlapMin = Vector3.Max(mine.min, box.min);
            Vector3 overlapMax = Vector3.Min(mine.max, box.max);
            point = (overlapMin + overlapMax) * 0.5f;
            // The axis of least penetration separates them.
            int bestAxis = 1;
            float bestDepth = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float depth = PhysicsGeometry.Axis(overlapMax, axis) - PhysicsGeometry.Axis(overlapMin, axis);
                if (depth < bestDepth)
                {
                    bestDepth = depth;
                    bestAxis = axis;
                }
            }
            float sign = PhysicsGeometry.Axis(box.center, bestAxis) >= PhysicsGeometry.Axis(mine.center, bestAxis) ? 1f : -1f;
            normal = PhysicsGeometry.AxisVector(bestAxis, sign);
        }

        internal RaycastHit MakeHit(Vector3 point, Vector3 normal, float distance)
        {
            RaycastHit hit = new RaycastHit();
            hit.point = point;
            hit.normal = normal;
            hit.distance = distance;
            hit.m_Collider = this;
            return hit;
        }

        // Drops destroyed colliders from the registry and returns the live ones.
        internal static List<Collider> CollectLive()
        {
            s_All.RemoveAll(collider => collider == null);
            List<Collider> live = new List<Collider>(s_All.Count);
            foreach (Collider collider in s_All)
            {
                if (collider.IsLive())
                    live.Add(collider);
            }
            return live;
        }
    }
}
