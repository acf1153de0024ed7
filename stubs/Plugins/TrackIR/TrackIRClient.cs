// Stand-in for NaturalPoint's TrackIR Unity client (TrackIRUnity.TrackIRClient): a device; the head pose is the one the host sets, as Input reads keys. With no pose set there is no device, and initialisation says so.
namespace TrackIRUnity
{
	public class TrackIRClient
	{
		// One frame of head data in the device's raw units: rotations -16383..16383 for -180..180 degrees, positions -16383..16383.
		public struct LPTRACKIRDATA
		{
			public float fNPRoll;
			public float fNPPitch;
			public float fNPYaw;
			public float fNPX;
			public float fNPY;
			public float fNPZ;
		}

		static bool s_DevicePresent;
		static LPTRACKIRDATA s_HeadPose;

		bool m_Connected;

		// Host side: the device is plugged in and the head is at this pose (raw units as above).
		public static void SetHeadPose(float pitch, float yaw, float roll, float x, float y, float z)
		{
			s_DevicePresent = true;
			s_HeadPose = new LPTRACKIRDATA { fNPPitch = pitch, fNPYaw = yaw, fNPRoll = roll, fNPX = x, fNPY = y, fNPZ = z };
		}

		// Host side: the device is unplugged.
		public static void ClearHeadPose()
		{
			s_DevicePresent = false;
			s_HeadPose = new LPTRACKIRDATA();
		}

		// Connects to the device; the status text says whether one was found.
		public string TrackIR_Enhanced_Init()
		{
			m_Connected = s_DevicePresent;
			if (!m_Connected)
			{
				return "TrackIR Enhanced: no device found.";
			}
			return "TrackIR Enhanced: device connected, data transmission started.";
		}

		public string TrackIR_Shutdown()
		{
			bool wasConnected = m_Connected;
			m_Connected = false;
			return wasConnected ? "TrackIR Enhanced: shut down." : "TrackIR Enhanced: was not connected.";
		}

		// The head pose now; all zero when not connected or the device is gone.
		public LPTRACKIRDATA client_HandleTrackIRData()
		{
			if (!m_Connected || !s_DevicePresent)
			{
				return new LPTRACKIRDATA();
			}
			return s_HeadPose;
		}
	}
}
