/*
 * Builds a sentry tower region in a fixed order: a tower prop at the centre, then a ring of copse
 * props around it, then links to neighbours. FindNeighbours paints a splat path to the shared edge
 * midpoint of each road or look-out tower neighbour. For the first such neighbour only, it also
 * drops a plinth prop beside that path. BuildCopse walks an angle round the centre in random steps
 * and drops one prop at each stop.
 */
using UnityEngine;
using System;


 public class C_RegionSentryTower: C_RegionBase
{
	
	
	public C_RegionSentryTower():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		DropTower();
		BuildCopse();
		
		FindNeighbours();
	}
	
	public void DropTower()
	{
		
		   
		   Vector3 trueSpawn=m_Data.m_Centre;
				
		   Vector3 orientate = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0f);
					
		   // The x and z scale share one value and y has its own, each from 1.8 to 2; the prop
		   // index is 0 to 3.
		   float range = UnityEngine.Random.Range(1.8f,2f);
		   float height = UnityEngine.Random.Range(1.8f,2f);
		   Vector3 scail = new Vector3(range,height,range);
		
		   int selection = UnityEngine.Random.Range(0,4);
					
					
		   DropProp(selection,trueSpawn, orientate, scail);
					
			
		
	    
	}
	
	
	public void FindNeighbours() 
	{
		int NumNeighbours = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
		int mNeigbhourReference=-1;
		int NeightbourId=0;
		Vector3 p1,p2,mMidPoint;
		int lookouttype =C_RegionManager.m_Instance.FindType("LookOutTower");
	
		int roadtype =C_RegionManager.m_Instance.FindType("Road");
		
		 bool towerspawned = false;
		Vector3 AroundRock = Vector3.zero;

        for (int i = 0; i < NumNeighbours; i++)
        {
                            // For each neighbour
		                NeightbourId = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
			            if( ( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)roadtype)||(C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[NeightbourId].m_Type==(int)lookouttype)){
				
						   // The shared edge's corners become ground points, with corner X and Y
						   // used as world x and z.
						   mNeigbhourReference=C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID,NeightbourId);//find autopath between neighbours
		                   C_Edge mEdges=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference];
					
					       int comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p1;
					       p1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X,0f, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                  
                          comparetosomething=C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[mNeigbhourReference].p2;
				
					       p2 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].X, 0f,C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[comparetosomething].Y);
                   
                           mMidPoint=(p2+p1 );
					       mMidPoint/=2;
					
						   // Every matching neighbour gets a path; only the plinth is limited to
						   // one.
						   C_WorldMaps.m_Instance.MakeSplatPath(m_Data.m_Centre,mMidPoint,5,3);
							
					   // drop only one plinth
					    if(towerspawned==false)
						{
						        
                  
							  Vector2 mTravelVecAngle;
					                   // find exit angle
					                   mTravelVecAngle=new Vector2();
					
					                   mTravelVecAngle.x=mMidPoint.x-m_Data.m_Centre.x ;
					                   mTravelVecAngle.y=mMidPoint.z-m_Data.m_Centre.z ;
					
			    
							            // The heading is measured from +z toward +x, and adding 90
							            // degrees gives the sideways direction; the plinth is set
							            // halfway out and pushed 7.5 units against that direction.
							            // Example: a midpoint due +x gives a heading of 90 degrees
							            // and a sideways angle of 180 degrees. Subtracting sin 0
							            // and cos -1 moves the plinth 7.5 units toward +z, and it
							            // is turned to 0 degrees.
							            float angle = Mathf.Atan2(mTravelVecAngle.x,mTravelVecAngle.y);
							            float degAngle= angle * Mathf.Rad2Deg; 
							            angle+=90f * Mathf.Deg2Rad;
					   
							            Vector3 mayspawnpos = (m_Data.m_Centre+mMidPoint)/2;
					
					                    mayspawnpos.x-=(7.5f* Mathf.Sin(angle));// offset 
					                    mayspawnpos.z-=(7.5f* Mathf.Cos(angle));
						   
					                   Vector3 ccr = new Vector3(0, degAngle-90 , 0);//y axis rotation
						   
						            // Drops prop 8 at unit scale; the flag set next stops later
						            // neighbours from adding another.
						            DropProp(8,mayspawnpos,ccr,Vector3.one);
						      towerspawned = true;
						}
						   	
				}
        }
	}
		
	
	public void BuildCopse()
	{
		
		
		float radian = 0;
		float mMinR = 8;
		
		float mOffsetter= 7f;
		float DoublePI = 2.0f * Mathf.PI;
		// The circle is split into 4 to 6 parts, and each step covers one to two parts. So 4 parts
		// give 2 to 4 props, and 6 parts give 3 to 6.
		float cell =4+UnityEngine.Random.Range(0,3);;
		DoublePI/=cell;

		int proptype=0;
		
		
	
		while(radian<(2.0f * Mathf.PI))
		{
						  proptype = UnityEngine. Random.Range(4,7);
						 
							
						  // Each prop sits 8 to 15 units from the centre and has prop index 4 to
						  // 6.
						  float mHeight = mMinR+UnityEngine.Random.Range(0f,mOffsetter);
				
						  Vector3 aroundpoint=m_Data.m_Centre;
						  aroundpoint.x+=mHeight*Mathf.Sin (radian);
						  aroundpoint.z+=mHeight*Mathf.Cos(radian);
						
						  
						  Vector3 scail = new Vector3( 1 ,UnityEngine.Random.Range(0.75f,1.25f), 1 );
						  Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);//y axis rotation
						   
						
						   DropProp(proptype,aroundpoint,ccr,scail,0);
						  radian=radian+DoublePI+(UnityEngine. Random.Range(0f,(DoublePI))) ;
						 
						   
			
		}
		
		
	}
}
