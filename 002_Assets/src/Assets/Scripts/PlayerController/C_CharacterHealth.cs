using System;
using UnityEngine;

/// <summary>
/// The health of a character (the player on P_PlayerSystem, or a bot).
/// Damage arrives as the "ReceiveDamage" message; each change raises HealthChanged,
/// each hit sends "GotHit" and the blow that brings health to zero sends "Detonate".
/// </summary>
public class C_CharacterHealth : MonoBehaviour
{
	public float m_MaximumHealth = 100.0f;

	// Saved and restored by the save manager
	public float _currentHealth = 100.0f;

	public event EventHandler HealthChanged;

	// Whole points, as shown on the HUD: any health left counts as at least one point
	public int CurrentHealth
	{
		get { return (int)Math.Ceiling(_currentHealth); }
	}

	public bool IsDead()
	{
		return _currentHealth <= 0.0f;
	}

	void Start()
	{
		JogDisplay();
	}

	// Tell the listeners (HUD, death monitor, camera effects) the current health again
	public void JogDisplay()
	{
		if (HealthChanged != null)
		{
			HealthChanged(this, EventArgs.Empty);
		}
	}

	public void Heal(float amount)
	{
		if (IsDead() || amount <= 0.0f)
		{
			return;
		}

		_currentHealth = Mathf.Min(_currentHealth + amount, m_MaximumHealth);
		JogDisplay();
	}

	public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
	{
		if (IsDead())
		{
			return;
		}

		if (God.Settings.NoDamage)
		{
			return;
		}

		if (God.Settings.NoPlayerDamage && IsPlayer())
		{
			return;
		}

		SendMessage("GotHit", damageInfo, SendMessageOptions.DontRequireReceiver);
		LoseHealth(damageInfo.DamageAmount);

		// the player's blow that ends a bot counts as a robot killed
		if (IsDead() && damageInfo.Dealer != null && damageInfo.Dealer.GetComponent<C_FPSPlayer>() != null && GetComponent<C_BotAICore>() != null)
		{
			C_GameStatsManager.m_Instance.m_GameStatsData.m_RobotsKilled++;
		}
	}

	// Health taken without a blow (bleeding, starving)
	public void LoseHealth(float amount)
	{
		if (IsDead() || amount <= 0.0f)
		{
			return;
		}

		_currentHealth = Mathf.Max(_currentHealth - amount, 0.0f);
		JogDisplay();

		if (IsDead())
		{
			SendMessage("Detonate", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	bool IsPlayer()
	{
		return object.ReferenceEquals(gameObject, God.Settings.PlayerGameObject) || GetComponent<C_FPSPlayer>() != null;
	}
}
