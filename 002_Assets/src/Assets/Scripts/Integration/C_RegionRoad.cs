/*
 * Lays roads for a road region. On initialisation it links the region's centre to every
 * neighbouring cell that is a road, a village of any of the three kinds, a keep, a look-out tower
 * or a sentry tower. Each link is a splat path from the centre to the midpoint of the shared
 * Voronoi edge, and most links also get one randomly chosen prop beside the path.
 */
using UnityEngine;
using System;

public class C_RegionRoad:C_RegionBase
{
	public C_RegionRoad():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		// check for neighbour roads/villages and draw path
		
		ConnectToNeighbourRoads();
	}
	// Link roads to neighbour roads if exist
	public void ConnectToNeighbourRoads()
	{
		int NumNeighbours = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
		int mNeigbhourReference=-1;
		int NeightbourId=0;
		Vector3 p1,p2,mMidPoint;
		
		int roadtype =(int)C_RegionManager.m_Instance.FindType("Road");
		int villagetype =(int)C_RegionManager.m_Instance.FindType("Village");
		int ruinedvillagetype =(int)C_RegionManager.m_Instance.FindType("VillageRuined");
		int industrialvillage =(int)C_RegionManager.m_Instance.FindType("VillageIndustrial");
		
		int keeptype =(int)C_RegionManager.m_Instance.FindType("Keep");
		int lookouttype =(int)C_RegionManager.m_Instance.FindType("LookOutTower");
		int sentrytype =(int)C_RegionManager.m_Instance.FindType("SentryTower");
		// All props dropped here share this one unit scale.
		Vector3 scail = new Vector3(1,1,1);
		for (int i = 0; i < NumNeighbours; i++)
        {
                            // For each neighbour
		                NeightbourId = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
			            if( ( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)roadtype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)villagetype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)ruinedvillagetype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)keeptype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)lookouttype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)sentrytype)
			               ||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)industrialvillage)
			              )
			            {
				
						   // The shared edge's corners become ground points, with corner X and Y
						   // used as world x and z.
						   mNeigbhourReference=C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID,NeightbourId);//find autopath between neighbours
		                   C_Edge mEdges=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference];
						   p1 = m_Data.m_Centre;
					
					       int comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p1;
					       p1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X,0f, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                  
                          comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p2;
				
					       p2 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X, 0f,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                   
                           mMidPoint=(p2+p1 );
					       mMidPoint/=2;
					
						   // The splat path is painted for every matching neighbour, whether or
						   // not a prop follows.
						   C_WorldMaps.m_Instance.MakeSplatPath(m_Data.m_Centre,mMidPoint,5,3);
					
					       // Values 21 to 99 pass, so about 79 percent of links get a prop.
					       if(UnityEngine.Random.Range(0,100)>20)
						   {
    					            // Any prefab index from 0 to m_pPropPrefabs.Length minus one
    					            // can be picked.
    					            int type = UnityEngine.Random.Range(0,m_pPropPrefabs.Length);
                  
					
							            Vector3 dir;
                  				
							            dir.x = mMidPoint.x-m_Data.m_Centre.x ;
							            dir.z = mMidPoint.z-m_Data.m_Centre.z ;
							            // Heading from the centre to the midpoint, measured from
							            // +z toward +x; adding 90 degrees gives the sideways
							            // direction. Example: a midpoint due +z gives 0 degrees
							            // and a sideways angle of 90 degrees. The prop then sits
							            // halfway along, 6.5 units toward +x, and is turned to 0
							            // degrees so it follows the road.
							            float angle = Mathf.Atan2(dir.x,dir.z);
							            float degAngle= angle * Mathf.Rad2Deg; 
							            angle+=90f * Mathf.Deg2Rad;
					   
							            Vector3 pos = m_Data.m_Centre;
							            pos = (m_Data.m_Centre+mMidPoint)/2;
							            pos.x+=(6.5f* Mathf.Sin(angle));
							            pos.z+=(6.5f* Mathf.Cos(angle));
					                    Vector3 ccr = new Vector3(0,  degAngle , 0);//y axis rotation
						   
						            DropProp(type,pos,ccr,scail);
						   }
						  
			}
        }
	}
}
