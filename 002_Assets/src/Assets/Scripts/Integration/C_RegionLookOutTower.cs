/*
 * Decorates a look-out tower region, when it is initialised, from the regions around it. For each
 * neighbouring Voronoi cell it finds the shared edge and that edge's midpoint. Toward road,
 * village or sentry neighbours it paints a splat path to the midpoint and places a prop on each
 * side of the path. Toward earthwork or look-out neighbours it places a randomly chosen guard prop
 * and a wall run out to the edge. The only state carried from one neighbour to the next is the
 * last guard position, which keeps guards apart.
 */
using UnityEngine;
using System;
using System.Linq;

public class C_RegionLookOutTower:C_RegionBase
{
	
	public C_RegionLookOutTower():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		// Runs after base.Init because it reads m_Data.m_RegionID and m_Data.m_Centre.
		FindNeighbours();
	
	}
	public void FindNeighbours() 
	{
		int NumNeighbours = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
		int mNeigbhourReference=-1;
		int NeightbourId=0;
		Vector3 mExitPoint;
		
		
		// Position of the last guard dropped. It starts at the origin, so the first guard is
		// placed unless its point lies within 10 units of the origin.
		Vector3 mExitSmall=Vector3.zero;
		
		// FindType turns a region type name into the number stored in each cell's m_Type, and
		// neighbours are matched against these numbers.
		int earthworktype =C_RegionManager.m_Instance.FindType("EarthWork");
		int lookouttype =C_RegionManager.m_Instance.FindType("LookOutTower");
	
		int roadtype =C_RegionManager.m_Instance.FindType("Road");
		int villagetype =C_RegionManager.m_Instance.FindType("Village");
		int sentrytype =C_RegionManager.m_Instance.FindType("SentryTower");
			
        for (int i = 0; i < NumNeighbours; i++)
        {
                            // For each neighbour
		                NeightbourId = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
			            if( ( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)roadtype)||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)villagetype)|| (C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)sentrytype)){
				
						   // The shared edge's two corner indices give its corners, with corner X
						   // and Y mapped to world x and z and y at zero.
						   mNeigbhourReference=C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID,NeightbourId);//find autopath between neighbours
		                   C_Edge mEdges=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference];
					   
					       int comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p1;
					       Vector3 v1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X,0f, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                  
                          comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p2;
				
					       Vector3 v2 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X, 0f,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                   
                           //stake out midpoint 
                           mExitPoint=(v2+v1 );
					       // Midpoint of the shared edge, where the path leaves this region.
					       mExitPoint/=2;
					
						   C_WorldMaps.m_Instance.MakeSplatPath(m_Data.m_Centre,mExitPoint,5,3);//make this a splat position to stop trees spawning on exit
					   
					       Vector2 mTravelVecAngle;
					       // find exit angle
					       mTravelVecAngle=new Vector2();
					
					       mTravelVecAngle.x=mExitPoint.x-m_Data.m_Centre.x ;
					       mTravelVecAngle.y=mExitPoint.z-m_Data.m_Centre.z ;
					       // Atan2(x, z) gives the heading from the centre to the exit, measured
					       // from +z toward +x, and adding 90 degrees gives the sideways
					       // direction. Example: an exit 10 units along +x gives 90 degrees and a
					       // sideways angle of 180 degrees, with sin 0 and cos -1. The prop then
					       // moves 7.5 units along -z and is turned to 0 degrees.
					       float angle = Mathf.Atan2(mTravelVecAngle.x,mTravelVecAngle.y);
					        float degAngle= angle * Mathf.Rad2Deg; 
							angle+=90f * Mathf.Deg2Rad;
					       // Both props sit halfway between the centre and the exit, pushed 7.5
					       // units to one side of the path here and to the other side below.
					       Vector3 spawnloc=(m_Data.m_Centre+mExitPoint)/2.0f;
					
					        spawnloc.x+=(7.5f* Mathf.Sin(angle));// offset 
					        spawnloc.z+=(7.5f* Mathf.Cos(angle));
					   
					        Vector3 ccr = new Vector3(0,  degAngle-90, 0);//y axis rotation
							Vector3 scl= new Vector3(  1, 1, 1);
							DropProp(4,spawnloc,ccr,scl);    
							
						    // Towers on the other side of the road
							spawnloc=(m_Data.m_Centre+mExitPoint)/2.0f;
					
					        spawnloc.x-=(7.5f* Mathf.Sin(angle));// offset 
					        spawnloc.z-=(7.5f* Mathf.Cos(angle));
					   
				
							ccr = new Vector3(0,  degAngle-90, 0);//y axis rotation
							
							DropProp(5,spawnloc,ccr,scl);  
						
						
						
			}
			
			
			
			// Checked on its own, separately from the branch above, for the same neighbour.
			if( ( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)earthworktype)||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)lookouttype)){
				
						   mNeigbhourReference=C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID,NeightbourId);//find autopath between neighbours
		                   C_Edge mEdges=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference];
					   
					       int comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p1;
					       Vector3 v1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X,0f, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                  
                          comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p2;
				
					       Vector3 v2 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X, 0f,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                   
						   
                           //stake out midpoint 
                           mExitPoint=(v2+v1);
					       mExitPoint/=2;
						   
						   Vector3 m_v1 = m_Data.m_Centre;
						   m_v1.y= mExitPoint.y =0f;
						   // m_Dir points from the exit back to the centre, so subtracting it
						   // moves the point from the centre toward the exit: 15 units for the
						   // guard, then 5 more for the wall start.
						   Vector3 m_Dir = m_v1-mExitPoint;
						   
						   m_v1-=(m_Dir.normalized * 15f);
						
						
					        float Dist = Vector3.Distance(mExitSmall,m_v1);
						    if(Dist>10f) // if have moved far enough from last guard
						    {
						    		Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
						    		float range = UnityEngine.Random.Range(1.1f,1.4f);
						    		float height = UnityEngine.Random.Range(1.1f,1.4f);
						    		Vector3 scail = new Vector3(range,height,range);
						    		// Integer Range excludes its top value, so guard prop indices
						    		// are 0 to 3.
						    		int selection = UnityEngine.Random.Range(0,4);
						    		DropProp(selection,m_v1,ccr,scail,-1);
						            mExitSmall=m_v1;	
						    }
						
						   m_v1-=(m_Dir.normalized * 5f);
						   // The wall runs from 20 units out from the centre to the edge midpoint,
						   // uses model type 7 and is parented to this region's object.
						   C_WorldPropTools.m_Instance.DropWallSection(m_v1,mExitPoint,0f, this.gameObject,7,false ) ;
			}
        }
	}
	
}
