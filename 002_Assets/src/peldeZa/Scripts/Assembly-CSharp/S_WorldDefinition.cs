/*
 * Serializable world settings; load stage 9 centres the sea on half of WorldSize.
 */
using System;

[Serializable]
public class S_WorldDefinition
{
	public int WorldSize;

	public int CellSize;

	public int RegionWobble;
}
