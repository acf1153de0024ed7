// Stand-in for the Unity engine: UnityEngine.Collision and UnityEngine.ContactPoint (what OnCollisionEnter/Stay/Exit receive: the other object and where they touch).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;

        public Vector3 point
        {
            get { return m_Point; }
        }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public ContactPoint[] contacts
        {
            get { return m_Contacts; }
        }
    }
}
