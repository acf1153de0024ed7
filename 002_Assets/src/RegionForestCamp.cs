/*
 * Builds a forest camp: a campfire prop at the cell centre and a ring of 2 to 4 tents spaced
 * evenly around it. Each tent faces its own position angle turned by 180 degrees and is paired
 * with a second prop placed a little further round the ring.
 */
using UnityEngine;

public class C_RegionForestCamp : C_RegionBase 
{
	public C_RegionForestCamp()
	{
	}
	public override void Init (int ID)
	{
		base.Init (ID);
		BuildCamp();
	}
	
	public void BuildCamp()
	{
		float heading = 0;
		float radius = 6f;
		float variance = 5.0f;
		float segment = 2.0f*Mathf.PI;
		// Random.Range(0,3) gives 0 to 2, so there are 2 to 4 tents, and segment becomes 2π
		// divided by that count. For example, 3 tents are 120 degrees apart.
		float totalpeeps = 2+UnityEngine.Random.Range(0,3);
		
		segment/=totalpeeps;
		int whichprefab=0;
		
		Vector3 pos;
		float chosenradius;
		Vector3 scale = new Vector3(1,1,1);
		Vector3 rot = new Vector3(0,UnityEngine.Random.Range(0f,360f),0);
		//drop campfire at the centre
		pos = m_Data.m_Centre;
		DropProp(0,pos,rot,scale);
		while(heading<2.0f*Mathf.PI)
		{
			whichprefab = 1;
			// Each tent sits 6 to 11 units from the centre.
			chosenradius = radius + UnityEngine.Random.Range(0.0f,variance);
			pos = m_Data.m_Centre;
			pos.x+=chosenradius * Mathf.Sin(heading);
			pos.z+=chosenradius * Mathf.Cos(heading);
			scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
			rot = new Vector3(0,(heading*Mathf.Rad2Deg)+180,0);//tent model faces the wrong way, so turn it 180
			DropProp(whichprefab,pos,rot,scale);
			
			pos = m_Data.m_Centre;
			// 0.6 radians is about 34 degrees further round the ring, at the same radius as the
			// tent.
			pos.x+=chosenradius * Mathf.Sin(heading+0.6f);//we need a wider angle!!! otherwise they spawn hip to hip
			pos.z+=chosenradius * Mathf.Cos(heading+0.6f);
			scale = new Vector3(1,UnityEngine.Random.Range(0.75f,1.25f),1);
			whichprefab = UnityEngine.Random.Range(2,m_pPropPrefabs.Length);
			DropProp(4,pos,rot,scale);
			
			
			heading+=segment;
		}
	}
}
