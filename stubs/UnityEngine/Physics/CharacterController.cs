// Stand-in for the Unity engine: UnityEngine.CharacterController (an upright capsule that Move walks through the world: stopped by solid colliders, lifted up slopes and steps, resting on the ground).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private float m_SlopeLimit = 45f;
        private float m_StepOffset = 0.3f;
        private float m_SkinWidth = 0.08f;
        private CollisionFlags m_CollisionFlags;
        private Vector3 m_Velocity;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        // Whether the last Move ended on the ground.
        public bool isGrounded
        {
            get { return (m_CollisionFlags & CollisionFlags.Below) != 0; }
        }

        // The speed of the last Move (distance moved over that frame's time).
        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        // Moves by `motion`: sideways until a solid collider stops it (sliding along it), then up or down until the ground or a ceiling stops it.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 position = start;
            CollisionFlags flags = CollisionFlags.None;
            float radiusWorld, halfHeight;
            Vector3 centerOffset;
            WorldShape(out centerOffset, out radiusWorld, out halfHeight);

            // Sideways, with one slide along what stopped us.
            Vector3 sideways = new Vector3(motion.x, 0f, motion.z);
            for (int attempt = 0; attempt < 2 && sideways.sqrMagnitude > 1e-12f; attempt++)
            {
                float length = sideways.magnitude;
                Vector3 direction = sideways / length;
                // Cast at the middle and just above the step height, so low steps don't stop us; ground within the slope limit is walked up.
                Vector3 middle = position + centerOffset;
                Vector3 knee = position + centerOffset + Vector3.up * (m_StepOffset - halfHeight + radiusWorld * 0.5f);
                float walkable = Mathf.Cos(m_SlopeLimit * Mathf.Deg2Rad);   // the least normal.y of ground that is walked up
                RaycastHit hit;
                bool blocked = CastSolid(middle, direction, length + radiusWorld + m_SkinWidth, out hit) && hit.normal.y < walkable;
                RaycastHit kneeHit;
                if (knee.y < middle.y && CastSolid(knee, direction, length + radiusWorld + m_SkinWidth, out kneeHit) && kneeHit.normal.y < walkable && (!blocked || kneeHit.distance < hit.distance))
                {
                    hit = kneeHit;
                    blocked = true;
                }
                if (!blocked)
                {
                    position += sideways;
                    break;
                }
                float allowed = Mathf.Clamp(hit.distance - radiusWorld - m_SkinWidth, 0f, length);
                position += direction * allowed;
                flags |= CollisionFlags.Sides;
                Vector3 remaining = direction * (length - allowed);
                Vector3 wallNormal = new Vector3(hit.normal.x, 0f, hit.normal.z);
                if (wallNormal.sqrMagnitude < 1e-12f)
                    break;
                wallNormal = wallNormal.normalized;
                sideways = remaining - wallNormal * Vector3.Dot(remaining, wallNormal);
            }

            // Up or down.
            if (motion.y > 0f)
            {
                RaycastHit hit;
                Vector3 middle = position + centerOffset;
                if (CastSolid(middle, Vector3.up, halfHeight + motion.y, out hit))
                {
                    position.y += Mathf.Max(0f, hit.distance - halfHeight);
                    flags |= CollisionFlags.Above;
                }
                else
                {
                    position.y += motion.y;
                }
            }
            else
            {
                // Falling, or standing: a downward move stops on the ground; a sideways move climbs what is under us up to the step height or slope limit.
                float drop = -motion.y;
                float climb = m_StepOffset + sideways.magnitude * Mathf.Tan(m_SlopeLimit * Mathf.Deg2Rad);
                Vector3 middle = position + centerOffset;
                RaycastHit hit;
                if (CastSolid(middle, Vector3.down, halfHeight + drop + m_SkinWidth, out hit))
                {
                    float footGap = hit.distance - halfHeight;
                    if (footGap <= drop + m_SkinWidth)
                    {
                        // Down onto the ground, or up onto it when the sideways move sank the feet into a slope.
                        position.y -= footGap;
                        flags |= CollisionFlags.Below;
                    }
                    else
                    {
                        position.y -= drop;
                    }
                }
                else if (CastSolid(middle + Vector3.up * (halfHeight + climb), Vector3.down, halfHeight * 2f + climb, out hit) && hit.point.y > position.y + centerOffset.y - halfHeight - m_SkinWidth)
                {
                    // Sunk below the ground at the new place (we walked up a slope or a step): stand on it.
                    position.y = hit.point.y + halfHeight - centerOffset.y;
                    flags |= CollisionFlags.Below;
                }
                else if (TerrainCollider.UnderGround(position + centerOffset, out float ground))
                {
                    // Under the terrain (dropped or pushed into it): back up onto it.
                    position.y = ground + halfHeight - centerOffset.y;
                    flags |= CollisionFlags.Below;
                }
                else
                {
                    position.y -= drop;
                }
            }

            transform.position = position;
            m_CollisionFlags = flags;
            float deltaTime = Time.deltaTime;
            m_Velocity = deltaTime > 0f ? (position - start) / deltaTime : Vector3.zero;
            return flags;
        }

        // Offset from the position to the capsule's world middle, the world radius and half the world height.
        private void WorldShape(out Vector3 centerOffset, out float radiusWorld, out float halfHeight)
        {
            Vector3 scale = PhysicsGeometry.AbsScale(transform);
            centerOffset = transform.TransformPoint(m_Center) - transform.position;
            radiusWorld = m_Radius * Mathf.Max(scale.x, scale.z);
            halfHeight = Mathf.Max(m_Height * scale.y * 0.5f, radiusWorld);
        }

        // A ray against the solid colliders this controller collides with.
        private bool CastSolid(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
        {
            return Physics.CastForBody(origin, direction, distance, this, null, out hit);
        }

        internal override Bounds ComputeWorldBounds()
        {
            return CapsuleShape.Bounds(transform, m_Center, m_Radius, m_Height, 1);
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            return CapsuleShape.Raycast(this, m_Center, m_Radius, m_Height, 1, origin, direction, maxDistance, out hitInfo);
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            return CapsuleShape.OverlapsSphere(transform, m_Center, m_Radius, m_Height, 1, center, radius);
        }
    }
}
