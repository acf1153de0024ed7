/*
 * Periodically rolls a chance to spawn one sea monster near a player standing in a shore region.
 * Start schedules MonsterCheck to repeat every m_AppearanceInterval seconds, with the same value
 * as the first delay. Each check reads the player's region from the world region map. If that
 * region is of the shore type, it scans the region's Voronoi neighbours for a sea cell and
 * instantiates the monster prefab at that cell's centre. No new monster is made while
 * m_pCurrentSeaMonster is still set.
 */
using UnityEngine;

public class C_DistantSeaBeast : MonoBehaviour 
{
	public GameObject 		m_pSeaMonster;
	public GameObject		m_pCurrentSeaMonster;
	public float			m_AppearanceInterval = 60.0f;
	public float			m_SpawnChance = 50.0f;
	
	// Use this for initialization
	void Start () 
	{
		m_pCurrentSeaMonster = null;
		
		InvokeRepeating("MonsterCheck", m_AppearanceInterval, m_AppearanceInterval );
	}
	
	void MonsterCheck()
	{
		if ( C_WorldMaps.m_Instance.m_Data == null )
		{
			return;
		}
		
		// Random.Range with ints returns 0 to 99. With m_SpawnChance 50, rolls 0 to 50 go on (51
		// of 100) and 51 to 99 end the check.
		if ( Random.Range( 0, 100 ) > m_SpawnChance )
		{
			return;
		}
		
		// Check if player is on shore
		
		float region = C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read(  (int)C_FPSPlayer.m_Instance.transform.position.x, 
			(int)C_FPSPlayer.m_Instance.transform.position.z ) ;
		
		// The region map stores the region index as a float. It is truncated to pick the region
		// script, whose type id is compared with the "Shore" and "Sea" ids.
		int regionType = C_RegionManager.m_Instance.m_pC_RegionScripts[(int)region].m_Data.m_RegionType;
		
		int shoreType = C_RegionManager.m_Instance.FindType( "Shore" );
		int seaType = C_RegionManager.m_Instance.FindType( "Sea" );
		
		if ( regionType == shoreType )
		{
			int maxTypes = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[ (int)region ].m_Neighbours.Count;
			for ( int i = 0; i < maxTypes; i++ )
			{
				// Neighbour entries are indices back into the same Voronoi cell list.
				int index = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[ (int)region ].m_Neighbours[i];
				
				if (	C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[ index ].m_Type == seaType )
				{
					// The loop keeps scanning after a spawn, so this check stops a second sea
					// neighbour from making another monster in the same pass.
					if ( m_pCurrentSeaMonster != null )
						return;
					
					// Shore region has a sea region as a neighbour, so spawn sea monster there
					Vector3 pos = new Vector3( 
							C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[ index ].m_TrueCentre.X, 
							0.0f, 
							C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[ index ].m_TrueCentre.Y );
					
					// The cell centre's X and Y become world X and Z, at height 0.
					m_pCurrentSeaMonster = Instantiate( m_pSeaMonster, pos, Quaternion.identity ) as GameObject;
					m_pCurrentSeaMonster.transform.parent = transform;
					
				}
			}
		}
		
		
		Debug.Log( "玩家在地区内" + region + "区域类型=" + regionType );
	}

}
