using System;
using UnityEngine;

/// <summary>
/// The player's vitality (food). It wears down a point at a time; food and drink add to it.
/// At zero the player is starving (C_StarvingMonitor shows it) and loses health as time passes.
/// </summary>
public class C_CharacterVitality : MonoBehaviour
{
	public float m_MaximumVitality = 100.0f;

	// Saved and restored by the save manager
	public float _currentVitality = 100.0f;

	public float m_SecondsPerVitalityPoint = 12.0f;	// how long one point of vitality lasts
	public float m_SecondsPerStarveDamage = 5.0f;	// while starving, health is lost this often...
	public float m_StarveDamage = 1.0f;				// ...by this much

	public C_CharacterHealth m_pCharacterHealth;

	public event EventHandler VitalityChanged;

	private float m_WearTimer;
	private float m_StarveTimer;

	// Whole points, as shown on the HUD
	public int CurrentVitality
	{
		get { return (int)Math.Ceiling(_currentVitality); }
	}

	void Start()
	{
		if (m_pCharacterHealth == null)
		{
			m_pCharacterHealth = GetComponent<C_CharacterHealth>();
		}

		JogDisplay();
	}

	void Update()
	{
		if (_currentVitality > 0.0f)
		{
			m_StarveTimer = 0.0f;
			m_WearTimer += Time.deltaTime;
			if (m_WearTimer >= m_SecondsPerVitalityPoint)
			{
				m_WearTimer -= m_SecondsPerVitalityPoint;
				_currentVitality = Mathf.Max(_currentVitality - 1.0f, 0.0f);
				JogDisplay();
			}
			return;
		}

		// Starving: the toll is taken from health
		m_StarveTimer += Time.deltaTime;
		if (m_StarveTimer >= m_SecondsPerStarveDamage)
		{
			m_StarveTimer -= m_SecondsPerStarveDamage;
			if (m_pCharacterHealth != null)
			{
				m_pCharacterHealth.LoseHealth(m_StarveDamage);
			}
		}
	}

	// Tell the listeners (HUD) the current vitality again
	public void JogDisplay()
	{
		if (VitalityChanged != null)
		{
			VitalityChanged(this, EventArgs.Empty);
		}
	}

	public void AddVitality(float amount)
	{
		_currentVitality = Mathf.Clamp(_currentVitality + amount, 0.0f, m_MaximumVitality);
		JogDisplay();
	}
}
