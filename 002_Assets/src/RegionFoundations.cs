/*
 * Lays out a ruined foundation grid in a cell. It places a scaled-down prefab 0 three units off
 * the centre, then visits a 4 by 4 grid and randomly adds wall runs in the +x and +z directions
 * from each grid point.
 */
using UnityEngine;

public class C_RegionFoundations : C_RegionBase 
{
	public C_RegionFoundations()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
		BuildFoundations();
	}
	
	public void BuildFoundations()
	{
		int width = 2;//how many stacks either side
		float gridSpacing = 12;//space between each stack
		
		Vector3 pos = Vector3.zero;
		Vector3 pos2 = Vector3.zero;
		
		Vector3 centre = m_Data.m_Centre;
		
		Vector3 start = m_Data.m_Centre;
		start.z+=3;
		start.x+=3;
		Vector3 rot = new Vector3(0,0,0);
		DropProp(0,start,rot,new Vector3(0.6f,0.6f,0.6f));
		
		
		int whichprefab=10;
		
		// i and j run from -2 to 1, so the grid covers -24 to +12 around the centre, which is not
		// symmetric.
		for(float i =-width;i<width;i++)
		{
			for(float j = -width;j<width;j++)
			{
				pos = centre;
				pos.z+=(i* gridSpacing); 
				pos.x+=(j* gridSpacing); 
				
				// This is true for 71 to 99, about 29% of the time. The run is 14 units long,
				// spacing plus 2, so it overlaps the next grid point.
				if(UnityEngine.Random.Range(0,100)>70)
				{
					
					pos2 = pos;
					pos2.x+=(gridSpacing+2);
					// About 84% of runs use model 10 and the remaining 16% use model 11.
					if(UnityEngine.Random.Range(0,100)>15)
					{
						whichprefab = 10;
					}
					else
					{
						whichprefab = 11;
					}
					C_WorldPropTools.m_Instance.DropWallSection(pos,pos2,0,this.gameObject,whichprefab,true);
				}
				if(UnityEngine.Random.Range(0,100)>70)
				{
					pos2 = pos;
					pos2.z+=(gridSpacing+2);
					if(UnityEngine.Random.Range(0,100)>15)
					{
						whichprefab = 10;
					}
					else
					{
						whichprefab = 11;
					}
					C_WorldPropTools.m_Instance.DropWallSection(pos,pos2,0,this.gameObject,whichprefab,true);
				}
				
			}
		}
	}
}
