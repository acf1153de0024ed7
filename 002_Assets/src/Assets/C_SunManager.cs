using UnityEngine;

/// <summary>
/// The time of day (TIME, in hours 0-24) and what follows from it: the sun's colour (its alpha is how much of the sun shows,
/// which the dawn and dusk rays use), the turn of the sun/moon object and the light, and the cover the dark gives the player.
/// Sits on "P_SkyLighting".
/// </summary>
public class C_SunManager : MonoBehaviour
{
	public static C_SunManager m_Instance { get; private set; }

	public float m_DayLengthMinutes = 24.0f;		// real minutes for a whole day
	public bool m_TimePasses = true;

	public Color m_SunColor = Color.white;
	public Color m_NightColor = new Color(0.10f, 0.12f, 0.25f, 0.0f);
	public Color m_DawnColor = new Color(1.00f, 0.55f, 0.30f, 1.0f);
	public Color m_DayColor = new Color(1.00f, 0.96f, 0.88f, 1.0f);
	public Color m_DuskColor = new Color(1.00f, 0.45f, 0.25f, 1.0f);

	public float m_MaxNightCoverBonus = 20.0f;		// taken off the player's visibility in full dark
	public float m_NightCoverBonus;

	public Transform m_pSunAndMoon;
	public Light m_pSunLight;
	public float m_MaxLightIntensity = 1.0f;

	[SerializeField]
	private float m_Time = 12.0f;

	public float TIME
	{
		get { return m_Time; }
		set
		{
			m_Time = WrapHours(value);
			UpdateSun();
		}
	}

	void Awake()
	{
		m_Instance = this;
	}

	static float WrapHours(float hours)
	{
		hours %= 24.0f;
		if (hours < 0.0f)
		{
			hours += 24.0f;
		}
		return hours;
	}

	void Start()
	{
		if (m_pSunAndMoon == null)
		{
			GameObject sun = GameObject.Find("P_SkyMoonSun");
			if (sun != null)
			{
				m_pSunAndMoon = sun.transform;
			}
		}
		if (m_pSunLight == null)
		{
			m_pSunLight = GetComponent<Light>();
		}
		UpdateSun();
	}

	void Update()
	{
		if (m_TimePasses && m_DayLengthMinutes > 0.0f)
		{
			m_Time = WrapHours(m_Time + Time.deltaTime * 24.0f / (m_DayLengthMinutes * 60.0f));
		}
		UpdateSun();
	}

	public void UpdateSun()
	{
		m_SunColor = SunColorAt(m_Time);

		// the dark gives cover in proportion to how little of the sun shows
		m_NightCoverBonus = m_MaxNightCoverBonus * (1.0f - m_SunColor.a);

		if (m_pSunAndMoon != null)
		{
			// midnight straight down, six o'clock on the horizon, noon overhead
			m_pSunAndMoon.rotation = Quaternion.Euler((m_Time / 24.0f) * 360.0f - 90.0f, 0.0f, 0.0f);
		}
		if (m_pSunLight != null)
		{
			m_pSunLight.color = m_SunColor;
			m_pSunLight.intensity = m_MaxLightIntensity * m_SunColor.a;
		}
	}

	/// <summary>
	/// Night until five, dawn at six, full day from nine to half past three, dusk at six, night again from eight.
	/// </summary>
	public Color SunColorAt(float hour)
	{
		if (hour < 5.0f || hour >= 20.0f)
		{
			return m_NightColor;
		}
		if (hour < 6.0f)
		{
			return Color.Lerp(m_NightColor, m_DawnColor, hour - 5.0f);
		}
		if (hour < 9.0f)
		{
			return Color.Lerp(m_DawnColor, m_DayColor, (hour - 6.0f) / 3.0f);
		}
		if (hour < 15.5f)
		{
			return m_DayColor;
		}
		if (hour < 18.0f)
		{
			return Color.Lerp(m_DayColor, m_DuskColor, (hour - 15.5f) / 2.5f);
		}
		return Color.Lerp(m_DuskColor, m_NightColor, (hour - 18.0f) / 2.0f);
	}
}
