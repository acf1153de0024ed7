using UnityEngine;

/// <summary>
/// Watches the player against the island's sea level: in water when the body is below it,
/// under water when the camera (the head) is below it.
/// </summary>
public class C_UnderWaterMonitor : MonoBehaviour
{
	public static C_UnderWaterMonitor m_Instance
	{
		get;
		private set;
	}

	public bool m_IsInWater;
	public bool m_IsUnderWater;

	public Transform m_pCamera;

	void Awake()
	{
		m_Instance = this;
	}

	void Start()
	{
		if (m_pCamera == null)
		{
			m_pCamera = transform.Find("FPSCamera");
		}
	}

	void Update()
	{
		if (C_ChangeIslands.m_Instance == null)
		{
			m_IsInWater = false;
			m_IsUnderWater = false;
			return;
		}

		float seaLevel = C_ChangeIslands.m_Instance.m_SeaLevel;

		m_IsInWater = transform.position.y < seaLevel;

		if (m_pCamera != null)
		{
			m_IsUnderWater = m_pCamera.position.y < seaLevel;
		}
		else
		{
			m_IsUnderWater = m_IsInWater;
		}
	}
}
