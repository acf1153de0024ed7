using System;
using UnityEngine;

/// <summary>
/// The rounds loaded in a gun. Reloading fills the clip, from the player's ammo items
/// (C_AmmoInClip items named AmmoItemName) or, for bots, from nowhere.
/// </summary>
public class C_AmmoOnGun : MonoBehaviour
{
	public string AmmoItemName;
	public int MaximumClipSize = 1;
	public float ReloadTimeInSeconds = 2.0f;

	[SerializeField]
	private int m_CurrentAmmo;

	public event EventHandler AmmoChanged;

	public int _currentAmmo
	{
		get { return m_CurrentAmmo; }
		set
		{
			if (m_CurrentAmmo == value)
			{
				return;
			}
			m_CurrentAmmo = value;
			if (AmmoChanged != null)
			{
				AmmoChanged(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Loads up to 'rounds' more rounds, never past the clip size. With 'fromInventory' the rounds
	/// are taken out of the player's ammo items (emptied items leave the inventory).
	/// </summary>
	public void Reload(int rounds, bool fromInventory)
	{
		rounds = Mathf.Min(rounds, MaximumClipSize - _currentAmmo);
		if (rounds <= 0)
		{
			return;
		}

		if (fromInventory)
		{
			rounds = TakeRoundsFromInventory(rounds);
		}

		_currentAmmo = _currentAmmo + rounds;
	}

	int TakeRoundsFromInventory(int wanted)
	{
		if (C_PlayerEquipmentController.m_Instance == null)
		{
			return 0;
		}

		C_Inventory inventory = C_PlayerEquipmentController.m_Instance.GetComponent<C_Inventory>();
		if (inventory == null)
		{
			return 0;
		}

		int taken = 0;
		for (int i = inventory.Items.Count - 1; i >= 0 && taken < wanted; i--)
		{
			C_PickupItem item = inventory.Items[i];
			if (item.ItemName != AmmoItemName)
			{
				continue;
			}

			C_AmmoInClip clip = item.GetComponent<C_AmmoInClip>();
			if (clip == null)
			{
				// an ammo item without a count is a single round
				taken++;
				inventory.RemoveItem(item, true);
				continue;
			}

			int take = Mathf.Min(clip.m_CurrentAmmo, wanted - taken);
			clip.m_CurrentAmmo -= take;
			taken += take;
			if (clip.m_CurrentAmmo <= 0)
			{
				inventory.RemoveItem(item, true);
			}
		}
		return taken;
	}
}
