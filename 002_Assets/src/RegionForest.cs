/*
 * Populates a forest region cell. Init runs BuildForest2, which walks a jittered square grid
 * around the cell centre and keeps only points that the region map assigns to this cell. Kept
 * points alternate between tree clusters with undergrowth and possible patrol points. At most one
 * special prop may replace a tree beside the centre. BuildForest is a similar pass with wider
 * spacing that places only trees, and Init does not call it.
 */
using UnityEngine;

public class C_RegionForest : C_RegionBase
{
	public C_RegionForest()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
		BuildForest2();
	}
	
	public void BuildForest2()
	{
		
		int whichprefab = 0;
		Vector3 spawnPos;
		int regionfound;
		int bounds = 4;
		int treespacing = 10;
		int treerange;
		Vector3 scale;
		Vector3 rot;
		int boundarysize = (int)C_WorldGraph.m_Instance.m_CellSpacing;
		
		// The grid half-width comes from the cell spacing. For example, a spacing of 45 gives
		// 45/10 = 4, which makes a 9 by 9 grid of 81 points 10 units apart, each jittered by -5 to
		// 4 on x and z.
		bounds = boundarysize/treespacing;
		treerange = treespacing/2;
		bool dropping = false;
			
		bool col = false;
		for(int i=-bounds;i<=bounds;i++)
		{
			for(int j=-bounds;j<=bounds;j++)
			{
				spawnPos = m_Data.m_Centre;
				spawnPos.x+=(i*treespacing);
				spawnPos.z+=(j*treespacing);
				
				spawnPos.x+=UnityEngine.Random.Range(-treerange,treerange);
				spawnPos.z+=UnityEngine.Random.Range(-treerange,treerange);
				// The point's coordinates are truncated to integers to look up which region owns
				// that map cell.
				regionfound = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnPos.x,(int)spawnPos.z);
				
				// -99 never matches a region ID, so points within 4 units of the centre are
				// rejected and the centre stays clear.
				if(Vector3.Distance(m_Data.m_Centre,spawnPos)<4)
				{
					regionfound = -99;
				}
				
				// col flips on every grid point, including rejected ones. Because the grid width
				// 2*bounds+1 is odd, the flips form a checkerboard of tree spots and campsite
				// spots.
				col = !col;
				if(regionfound==m_Data.m_RegionID)
				{
					//if we are in the correct cell, drop tree onto terrain
					if((i==-1 || i == 1) && (j==-1|| j==1))
					{
						if(UnityEngine.Random.Range(0,100)>90 && !dropping)
						{
							// Prefab 5 or 6 is chosen here, and continue skips the normal tree for
							// this spot.
							whichprefab = UnityEngine.Random.Range(5,7);
							dropping = true;
							scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
							rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
							DropProp(whichprefab,spawnPos,rot,scale,-1);
							continue;
						}
					}
					
					if(col)
					{
						whichprefab = UnityEngine.Random.Range(0,3);
						scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
						rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
						DropProp(whichprefab,spawnPos,rot,scale,0);
						// Prefab 0 also gets prefab 4 placed 17 units above it and tipped -90
						// degrees about x. That prop is instantiated directly, so AddPropRecord
						// logs it the way DropProp does, and it is parented to this region. The y
						// offset is undone afterwards so the undergrowth uses the ground point.
						if(whichprefab==0)
						{
							spawnPos.y+=17;
							rot = new Vector3(-90,0,0);
							GameObject temp = Instantiate(m_pPropPrefabs[4],spawnPos,Quaternion.Euler(rot)) as GameObject;
							AddPropRecord(4,spawnPos,rot,Vector3.one);
							temp.transform.parent = this.transform;
							spawnPos.y-=17;
						}
						whichprefab = 8;
						// 8 to 11 small props of prefab 8 or 9 surround each tree. Each is offset
						// 2 to 9 units on x and 2 to 5 units on z, with a random sign on each
						// axis.
						int numberofsmalls = UnityEngine.Random.Range(8,12);
						float variation = 1f;
						for(int k=0;k<numberofsmalls;k++)
						{
							whichprefab = UnityEngine.Random.Range(8,10);
							
							Vector3 sPos = spawnPos;
							float half = UnityEngine.Random.Range(2f,(float)(treespacing-1));
							if(UnityEngine.Random.Range(0,100)>50)
							{
								half*=-1;
							}
							sPos.x+=half;
							half = UnityEngine.Random.Range(2f,(float)treerange);
							if(UnityEngine.Random.Range(0,100)>50)
							{
								half*=-1;
							}
							sPos.z+=half;
							
							variation = UnityEngine.Random.Range(1f,2f);
							scale = new Vector3(variation,UnityEngine.Random.Range(1.1f,1.75f),variation);
							rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
							DropProp(whichprefab,sPos,rot,scale,1);
						}
						
					}
					else
					{
						//pick a space to camp
						if(UnityEngine.Random.Range(0,100)>50)
						{
							DropPointToground(spawnPos);
							AddPatrolPoint(spawnPos);
						}
					}
				}
			
			}
		}
	}
	
	public void BuildForest()
	{
		int whichprefab = 0;
		Vector3 spawnPos;
		int regionfound;
		int bounds = 4;
		int treespacing = 14;
		int treerange;
		Vector3 scale;
		Vector3 rot;
		int boundarysize = (int)C_WorldGraph.m_Instance.m_CellSpacing;
		
		// With 14-unit spacing the grid is coarser. For example, a spacing of 45 gives 45/14 = 3,
		// a 7 by 7 grid.
		bounds = boundarysize/treespacing;
		treerange = treespacing/2;
		bool dropping = false;
			
		for(int i=-bounds;i<=bounds;i++)
		{
			for(int j=-bounds;j<=bounds;j++)
			{
				spawnPos = m_Data.m_Centre;
				spawnPos.x+=(i*treespacing);
				spawnPos.z+=(j*treespacing);
				
				spawnPos.x+=UnityEngine.Random.Range(-treerange,treerange);
				spawnPos.z+=UnityEngine.Random.Range(-treerange,treerange);
				regionfound = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnPos.x,(int)spawnPos.z);
				
				if(Vector3.Distance(m_Data.m_Centre,spawnPos)<4)
				{
					regionfound = -99;
				}
				
				if(regionfound==m_Data.m_RegionID)
				{
					//if we are in the correct cell, drop tree onto terrain
					if((i==-1 || i == 1) && (j==-1|| j==1))
					{
						if(UnityEngine.Random.Range(0,100)>90 && !dropping)
						{
							whichprefab = UnityEngine.Random.Range(5,7);
							dropping = true;
							scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
							rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
							DropProp(whichprefab,spawnPos,rot,scale,-1);
							continue;
						}
					}
					
					whichprefab = UnityEngine.Random.Range(0,3);
					scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
					rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
					DropProp(whichprefab,spawnPos,rot,scale,0);
					if(whichprefab==0)
					{
						spawnPos.y+=17;
						rot = new Vector3(-90,0,0);
						GameObject temp = Instantiate(m_pPropPrefabs[4],spawnPos,Quaternion.Euler(rot)) as GameObject;
						AddPropRecord(4,spawnPos,rot,Vector3.one);
						temp.transform.parent = this.transform;
						spawnPos.y-=17;
					}
				}
			
			}
		}
	}
	
}
