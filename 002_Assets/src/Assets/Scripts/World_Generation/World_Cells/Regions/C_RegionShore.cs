/*
 * Dresses a shore region: after the base setup, each sea-type edge of the region's Voronoi cell
 * gets a row of wall props, and then loose rocks may be scattered. Walls run BuildWallsForCell →
 * DropWallSection → DropWallUnit, turning an edge into a segment, the segment into 4-unit steps,
 * and each step into one prop dropped onto the terrain. Rocks come from a jittered grid around
 * m_Data.m_Centre, clipped to this region.
 */
using UnityEngine;

public class C_RegionShore:C_RegionBase
{
    public C_RegionShore()
    {

    }
    public override void Init(int ID)
    {
        base.Init (ID);
        BuildWallsForCell(ID,this.gameObject, 0);
        BuildRocks();
    }
    public void BuildWallsForCell(int cellID, GameObject parent, int walltype)
    {
        int len;
        Vector3 pos1;
        Vector3 pos2;
        Vector3 middle;
        C_Point point1;
        C_Point point2;
        int index;
        
        float shrinkdist=5;

        C_VoronoiCell cell;

        cell=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID];
        point1=cell.m_CentrePoint;

        middle=new Vector3(point1.X,0,point1.Y);

        // Only edges whose type equals the Sea type get a wall, so inland edges stay open.
        int maxtype=C_RegionManager.m_Instance.FindType("Sea");
        len=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes.Count;
        for(int j=0; j<len; j++)
        {
            index=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes[j];
            if(C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[index].type==maxtype)
            {
                // j is the edge's position in m_EdgeIndexes, so the corner getters and the edge
                // index list must keep the same order.
                point1=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner1(j);
                point2=C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner2(j);

                pos1=new Vector3(point1.X,0,point1.Y);
                pos2=new Vector3(point2.X,0,point2.Y);

                pos1=C_WorldPropTools.m_Instance.ShrinkAtoB(pos1,middle,shrinkdist);
                pos2=C_WorldPropTools.m_Instance.ShrinkAtoB(pos2,middle,shrinkdist);

                DropWallSection(pos1,pos2,0,parent,walltype);
            }
            
        }
    }
    /// <summary>
    /// Places one unit per 4-unit step while more than 4 units remain: a 10-unit segment gets units
    /// at 0 and 4, then stops at 8, so the last partial step stays empty.
    /// </summary>
    public void DropWallSection(Vector3 start, Vector3 end, float gate, GameObject gobparent,int modeltype)
    {
        Vector3 pos;
        float eularangle=4;

        float remainder=Vector3.Distance(start,end);

        Vector3 direction=end-start;

        int mapSize=(int)C_WorldGraph.m_Instance.m_BoundarySize;
        
        direction=direction.normalized;
        direction*=eularangle;
        

        pos=start;
        while(remainder>eularangle)
        {
            // A truncated x or z at 0 or below, or at mapSize or above, skips the unit, but the
            // walk still advances.
            if((int)pos.x>0 && (int)pos.z>0 && (int)pos.x< mapSize && (int)pos.z< mapSize)
            {
                DropWallUnit(pos,direction,gobparent,modeltype);              
                
            }
            pos+=direction;
            remainder=Vector3.Distance(pos,end);
        }
    }

    void DropWallUnit(Vector3 spawnpos, Vector3 dir, GameObject gobparent,int modeltype)
    {
        int rock=(int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)spawnpos.x, (int)spawnpos.z);
        // Ground with splat value 5 gets no wall unit.
        if(rock ==5)
        {
            return;
        }

        int rnd=0;

        //All of this to make a huge Ray, only goes down one direction
        Ray myRay =new Ray();
        RaycastHit myRayHit=new RaycastHit();

        // The ray is cast from height 500 for 500 units, so only terrain between heights 0 and 500
        // is hit, and a miss places nothing.
        Vector3 rayPos=spawnpos;
        rayPos.y=500;
        myRay.origin=rayPos;
        myRay.direction=new Vector3(0,-1,0);

        dir.x+=Random.Range(-0.1f,0.1f);
        dir.z+=Random.Range(-0.1f,0.1f);
        
        Vector3 propSize;

        // The facing target is jittered up to 10 units so that neighbouring pieces don't all face
        // one point.
        Vector3 middle=m_Data.m_Centre;
        middle.y=0;
        middle.x+=Random.Range(-10f,10f);
        middle.z+=Random.Range(-10f,10f);

        if(((C_WorldTerrain)C_WorldTerrain.m_Instance).gameObject.collider.Raycast(myRay,out myRayHit,500))
        {

            // Integer Random.Range picks prefab 0 to 4.
            rnd=Random.Range(0,5);

            spawnpos=myRayHit.point;
            {
                
                spawnpos.y+=Random.Range(-0.1f,1);

                propSize=new Vector3(Random.Range(5f,7f),Random.Range(7f,10f),Random.Range(5f,7f));
            
                Vector3 bunkerrot=Quaternion.LookRotation(middle-spawnpos,Vector3.up).eulerAngles;
                DropProp(rnd,spawnpos,bunkerrot,propSize,0);
            }
        }
    }
    
    public void BuildRocks()
    {
        // Random.Range(0,100) gives 0 to 99, so 71 to 99 skips rocks, and about 71% of shore
        // regions get them.
        if(Random.Range(0,100)>70)
        {
            return;
        }

        int rnd=0;
        Vector3 pos;
        int splatval;

        int steps=5;
        int stepsize=7;
        int stepslack=stepsize;

        // The grid is 11 by 11 points, 7 units apart, each moved by an integer from -7 to 6 on x
        // and z.
        for(int i=-steps;i<=steps;i++)
        {
            for(int j=-steps;j<=steps;j++)
            {
                pos=m_Data.m_Centre;
                pos.x+=(i*stepsize);
                pos.z+=(j*stepsize);
                pos.x+=Random.Range(-stepslack,stepslack);
                pos.z+=Random.Range(-stepslack,stepslack);

                splatval=(int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)pos.x,(int)pos.z);
                // About 49% of points are discarded at random, and the check below clears
                // everything within 3 units of the centre.
                if(Random.Range(0,100)>50)
                {
                    splatval=-1;
                }
                if(Vector3.Distance(m_Data.m_Centre,pos)<3)
                {
                    splatval=-99;
                }
                // Only points whose region-map value is this region's ID survive, which clips the
                // grid to the region's shape.
                if(splatval==m_Data.m_RegionID)
                {
                    // Prefabs from index 5 upward leave 0 to 4 to the wall units; rotation is
                    // random on every axis and size is 1.5 to 3.
                    rnd=Random.Range(5,m_pPropPrefabs.Length); 

                    Vector3 tscale=new Vector3(Random.Range(0,360),Random.Range(0,360),Random.Range(0,360));
                    Vector3 tsize=new Vector3(1.5f+Random.Range(0,1.5f),1.5f+Random.Range(0,1.5f),1.5f+Random.Range(0,1.5f));
                    DropProp(rnd,pos,tscale,tsize,0);
                }
            }
        }
    }
}
