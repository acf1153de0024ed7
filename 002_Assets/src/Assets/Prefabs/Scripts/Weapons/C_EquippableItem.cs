using UnityEngine;

/// <summary>
/// Marks an item that can be held: by the player (through C_PlayerEquipmentController, which
/// activates the held one and keeps m_IsEquipped) or by a bot (which shows m_EquippedModelPrefab in its hand).
/// </summary>
public class C_EquippableItem : MonoBehaviour
{
	public bool m_CanZoom;						// the player may aim down the sights with it
	public bool m_CurrentlyEquippable = true;	// cleared by items that have run out of ammo
	public bool m_IsEquipped;					// set by the equipment controller

	// The model shown when a bot holds the item, placed on its hand
	public GameObject m_EquippedModelPrefab;
	public Vector3 m_EquippedModelOffset;
	public Vector3 m_EquippedModelRotation;
}
