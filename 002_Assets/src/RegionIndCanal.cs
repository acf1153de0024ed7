/*
 * Builds an industrial canal cell. On Init it paints splat paths from this cell's centre to each
 * neighbouring Canal, Pool or IndCanal cell, places one bridge prop at the centre and then builds
 * walls around the cell with model type 6. DropRoadObject places a prop on the terrain surface by
 * casting a ray down onto the terrain collider.
 */
using UnityEngine;

public class C_RegionIndCanal : C_RegionBase
{
	public C_RegionIndCanal()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
		ConnectToNeighbourRoads();
		C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID,this.gameObject,6,false);

	}
	
	private void DropRoadObject(Vector3 spawnpos,float angle,int whichprefab)
		{
			GameObject go;
			Ray r;
			r = new Ray();
			RaycastHit hit;
			hit = new RaycastHit();
			bool face = true;
			
			Vector3 start = spawnpos;
			// The ray starts at height 500 and reaches 500 units down, so it only finds terrain
			// between heights 0 and 500.
			start.y = 500f;
			
			r.origin=start;
			r.direction = new Vector3(0,-1,0);
			
			if((C_WorldTerrain.m_Instance).gameObject.collider.Raycast(r,out hit, 500f))
			{
				go = Instantiate(m_pPropPrefabs[whichprefab],hit.point,Quaternion.identity) as GameObject;
				
				if(face)
				{
					// face is always true here, so the prop always takes the given yaw.
					go.transform.eulerAngles = new Vector3(0,angle,0);
				}
				go.transform.parent = this.transform;
				// The ground under the placed prop is splatted as well.
				C_WorldMaps.m_Instance.MakeSplat(hit.point,4,2);
				
				
			}
			
			
			
		}

	public void ConnectToNeighbourRoads()
		{
			//look for neighbours
			
			int totalneighbours = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
			int neighbourid = -1;
			int cellid_neighbour;
			Vector3 start=Vector3.zero,end=Vector3.zero;
			float heading = 0;
			int typefound = C_RegionManager.m_Instance.FindType("Canal");
			int typefound2 = C_RegionManager.m_Instance.FindType("Pool");
			int typefound3 = C_RegionManager.m_Instance.FindType("IndCanal");
			
			for(int i=0;i<totalneighbours;i++)
			{
				cellid_neighbour = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
				if(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_Type==typefound || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_Type==typefound2 || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_Type==typefound3)
				{
					// start and end are overwritten on every match, so after the loop they
					// describe the last matching neighbour.
					start = m_Data.m_Centre;
					end = new Vector3(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_CentrePoint.X,0,C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_CentrePoint.Y);
					C_WorldMaps.m_Instance.MakeSplatPath(start,end,5,3);
				}
				
			}
			
			
			Vector3 scale = new Vector3(1,1,1);
			Vector3 rot;
			float theta;
			Vector3 dir;
			
				dir = start-end;
						
				// theta is only written to the log; the bridge's facing comes from ang.
				theta = Mathf.Atan2(dir.x,dir.y);
				
				Debug.Log("Angle of theta="+theta);
	
				// dir runs from the neighbour's centre to this cell's centre, and the bridge is
				// turned to look along it.
				Quaternion ang = Quaternion.LookRotation(dir, Vector3.up);
				
				// This is true for 1 to 99, so a bridge is placed 99% of the time.
				if(UnityEngine.Random.Range(0,100)>0)			
				{
					
					// Any prefab in the list can serve as the bridge.
					int whichbridge = UnityEngine.Random.Range(0,m_pPropPrefabs.Length);
					Vector3 brPos = m_Data.m_Centre;
					float thetaDegrees = theta*Mathf.Rad2Deg;
					Debug.Log("Angle theta="+theta+"桥="+thetaDegrees);
					rot = ang.eulerAngles;
					DropProp(whichbridge,brPos,rot,scale);
				}
			}
	}
