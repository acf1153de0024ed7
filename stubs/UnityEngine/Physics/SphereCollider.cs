// Stand-in for the Unity engine: UnityEngine.SphereCollider (a sphere of `radius` around `center`; the largest scale axis scales the radius).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        /// <summary>
        /// Unity exposes this offset as the public center property; this stub has no such property,
        /// so the offset stays zero and the sphere always sits on the object's own origin.
        /// </summary>
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = PhysicsGeometry.AbsScale(transform);
                return m_Radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
            }
        }

        internal override Bounds ComputeWorldBounds()
        {
            float r = WorldRadius;
            return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!PhysicsGeometry.RaySphere(origin, direction, WorldCenter, WorldRadius, maxDistance, out distance, out normal))
                return false;
            hitInfo = MakeHit(origin + direction * distance, normal, distance);
            return true;
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            float reach = WorldRadius + radius;
            return (WorldCenter - center).sqrMagnitude <= reach * reach;
        }

        internal override bool TouchesBox(Bounds box)
        {
            Vector3 c = WorldCenter;
            float reach = WorldRadius + PhysicsGeometry.ContactOffset;
            return (PhysicsGeometry.ClosestPointOnBox(box, c) - c).sqrMagnitude <= reach * reach;
        }
    }
}
