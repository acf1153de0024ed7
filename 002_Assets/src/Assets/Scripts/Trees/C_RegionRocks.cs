/*
 * Scatters rocks over a rocks region and also holds a wall builder for sea edges. BuildRocks,
 * called from Init, samples a jittered 11 by 11 grid and drops rocks only on higher ground inside
 * this region. BuildWallsForCell takes each cell edge marked as sea and lays a wall section
 * between its two corners. DropWallSection steps along that line and calls DropWallUnit at each
 * step. DropWallUnit raycasts down to the terrain and drops a prop that faces a point near the
 * region centre.
 */
using UnityEngine;
using System;
using System.Linq;


 public class C_RegionRocks: C_RegionBase
{
	
	
	public C_RegionRocks():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		BuildRocks();
		
	}
	 public void BuildWallsForCell(int cellID, GameObject parent,int walltype)
    {	
		int NumPoints;Vector3 WallPoint; Vector3 WallPoint2;Vector3 Original;
		C_Point corner2;C_Point corner;
		C_Point centre;
		
		int edge;
		
		float height = 0.0f;
		float wobble =5f;//wall offset from edge
		
		     	// The cell centre, with point Y used as world z, is passed with each wall corner
		     	// to ShrinkAtoB.
		     	centre = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_CentrePoint;
					Original = new Vector3(centre.X, 0f,centre.Y);
					 
			
		int seatype =C_RegionManager.m_Instance.FindType("Sea");
			
    {
	    NumPoints = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes.Count;
		   
		
			
	    	for (int q=0;q<NumPoints;q++)
	    	{
	    		edge=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes[q];
	    		// Only edges whose type equals the Sea type get walls.
	    		if(C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edge].type==seatype)
	    		{
					
					// find centre and angle
				
					
					corner =C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner1(q);
					corner2=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner2(q);
										
					WallPoint = new Vector3(corner.X,0f, corner.Y);
					WallPoint2 =new Vector3(corner2.X,0f,corner2.Y);
					
					WallPoint = C_WorldPropTools.m_Instance.ShrinkAtoB(WallPoint,Original,wobble);
					WallPoint2 = C_WorldPropTools.m_Instance.ShrinkAtoB(WallPoint2, Original,wobble);
					
					
						         
				    // Passes a gate value of 0 and the caller's wall model type to the section
				    // builder.
				    DropWallSection(WallPoint, WallPoint2,0.0f,parent,walltype);
				    
					
	    		}
				
				
	    	}	
	    	
    }
       
    }
	
	 public void DropWallSection(Vector3 start,Vector3 end,float gate,GameObject gobparent,int modeltype)
        {
		Vector3 spawnvec;Vector3 scail;
		float increment=4.0f;
		float segadjust = increment*2;
       
        // A unit goes every 4 units from the start while more than 4 units remain to the end. For
        // example, a 10 unit line gets units at 0 and 4, then stops with 2 units left.
        float measurepoint = Vector3.Distance (start,end );
			 
			 spawnvec= end-start;
			
			float angle = Mathf.Atan2(spawnvec.x,spawnvec.z);
    		Vector3 spawnpos;
						
			angle*=Mathf.Rad2Deg; 
		  int mWorldSize = (int)C_WorldGraph.m_Instance.m_BoundarySize;
			spawnvec=spawnvec.normalized;	
			 spawnvec*=increment;
			 
			  
			 spawnpos=start;
		     while(measurepoint>increment)
			{  
				   
				    // Positions outside the open range from 0 to the boundary size are skipped,
				    // but the step still advances.
				    if((int)spawnpos.x>0 && (int)spawnpos.z>0 && (int)spawnpos.x<mWorldSize && (int)spawnpos.z<mWorldSize )
					{	
				
						DropWallUnit(spawnpos,spawnvec,gobparent,modeltype);
				
			      	}			
  					spawnpos+=spawnvec;               
                 	measurepoint = Vector3.Distance (spawnpos,end);			  
			}
			
    }
   
    private void DropWallUnit(Vector3 spawnpos,Vector3 dir, GameObject gobparent,int modeltype)
		{
		
		int mMapVal = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)spawnpos.x,(int)spawnpos.z);
		// Splat value 5 is the value the other regions pass to MakeSplatPath for their paths, so
		// no wall unit is placed on that ground.
		if(mMapVal==5)return;
		Vector3 trueSpawn;
		
		int selection=0;
		Ray ray;
		RaycastHit hit;
		ray = new Ray();
		hit = new RaycastHit();
		
		bool worldhit = true;
		
		Vector3 orgin = spawnpos;
		// The ray starts at height 500 and reaches 500 units down, so it hits the terrain collider
		// anywhere from 0 to 500 high; on a miss nothing is dropped.
		orgin.y = 500;
		ray.origin = orgin;
		ray.direction = new Vector3(0, -1, 0);//cast ray downwards along world y axis
	
		float height = 0.5f;			
		

			dir.x+=UnityEngine.Random.Range(-0.1f,0.1f);
			dir.z+=UnityEngine.Random.Range(-0.1f,0.1f);
			
		   float heightabove = 0.0f;
		   int aster =(int)spawnpos.x;
		   int sticker =(int)spawnpos.y;
		   //Set direction for rotation to point near middle of region
		   Vector3 mMid = m_Data.m_Centre;
		   mMid.y = 0.0f;
		   // The facing target is jittered by up to 10 units on x and z, so neighbouring units do
		   // not all face the same point.
		   mMid.x+=UnityEngine.Random.Range(-10.0f,10.0f);
		   mMid.z+=UnityEngine.Random.Range(-10.0f,10.0f);
		   
		   
		    if (((Component)C_WorldTerrain.m_Instance).gameObject.collider.Raycast(ray, out hit, 500))
            {
				
                 // Prop index is 0 to 4.
                 selection=UnityEngine.Random.Range(0,(int)5);
					  				
				trueSpawn=hit.point;
				// Puts the unit between 0.1 below and 1 above the hit point.
				trueSpawn.y+=UnityEngine.Random.Range(-0.1f,1f);
				heightabove = trueSpawn.y;
			
			 
					
					Vector3 sca = new Vector3(UnityEngine.Random.Range(5.0f,7.0f),UnityEngine.Random.Range(7.0f,10.0f),UnityEngine.Random.Range(5.0f,7.0f));//X,Y,Z scale
								
					Vector3 rot = Quaternion.LookRotation(mMid - trueSpawn, Vector3.up).eulerAngles;
					
					DropProp(selection,trueSpawn, rot,sca);
				
			}
					
			
	
		}
	
	
	
	public void BuildRocks()
	{
		int proptype=0;
				
		Vector3 spawnpos;
		int mRegionRef;
		// A 7 unit spacing over steps -5 to 5 covers about 70 units square, with jitter of -7 to 6
		// on each axis.
		int spacing = 7;
		
		int spreadsize =  5;
		
		int centrepoint = spacing;	
		
		for(int x=-spreadsize;x<=spreadsize;x++)
		{
			for(int y=-spreadsize;y<=spreadsize;y++)
			{
				    spawnpos=m_Data.m_Centre;
					spawnpos.x+=x*spacing;
					spawnpos.z+=y*spacing;
					spawnpos.x+=UnityEngine.Random.Range(-centrepoint,centrepoint);
					spawnpos.z+=UnityEngine.Random.Range(-centrepoint,centrepoint);
					mRegionRef=(int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x,(int)spawnpos.z);
					
					// Values 51 to 99 discard the point, so about half of the points are kept.
					if(UnityEngine.Random.Range(0,100)>50)
						mRegionRef=-1;
					
					// -99 never matches a cell list index, so nothing is placed within 3 units of
					// the centre.
					if(Vector3.Distance(m_Data.m_Centre,spawnpos)<3)
						mRegionRef=-99;
					
					if(mRegionRef==m_Data.m_RegionID)
					{
						float height =C_WorldMaps.m_Instance.m_Data.m_HeightArray.Read((int)spawnpos.x,(int)spawnpos.z);
						// The height map is read at the same truncated coordinates. Only points
						// above 0.16 get a rock, chosen from prop index 5 upward.
						if(height>0.16f)
						{
							proptype = UnityEngine.Random.Range(5,m_pPropPrefabs.Length);
							Vector3 ccr = new Vector3((float)UnityEngine.Random.Range(0,360), (float)UnityEngine.Random.Range(0,360), (float)UnityEngine.Random.Range(0,360));
							Vector3 scail = new Vector3(1.5f+UnityEngine.Random.Range(0f,1.5f),1.5f+UnityEngine.Random.Range(0f,1.5f),1.5f+UnityEngine.Random.Range(0f,1.5f));
						    DropProp(proptype,spawnpos,ccr,scail,0);
						}    
					}
			}
		}
	}
	
}
