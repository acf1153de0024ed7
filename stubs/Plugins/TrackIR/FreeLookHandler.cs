// Stand-in for the TrackIR Unity sample's FreeLookHandler: turns its object's view by the head rotation it is given (pitch, yaw, roll in degrees), from the rotation the object had at the start.
using UnityEngine;

namespace TrackIRUnity
{
	public class FreeLookHandler : MonoBehaviour
	{
		Quaternion m_BaseRotation = Quaternion.identity;
		bool m_HasBase;
		Vector3 m_Rotation;

		// The rotation last applied.
		public Vector3 Rotation
		{
			get { return m_Rotation; }
		}

		void Awake()
		{
			KeepBaseRotation();
		}

		public void ApplyRotationVector(Vector3 rotation)
		{
			KeepBaseRotation();
			m_Rotation = rotation;
			transform.localRotation = m_BaseRotation * Quaternion.Euler(rotation);
		}

		void KeepBaseRotation()
		{
			if (!m_HasBase)
			{
				m_BaseRotation = transform.localRotation;
				m_HasBase = true;
			}
		}
	}
}
