using UnityEngine;

/// <summary>
/// The one-line notice on the HUD ("saving the game", "you can't do this while bleeding"...). ShowNotification sets its text
/// and shows it in full; m_FadeTimer then runs down from 1 and the label fades with it.
/// </summary>
public class C_Notification : MonoBehaviour
{
	public static C_Notification m_Instance { get; private set; }

	public SpriteText m_pLabel;
	public float m_FadeTimer;				// 1 shows the label fully, 0 hides it
	public float m_FadeDuration = 3.0f;	// seconds from fully shown to hidden

	void Awake()
	{
		m_Instance = this;
		if (m_pLabel == null)
		{
			m_pLabel = GetComponentInChildren<SpriteText>();
		}
	}

	void Start()
	{
		UpdateLabel();
	}

	public void ShowNotification(string message)
	{
		if (m_pLabel != null)
		{
			m_pLabel.Text = message;
		}
		m_FadeTimer = 1.0f;
		UpdateLabel();
	}

	void Update()
	{
		if (m_FadeTimer > 0.0f)
		{
			m_FadeTimer -= Time.deltaTime / Mathf.Max(m_FadeDuration, 0.01f);
			if (m_FadeTimer < 0.0f)
			{
				m_FadeTimer = 0.0f;
			}
		}
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (m_pLabel != null)
		{
			m_pLabel.SetColor(new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(m_FadeTimer)));
		}
	}
}
