using UnityEngine;

/// <summary>
/// The game's debug and cheat switches. There is one settings object, reached as God.Settings from anywhere and as
/// God.m_Instance.cheats from the God object in the scene; the talisman buffs set its Invisible and NoPlayerDamage too.
/// God also hides the game's UI (for the end sequence, or the ToggleUI key while cheats are on).
/// </summary>
public class God : MonoBehaviour
{
	public static God m_Instance { get; private set; }

	private static readonly C_GodSettings s_Settings = new C_GodSettings();

	public static C_GodSettings Settings
	{
		get { return s_Settings; }
	}

	public C_GodSettings cheats
	{
		get { return s_Settings; }
	}

	public bool m_CheatsOn;
	public bool m_IsUIHidden;
	public GameObject[] m_pUIObjects;		// extra UI roots to hide with the HUD

	void Awake()
	{
		m_Instance = this;
	}

	void Update()
	{
		if (m_CheatsOn && cInput.GetKeyDown("ToggleUI"))
		{
			if (m_IsUIHidden)
			{
				ShowUI();
			}
			else
			{
				HideUI();
			}
		}
	}

	public void HideUI()
	{
		SetUIShown(false);
	}

	public void ShowUI()
	{
		SetUIShown(true);
	}

	static bool IsPartOf(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	void SetUIShown(bool shown)
	{
		m_IsUIHidden = !shown;

		// the HUD's own object, unless it is part of the player's
		if (C_HudUiManager.m_Instance != null)
		{
			GameObject player = Settings.PlayerGameObject;
			Transform hud = C_HudUiManager.m_Instance.transform;
			if (player == null || !IsPartOf(hud, player.transform))
			{
				hud.gameObject.SetActive(shown);
			}
		}
		if (C_BotIndicators.m_Instance != null && !shown)
		{
			C_BotIndicators.m_Instance.HideSprites();
		}
		if (m_pUIObjects != null)
		{
			foreach (GameObject ui in m_pUIObjects)
			{
				if (ui != null)
				{
					ui.SetActive(shown);
				}
			}
		}
	}
}

/// <summary>
/// The switches God.Settings holds.
/// </summary>
public class C_GodSettings
{
	public bool NoDamage;				// nothing takes damage
	public bool NoPlayerDamage;			// the player takes no damage
	public bool Invisible;				// the bots don't see the player
	public bool IgnoreAudio;			// the bots don't hear sounds
	public bool DrawGunshots;			// draw each hit-scan shot in the editor
	public bool drawHouseZones;			// draw the village objects' zones as gizmos

	private GameObject m_pPlayerGameObject;
	private C_Notification m_pNotification;

	/// <summary>
	/// The player's object ("P_PlayerSystem"), found again when it has gone.
	/// </summary>
	public GameObject PlayerGameObject
	{
		get
		{
			if (m_pPlayerGameObject == null)
			{
				m_pPlayerGameObject = GameObject.Find("P_PlayerSystem");
			}
			return m_pPlayerGameObject;
		}
		set { m_pPlayerGameObject = value; }
	}

	/// <summary>
	/// Where cheat and buff messages show: the HUD's notification unless another is set.
	/// </summary>
	public C_Notification Notification
	{
		get
		{
			if (m_pNotification == null)
			{
				return C_Notification.m_Instance;
			}
			return m_pNotification;
		}
		set { m_pNotification = value; }
	}
}
