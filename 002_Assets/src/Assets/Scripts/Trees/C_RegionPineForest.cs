/*
 * Fills a pine forest region with trees placed on a jittered square grid around the region centre.
 * Only grid points whose region map entry is this region are kept. Those points roughly alternate
 * between a tree with saplings around it and an open spot that may become a patrol point. At most
 * one search light can take the place of a tree next to the centre, and tree prop 0 also gets a
 * light prop 17 units above it. BuildForest is a simpler version on a wider grid with no saplings
 * or patrol points; Init calls BuildForest2.
 */
using UnityEngine;
using System;


 public class C_RegionPineForest: C_RegionBase
{
	
	public C_RegionPineForest():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		BuildForest2();
		
	}
	
	public void BuildForest2()
	{
		int proptype = 0;
				
		Vector3 spawnpos;
		int mRegionRef;
		// Grid half-width in steps is the cell spacing divided by 10, using integer division. For
		// example, a cell spacing of 50 gives steps from -5 to 5: an 11 by 11 grid about 100 units
		// across.
		int citadelsize= (int)C_WorldGraph.m_Instance.m_CellSpacing;
		int spacing = 10;
		
		int spreadsize =  citadelsize/spacing;
		
		int centrepoint = spacing/2;	
		
		bool isSearchLight = false;
		bool swap = false;
		
		for(int x=-spreadsize;x<=spreadsize;x++)
		{
			for(int y=-spreadsize;y<=spreadsize;y++)
			{
				    spawnpos=m_Data.m_Centre;
					spawnpos.x+=x*spacing;
					spawnpos.z+=y*spacing;
					// Integer Range excludes its top value, so with spacing 10 each axis is
					// jittered by -5 to 4 units.
					spawnpos.x+=UnityEngine.Random.Range(-centrepoint,centrepoint);
					spawnpos.z+=UnityEngine.Random.Range(-centrepoint,centrepoint);
					// The region map is indexed by world x and z truncated to int, and the id it
					// returns decides whether this point belongs to the region.
					mRegionRef=(int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x,(int)spawnpos.z);
					
					// m_RegionID indexes the cell list, so it can never be -99, and points within
					// 4 units of the centre stay empty.
					if(Vector3.Distance(m_Data.m_Centre,spawnpos)<4)
						mRegionRef=-99;
					
					
					// Toggles on every grid point, including points outside the region, so points
					// inside the region alternate only roughly between trees and open ground.
					swap=!swap;
					if(mRegionRef==m_Data.m_RegionID)
					{
							// Only the four diagonal neighbours of the centre qualify, each with a
							// 9 percent chance. The flag allows a single search light, which is
							// prop 5 or 6.
							if( (x==-1||x==1)&&(y==-1||y==1) && UnityEngine.Random.Range(0,100)>90 &&isSearchLight==false)
							{
							    proptype = UnityEngine.Random.Range(5,7);
								isSearchLight=true;
							
							    Vector3 scail = new Vector3( 1 ,UnityEngine.Random.Range(0.75f,1.25f), 1 );
								Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
								DropProp(proptype,spawnpos,ccr,scail);
								continue;
							}
							
							if(swap)
							{
								proptype = UnityEngine.Random.Range(0,3);
							
								Vector3 scail = new Vector3(1 ,UnityEngine.Random.Range(0.75f,1.25f), 1 );
								Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
						   
								DropProp(proptype,spawnpos,ccr,scail,0);
						
								// Prefab 4 is instantiated directly rather than through DropProp,
								// so it is recorded with AddPropRecord and parented to the region
								// by hand. It is pointed down by -90 degrees about x.
								if(proptype ==0)
								{
									  // put light on top of trees
						   
								       spawnpos.y+=17f;
						                ccr = new Vector3(-90, 0, 0);
										GameObject instance= (GameObject)Instantiate(m_pPropPrefabs[4], spawnpos, Quaternion.Euler(ccr));
							
										AddPropRecord(4 ,spawnpos,ccr,Vector3.one );
										instance.transform.parent=this.transform;
							    
								       // Restores the height so the saplings start from the tree's
								       // base.
								       spawnpos.y-=17f;
						     
								}
							
								proptype = 8;
								 // add saplings		
			
							    int saplings= UnityEngine.Random.Range(8,12);
						    	float s = 1.0f;
						    	for(int i=0;i<saplings;i++)
								{
						    		proptype = UnityEngine.Random.Range(8,10);
									Vector3 npos = spawnpos;
								
									// Saplings land 2 to 9 units away along x and 2 to 5 units
									// along z, with each side chosen at random; each sapling is
									// prop 8 or 9.
									float d = UnityEngine.Random.Range(2f,(spacing-1));
						    		if(UnityEngine.Random.Range(0,100)>50)d*=-1;
							    
						    		npos.x+=d;
						    	
									d = UnityEngine.Random.Range(2f,centrepoint);
						    		if(UnityEngine.Random.Range(0,100)>50)d*=-1;
						    		npos.z+=d;
								
						    		s = UnityEngine.Random.Range(1,2.0f);
						        	scail = new Vector3( s ,UnityEngine.Random.Range(1.1f,1.75f), s );
									ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);//y axis rotation
									
									
									DropProp(proptype,npos,ccr,scail,1);
						    	}
								
								
								
								continue;
							}
							else
							// drop marker
							if(UnityEngine.Random.Range(0,100)>50)
							{
								// About half of the open in-region points become patrol points,
								// each dropped onto the ground first.
								DropPointToground(spawnpos);
				            	AddPatrolPoint(spawnpos);  
							}
				       
							
					}
			}
		}
	}
	public void BuildForest()
	{
		int proptype = 0;
				
		Vector3 spawnpos;
		int mRegionRef;
		int citadelsize= (int)C_WorldGraph.m_Instance.m_CellSpacing;
		// Wider spacing of 14 gives fewer trees spread further apart, and here a search light may
		// appear anywhere in the 3 by 3 block around the centre.
		int spacing = 14;
		
		int spreadsize =  citadelsize/spacing;
		
		int centrepoint = spacing/2;	
		
		bool isSearchLight = false;
		
		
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
					
					if(Vector3.Distance(m_Data.m_Centre,spawnpos)<4)
						mRegionRef=-99;
					
					if(mRegionRef==m_Data.m_RegionID)
					{
							if( x>-2&&x<2&&y>-2&&y<2 && UnityEngine.Random.Range(0,100)>90 &&isSearchLight==false)
							{
							    proptype = UnityEngine.Random.Range(5,7);
								isSearchLight=true;
							
							    Vector3 scail = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
								Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
								DropProp(proptype,spawnpos,ccr,scail);
							}
							else
							{
								proptype = UnityEngine.Random.Range(0,3);
							
								Vector3 scail = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
								Vector3 ccr = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
						   
								DropProp(proptype,spawnpos,ccr,scail,0);
						
								if(proptype ==0)
								{
									  // put light on top of trees
						   
								       spawnpos.y+=17f;
						                ccr = new Vector3(-90, 0, 0);
										GameObject instance= (GameObject)Instantiate(m_pPropPrefabs[4], spawnpos, Quaternion.Euler(ccr));
							
										AddPropRecord(4 ,spawnpos,ccr,Vector3.one );
										instance.transform.parent=this.transform;
							    
								
						     
								}
							}
				       
							
					}
			}
		}
	}
}
