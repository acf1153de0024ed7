// Stand-in for the Unity engine: UnityEngine.CapsuleCollider (a capsule of `radius` and `height` around `center`, along local X, Y or Z by `direction` 0/1/2).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// The capsule's center, radius, height and direction stay at these values (center zero,
        /// radius 0.5, height 2, along Y) because this stub has no properties to set them, unlike
        /// Unity, where CapsuleCollider exposes center, radius, height and direction as settable
        /// properties.
        /// </summary>
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private int m_Direction = 1;

        internal override Bounds ComputeWorldBounds()
        {
            return CapsuleShape.Bounds(transform, m_Center, m_Radius, m_Height, m_Direction);
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            return CapsuleShape.Raycast(this, m_Center, m_Radius, m_Height, m_Direction, origin, direction, maxDistance, out hitInfo);
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            return CapsuleShape.OverlapsSphere(transform, m_Center, m_Radius, m_Height, m_Direction, center, radius);
        }
    }

    // The capsule geometry shared by CapsuleCollider and CharacterController.
    internal static class CapsuleShape
    {
        // World end points of the inner segment and the world radius.
        internal static void World(Transform transform, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float worldRadius)
        {
            Vector3 scale = PhysicsGeometry.AbsScale(transform);
            float axisScale = PhysicsGeometry.Axis(scale, direction);
            float sideScale = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (axis != direction)
                    sideScale = Mathf.Max(sideScale, PhysicsGeometry.Axis(scale, axis));
            }
            worldRadius = radius * sideScale;
            float halfSegment = Mathf.Max(0f, height * axisScale * 0.5f - worldRadius);
            Vector3 worldCenter = transform.TransformPoint(center);
            Vector3 worldAxis = transform.TransformDirection(PhysicsGeometry.AxisVector(direction, 1f)).normalized;
            a = worldCenter - worldAxis * halfSegment;
            b = worldCenter + worldAxis * halfSegment;
        }

        internal static Bounds Bounds(Transform transform, Vector3 center, float radius, float height, int direction)
        {
            Vector3 a, b;
            float r;
            World(transform, center, radius, height, direction, out a, out b, out r);
            Vector3 extent = new Vector3(r, r, r);
            return PhysicsGeometry.FromMinMax(Vector3.Min(a, b) - extent, Vector3.Max(a, b) + extent);
        }

        internal static bool Raycast(Collider collider, Vector3 center, float radius, float height, int direction, Vector3 origin, Vector3 rayDirection, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 a, b;
            float r;
            World(collider.transform, center, radius, height, direction, out a, out b, out r);
            float distance;
            Vector3 normal;
            if (!PhysicsGeometry.RayCapsule(origin, rayDirection, a, b, r, maxDistance, out distance, out normal))
                return false;
            hitInfo = collider.MakeHit(origin + rayDirection * distance, normal, distance);
            return true;
        }

        internal static bool OverlapsSphere(Transform transform, Vector3 center, float radius, float height, int direction, Vector3 sphereCenter, float sphereRadius)
        {
            Vector3 a, b;
            float r;
            World(transform, center, radius, height, direction, out a, out b, out r);
            float reach = r + sphereRadius;
            return (PhysicsGeometry.ClosestPointOnSegment(a, b, sphereCenter) - sphereCenter).sqrMagnitude <= reach * reach;
        }
    }
}
