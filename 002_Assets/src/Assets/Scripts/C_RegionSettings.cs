using UnityEngine;

/// <summary>
/// The generation settings on each region prefab. C_RegionManager, C_WorldGraph and C_WorldMaps read them
/// from the prefab; C_RegionManager removes the component from the instances it makes.
/// </summary>
public class C_RegionSettings : MonoBehaviour
{
	public int m_Rarity;					// weight of this region type when a region is picked at random
	public bool m_CanLineRoads;				// may be picked as a minor region along a road
	public bool m_LevelGround;				// the ground under the cell is levelled
	public int m_HasCrop;					// 0 none, 1-3 which crop detail the cell grows
	public float m_RelativeSize = 1.0f;		// above 1 the cell clears the points around it to grow bigger
	public float m_HeightOffset;			// added to the heights of the cell's corners
	public Color m_DebugColor = Color.white;	// colour of the cell in the graph's gizmos
}
