using UnityEngine;


public class C_WorldMapsData
{
	// Read and Write all world data through the following methods
	public C_Array m_HeightArray;
	public C_Array m_SplatArray;
	public C_Array m_RegionArray;
	public C_Array m_VoronoiArray;
	
	/// <summary>
	/// The constructor leaves all four arrays null.
	/// </summary>
	public C_WorldMapsData ()
	{
	}
}
