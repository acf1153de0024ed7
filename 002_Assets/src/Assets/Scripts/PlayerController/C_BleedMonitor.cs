using UnityEngine;

/// <summary>
/// Bleeding: a hard enough hit ("GotHit" from C_CharacterHealth) starts it; while it lasts,
/// health drains away a point at a time, until bandages stop it (or the player dies).
/// </summary>
public class C_BleedMonitor : MonoBehaviour
{
	public bool m_IsBleeding;

	public float m_MinimumDamageToBleed = 10.0f;	// hits of at least this much damage open a wound
	public float m_SecondsPerBleed = 2.0f;			// health is lost this often...
	public float m_BleedDamage = 1.0f;				// ...by this much

	public GameObject m_pBleedingIndicator;
	public C_CharacterHealth m_pCharacterHealth;

	private float m_BleedTimer;

	void Start()
	{
		if (m_pCharacterHealth == null)
		{
			m_pCharacterHealth = GetComponent<C_CharacterHealth>();
		}

		if (m_pBleedingIndicator == null)
		{
			m_pBleedingIndicator = GameObject.Find("Indicator-bleeding");
		}
	}

	void Update()
	{
		ShowIndicator();

		if (!m_IsBleeding)
		{
			return;
		}

		if (m_pCharacterHealth == null || m_pCharacterHealth.IsDead())
		{
			StopBleeding();
			return;
		}

		m_BleedTimer += Time.deltaTime;
		if (m_BleedTimer >= m_SecondsPerBleed)
		{
			m_BleedTimer -= m_SecondsPerBleed;
			m_pCharacterHealth.LoseHealth(m_BleedDamage);
		}
	}

	void GotHit(C_IncomingDamageInformation damageInfo)
	{
		if (damageInfo.DamageAmount >= m_MinimumDamageToBleed)
		{
			StartBleeding();
		}
	}

	public void StartBleeding()
	{
		if (!m_IsBleeding)
		{
			m_BleedTimer = 0.0f;
		}
		m_IsBleeding = true;
	}

	public void StopBleeding()
	{
		m_IsBleeding = false;
		m_BleedTimer = 0.0f;
		ShowIndicator();
	}

	void ShowIndicator()
	{
		if (m_pBleedingIndicator != null && m_pBleedingIndicator.renderer != null)
		{
			m_pBleedingIndicator.renderer.enabled = m_IsBleeding;
		}
	}
}
