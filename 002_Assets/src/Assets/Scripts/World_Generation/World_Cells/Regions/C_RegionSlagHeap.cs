/*
 * Fills a slag-heap region: after the base setup, DropSlag scatters props on a grid around the
 * centre, then the shared prop tool builds walls around the cell with wall type 4.
 */
using UnityEngine;

public class C_RegionSlagHeap:C_RegionBase{
    public C_RegionSlagHeap()
    {

    }
    public override void Init(int ID)
    {
        base.Init(ID);
        DropSlag();
        C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, this.gameObject, 4,false);

    }
    public void DropSlag()
    {
        int rnd=0;
        Vector3 pos;
        int splatval;

        int steps=3;
        int stepsize=4;
        // Integer division gives 0, so Random.Range(0,0) returns 0 and the 7 by 7 grid, 4 units
        // apart, has no jitter.
        int stepslack=stepsize/8;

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
                // Values 41 to 99 discard the point, so about 41% of in-region grid points get
                // slag, tilted up to 6 degrees.
                if(Random.Range(0,100)>40)
                {
                    splatval=-1;
                }
                if(Vector3.Distance(m_Data.m_Centre,pos)<3)
                {
                    splatval=-99;
                }
                if(splatval==m_Data.m_RegionID)
                {
                    rnd=Random.Range(1,m_pPropPrefabs.Length); 

                    Vector3 tscale=new Vector3(Random.Range(-6,6),Random.Range(0,360),Random.Range(-6,6));
                    Vector3 tsize=new Vector3(1.5f+Random.Range(0,0.5f),1.5f+Random.Range(0,0.5f),1.5f+Random.Range(0,0.5f));
                    DropProp(rnd,pos,tscale,tsize,-1);

                }
            }
        }
    }
}
