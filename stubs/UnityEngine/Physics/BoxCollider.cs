// Stand-in for the Unity engine: UnityEngine.BoxCollider (a box of `size` around `center`, in the object's local space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// Rays and overlaps use this world-aligned box, so a rotated box is hit where Unity would
        /// miss.
        /// </summary>
        internal override Bounds ComputeWorldBounds()
        {
            return PhysicsGeometry.TransformBox(transform, m_Center, m_Size);
        }
    }
}
