/*
 * Places props in a broken ring around a pool region's centre. BuildPoolSide walks an angle round
 * the full circle in random steps. It drops a prop at about 59 percent of the stops, 12 to 15
 * units out from the centre, never using prefab index 0.
 */
using UnityEngine;
using System;
using System.Linq;


 public class C_RegionPool: C_RegionBase
{
	
	
	public C_RegionPool():base()
	{
	}

	public override void Init(int ID)
	{
		base.Init(ID);
		
	}
	
	public void BuildPoolSide()
	{
		
		float radian = 0;
		float mMinR = m_Data.m_MinRadius;
		// The radius taken from m_Data.m_MinRadius is replaced by a fixed 12.
		mMinR =12f;
		
		float mOffsetter= 3f;
		float DoublePI = 2.0f * Mathf.PI;
		float cell =20f;
		DoublePI/=cell;

		int proptype=0;
		Vector3 trueSpawn; float spawnheight;
		Vector3 scail = Vector3.one;
		Vector3 rotation = Vector3.zero;
	
	   	trueSpawn=m_Data.m_Centre;// reset from other tests
	
		while(radian<(2.0f * Mathf.PI))
		{
						if(UnityEngine.Random.Range(0,100)>40)
						{  
							proptype = UnityEngine. Random.Range(1,m_pPropPrefabs.Length);
							spawnheight= mMinR+UnityEngine. Random.Range(0f,mOffsetter);
				        	trueSpawn=m_Data.m_Centre;
						
							trueSpawn.x+=spawnheight*Mathf.Sin (radian);
							trueSpawn.z+=spawnheight*Mathf.Cos(radian);
						
						  
						   scail = new Vector3( 1 ,UnityEngine.Random.Range(0.75f,1.25f), 1 );
						rotation = new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
						DropProp(proptype,trueSpawn,rotation,scail);
						}
						// Each step is between one and two twentieths of a full turn, so the ring
						// has between 10 and 20 stops.
						radian=radian+DoublePI+(UnityEngine. Random.Range(0f,(DoublePI))) ;
						 
						   
			
		}
		
		
	}
}
