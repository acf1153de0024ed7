/*
 * Builds cliffs along every edge of a hill cell. For each edge it walks from corner to corner in
 * 6-unit steps. At each step inside the map boundary that lies more than 10 units below the
 * terrain height at the cell centre, it adds a stretched column mesh to the combine list and drops
 * a loose rock nearer the centre. Prefabs 0 to 4 are the column meshes and 5 upward are the rocks.
 */
using UnityEngine;

public class C_RegionHillCliff : C_RegionBase
{
	public C_RegionHillCliff()
	{
	}
	public override void Init (int ID)
	{
		base.Init (ID);
		BuildWallsForCell(ID,this.gameObject,0);
	}
	
	public void BuildWallsForCell(int cellID, GameObject parent,int walltype)
	{
		int totalcorners;
		
		Vector3 c1;
		Vector3 c2;
		Vector3 centre;
		
		C_Point p1;
		C_Point p2;
		C_Point c;
		
		int edgeID;
		
		float height = 0f;
		float randomheight = 0f;
		float heightmax = 8f;
		
		c = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_CentrePoint;
		centre = new Vector3(c.X,0,c.Y);
		//loop through edges
		{
		totalcorners = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes.Count;
		for(int i=0;i<totalcorners;i++)
		{
			edgeID = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes[i];
			
			p1 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner1(i);
			p2 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner2(i);
			
				// Corner Height goes into y so the step positions carry the edge's height.
				c1 = new Vector3(p1.X,p1.Height,p1.Y);
				c2 = new Vector3(p2.X,p2.Height,p2.Y);
				
				DropWallSection(c1,c2,0,parent,walltype);
			}
		}
		
		
	}
	
	public void DropWallSection(Vector3 start, Vector3 end,float gate,GameObject gobparent,int modeltype)
	{
		Vector3 pos;
		Vector3 incrV;
		float boundsize = 6f;
		float gateDist = boundsize*2;
		float distance = Vector3.Distance(start,end);
			
		incrV = end - start;
		
		int sizewithborder = (int)C_WorldGraph.m_Instance.m_BoundarySize;
		
		incrV = incrV.normalized;
		incrV*=boundsize;
		
		pos = start;
		
		Vector3 v;
		Vector3 scale;
		int whichprefab = Random.Range(0,5);
		Vector3 angle;
		float height;
		
		Vector3 centre = m_Data.m_Centre;
		float worldHeight = Terrain.activeTerrain.SampleHeight(centre);
		Vector3 dir = Vector3.zero;
		
		// Sampling stops once no more than 6 units remain. For example, a 20-unit edge is sampled
		// at 0, 6 and 12, and the point at 18 is skipped.
		while(distance>boundsize)
		{
			// Steps that fall on or outside the map boundary are skipped, but the walk still
			// advances.
			if((int)pos.x>0 && (int)pos.z>0 && (int)pos.x<sizewithborder && (int)pos.z <sizewithborder)
			{
				v = pos;
				// The corner height is scaled by 100 and lowered by 2 before it is compared with
				// the sampled terrain height.
				v.y*= 100;
				v.y-=2;
				height = v.y;
				// height is how far this point lies below the terrain at the cell centre. A
				// 40-unit drop gives a column y scale of 4.
				height = worldHeight-height;
				
				if(height>10)
				{
					scale = new Vector3(Random.Range(2f,3f),height/10,Random.Range(2f,3f));
					
					// Centre is brought to the same level so that dir points horizontally toward
					// the cell centre.
					centre.y  = v.y;
					dir = centre-v;
					dir = dir.normalized;
					
					v.y+=Random.Range(-5,0.5f);
					
					angle = new Vector3(0,Random.Range(0,360),0);
					GameObject spawnobj;
					
					whichprefab = Random.Range(0,5);
				
					Quaternion r = Quaternion.identity;							
					r = Quaternion.Euler(angle);
					
					Matrix4x4 trs;
					trs = new Matrix4x4();
					trs.SetTRS(v,r,scale);
					
					// The column is not instantiated here. Its render mesh and collider mesh are
					// queued with the TRS matrix so they can be merged.
					AddToCombineList(m_pPropPrefabs[whichprefab].GetComponent<MeshFilter>().sharedMesh,m_pPropPrefabs[whichprefab].GetComponent<MeshCollider>().sharedMesh,trs,0);
					
					whichprefab = Random.Range(5,m_pPropPrefabs.Length);
					
					// The rock is pushed 2 to 21 units toward the centre from a point already
					// lowered by up to 5 units.
					v+=dir*(2+Random.Range(0,20));
					
					angle = new Vector3(Random.Range(0,360),Random.Range(0,360),Random.Range(0,360));
					
					scale = new Vector3(1.5f+ Random.Range(0,1.5f),1.5f+ Random.Range(0,1.5f),1.5f+ Random.Range(0,1.5f));
					
					DropProp(whichprefab,v,angle,scale,0);
				}
				
			}
			
			pos += incrV;
			distance = Vector3.Distance(pos,end);
		}
	}
}
