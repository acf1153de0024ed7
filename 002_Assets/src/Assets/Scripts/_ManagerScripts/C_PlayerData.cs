using System;
using UnityEngine;

/// <summary>
/// The player's saved state, written to Dynamic_Content/PlayerData.xml by C_SaveManager.PlayerSaveData
/// and read back by PlayerLoadData (also to peek at a world's island, arrival point and save version).
/// </summary>
[Serializable]
public class C_PlayerData
{
	public const int NUM_EQUIP_SLOTS = 7;			// the equipment slot keys 装备槽1 .. 装备槽7
	public const int NUM_MAP_MARKERS = 15;			// three map markers for each of the five islands

	public int m_SaveVersion;
	public float m_Health = 100.0f;
	public float m_Vitality = 100.0f;
	public string m_CurrentIsland = "Centre";
	public string m_TimeSaved = string.Empty;
	public string m_ArrivalPoint = "Middle";
	public bool m_Bleeding;
	public bool m_Trapped;
	public float m_TimeOfDay = 12.0f;
	public string[] m_EquipSlots = new string[NUM_EQUIP_SLOTS];
	public Vector3[] m_MapMarkers = new Vector3[NUM_MAP_MARKERS];
	public int m_WhichClass;

	public C_PlayerData()
	{
		for (int i = 0; i < m_EquipSlots.Length; i++)
		{
			m_EquipSlots[i] = "NoWeapon";
		}
	}
}
