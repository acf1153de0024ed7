/*
 * Places one large, slightly tilted prop 5 units along x from the pylon region's centre. It then
 * has the shared wall tool build walls of type 4 around the cell.
 */
using UnityEngine;
using System;


 public class C_RegionPylon: C_RegionBase
{
	
	
	public C_RegionPylon():base()
	{
	}
	

	public override void Init(int ID)
	{
		base.Init(ID);
		Vector3 scail,ccr;
		Vector3 mayspawnpos = m_Data.m_Centre;
		mayspawnpos.x+=5;
		// Tilts of -6 to 5 degrees about x and z and a turn of 60 to 69 degrees about y, all from
		// integer ranges that exclude the top.
		ccr= new Vector3(UnityEngine.Random.Range(-6,6),UnityEngine.Random.Range(60,70),UnityEngine.Random.Range(-6,6));	
		
		scail=new Vector3(1.5f+UnityEngine.Random.Range(0f,1.5f),1.5f+UnityEngine.Random.Range(0f,1.5f),1.5f+UnityEngine.Random.Range(0f,1.5f));					
		
		DropProp(UnityEngine. Random.Range(0,m_pPropPrefabs.Length),mayspawnpos,ccr,scail,-1);
	    C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID,this.gameObject,4,false);
			
		
	}
	
}
