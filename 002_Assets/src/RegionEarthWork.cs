/*
 * Lays out earthwork walls for one region cell. On Init it looks at the cell's Voronoi neighbours
 * whose type is EarthWork or LookOutTower and takes the midpoint of the edge each one shares with
 * this cell. It then runs a wall section from this cell's centre toward each midpoint and scatters
 * three props beside each wall. FindNeighbours reads m_Data.m_RegionID and m_Data.m_Centre, so it
 * runs after base.Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_RegionEarthWork : C_RegionBase
{
	public C_RegionEarthWork()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
		FindNeighbours();
	}
	
	public void FindNeighbours()
	{
		List<Vector3> privatecrap = new List<Vector3>();
		int totalneighbours = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
		int neighbourid = -1;
		int cellid_neighbour;
		Vector3 middle;
		Vector3 p0,p1;
		// These are type indices; a neighbour matches when its cell m_Type equals either one.
		int typefound = C_RegionManager.m_Instance.FindType("EarthWork");
		int typefound2 = C_RegionManager.m_Instance.FindType("LookOutTower");
		
		//find cell's boundaries to neighbours 
		
		for(int i=0;i<totalneighbours;i++)
		{
			cellid_neighbour = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
			if(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_Type==typefound || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellid_neighbour].m_Type==typefound2)
			{
				//we found one
				int edgeindex = C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID,cellid_neighbour);
				C_Edge e = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edgeindex];
				int p = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edgeindex].p1;
				// Edge corners are 2D points, and their X and Y become world x and z at height 0.
				p0 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p].X,0,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p].Y);
				p = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edgeindex].p2;
				p1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p].X,0,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p].Y);
				
				// The midpoint is the average of the two corners, so corners (10,20) and (30,40)
				// give (20,0,30).
				middle = p1+p0;
				middle/=2;
				privatecrap.Add(middle);
			}
		}
		
		//now we have a list of middle points... lets draw wall sections from centre of current cell to those points
		for(int k=0;k<privatecrap.Count;k++)
		{
			p0 = m_Data.m_Centre;
			p1 = privatecrap[k];
			
			// Both heights are flattened so that dir below is purely horizontal.
			p0.y = p1.y = 0;
			
			// dir runs from the edge midpoint back toward the cell centre, and its length is the
			// full distance between them.
			Vector3 dir = new Vector3(0,0,0);
			dir.x = p0.x-p1.x;
			dir.z = p0.z-p1.z;
			
			// This is true for 31 to 99, about 69% of walls. For those walls, p1 is moved 5 units
			// further along the line away from the centre, so the wall reaches past the shared
			// edge.
			if(UnityEngine.Random.Range(0,100)>30)
			{
				p1.x -= dir.normalized.x*5;
				p1.z -= dir.normalized.z*5;
			}
			C_WorldPropTools.m_Instance.DropWallSection(p0,p1,0,base.gameObject,7,false);
			
			int type;
			Vector3 pos;
			float offset;
			
			for(int i=0;i<3;i++)
			{
				type = UnityEngine.Random.Range(0,m_pPropPrefabs.Length);
				
				offset = UnityEngine.Random.Range(-0.7f,0.7f);
				
				// Atan2(x,z) gives the wall's yaw measured from +z, and that yaw is used as the
				// props' heading. Adding 90 degrees gives the direction across the wall.
				float angle = Mathf.Atan2(dir.x,dir.z);
				float heading = angle * Mathf.Rad2Deg;
				angle+=90*Mathf.Deg2Rad;//turn it 90 degrees sideways from wall position
				
				pos = m_Data.m_Centre;
				// The offset of -0.7 to 0.7 scales the full-length dir, so a prop can sit up to
				// 70% of the centre-to-midpoint distance along the wall line, on either side of
				// the centre.
				pos += dir*offset;
				// A prop is then pushed 0.5 to 10 units sideways, to the left or the right of the
				// wall with equal odds.
				if(UnityEngine.Random.Range(0,100)>50)
				{
					offset = (UnityEngine.Random.Range(0.5f,10));
				}
				else
				{
					offset = -(UnityEngine.Random.Range(0.5f,10));
				}
				pos.x+=offset*Mathf.Sin(angle);
				pos.z+=offset*Mathf.Cos(angle);
				
				Vector3 rot = new Vector3(0,heading,0);
				float scalar = UnityEngine.Random.Range(0.3f,1f);
				Vector3 scale = new Vector3(scalar,scalar,scalar);
				
				DropProp(type,pos,rot,scale);
			}
		}
	}

}
