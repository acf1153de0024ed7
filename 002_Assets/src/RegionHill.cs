/*
 * Scatters rocks over a hill cell. It visits a jittered 11 by 11 grid 7 units apart around the
 * centre and keeps points that belong to this cell, lie at least 3 units from the centre and sit
 * above a height threshold. Each kept point gets a randomly chosen, rotated and scaled prop.
 */
using UnityEngine;

public class C_RegionHill : C_RegionBase
{
	public C_RegionHill()
	{
	}
	public override void Init (int ID)
	{
		base.Init (ID);
		BuildRocks();
	}
	
	public void BuildRocks()
	{
		int whichprefab = 0;
		Vector3 spawnPos;
		int regionfound;
		int bounds = 5;
		int treespacing = 7;
		int treerange = treespacing;
		Vector3 rot;
		Vector3 scale;
		
			
		for(int i=-bounds;i<=bounds;i++)
		{
			for(int j=-bounds;j<=bounds;j++)
			{
				spawnPos = m_Data.m_Centre;
				spawnPos.x+=(i*treespacing);
				spawnPos.z+=(j*treespacing);
				
				// The jitter of -7 to 6 is as wide as the spacing, so neighbouring rocks can
				// overlap or swap places.
				spawnPos.x+=UnityEngine.Random.Range(-treerange,treerange);
				spawnPos.z+=UnityEngine.Random.Range(-treerange,treerange);
				
				regionfound = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnPos.x,(int)spawnPos.z);
				
				if(Vector3.Distance(m_Data.m_Centre,spawnPos)<3)
				{
					regionfound = -99;
				}
				
				if(regionfound == m_Data.m_RegionID)
				{
					//get height of terrain and dont place on low terrain
					float h = C_WorldMaps.m_Instance.m_Data.m_HeightArray.Read((int)spawnPos.x,(int)spawnPos.z);
					// Points at or below 0.16 on the height map stay bare.
					if(h>0.16f)
					{
						whichprefab = UnityEngine.Random.Range(0,m_pPropPrefabs.Length);
						rot = new Vector3(UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(0,360));
						// Each axis is scaled independently between 1.5 and 3, so rocks are
						// stretched unevenly.
						scale = new Vector3(1.5f+ UnityEngine.Random.Range(0,1.5f),1.5f+ UnityEngine.Random.Range(0,1.5f),1.5f+ UnityEngine.Random.Range(0,1.5f));
						DropProp(whichprefab,spawnPos,rot,scale);
					}
				}

			}
			
		}
	}
}
