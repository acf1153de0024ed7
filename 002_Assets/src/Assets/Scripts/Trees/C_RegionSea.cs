/*
 * Sometimes scatters rocks across a sea region. Init runs BuildRocks with a 39 percent chance.
 * BuildRocks samples the same jittered 11 by 11 grid with 7 unit spacing and keeps about 41
 * percent of the points that lie inside this region.
 */
using UnityEngine;
using System;


 public class C_RegionSea: C_RegionBase
{
	
	
	public C_RegionSea():base()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
	
		if(UnityEngine.Random.Range(0,100)>60) BuildRocks();
		
	}

	
	public void BuildRocks()
	{
		int proptype=0;
				
		Vector3 spawnpos;
		int mRegionRef;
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
					
					// Values 41 to 99 reject the point.
					if(UnityEngine.Random.Range(0,100)>40)
						mRegionRef=-99;
					
						if(mRegionRef==m_Data.m_RegionID)
						{
								proptype = UnityEngine.Random.Range(0,m_pPropPrefabs.Length);
						 
						        // Tilts of -150 to 149 degrees about x and z and any turn about y;
						        // each axis is then scaled by 2.5 to 5.
						        Vector3 ccr = new Vector3((float)UnityEngine.Random.Range(-150,150),(float)UnityEngine.Random.Range(0,360),(float)UnityEngine.Random.Range(-150,150));
							
								
								Vector3 scail = new Vector3(2.5f+UnityEngine.Random.Range(0f,2.5f),
								                            2.5f+UnityEngine.Random.Range(0f,2.5f),
								                            2.5f+UnityEngine.Random.Range(0f,2.5f));
								
								
						
						   
								DropProp(proptype,spawnpos,ccr,scail,0);
						}
			}
		}
	}
}
