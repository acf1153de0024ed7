/*
 * Per-island template settings for generation and theme, with cell size and wobble defaults.
 */
using System;

[Serializable]
public class C_IslandTemplateData
{
	public int m_BiomeType;

	public int m_VillageType;

	public int m_ChurchType;

	public int m_WorldTheme;

	public int[] m_Rarity;

	public int m_BasicCellSize = 36;

	public int m_RegionWobble = 20;
}
