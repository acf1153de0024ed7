/*
 * Fills a region cell with junk props on a 7-by-7 grid spaced 3.5 units around the cell centre,
 * then has C_WorldPropTools build type 4 walls around the cell. A grid point gets a prop only if
 * it passes a 41% roll (values 0-40), lies at least 3 units from the centre and reads as this
 * region in the region map.
 */
using UnityEngine;

public class C_RegionJunkPile : C_RegionBase
{
    public override void Init(int ID)
    {
        base.Init(ID);

        DropJunk();

        C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, this.gameObject, 4, false);
    }

    public void DropJunk()
    {
        int index = 0;

        Vector3 pos;

        int regionid;

        int spacing = 3;
        float rate = 3.5f;

        for (var x = -spacing; x <= spacing; x++)
        {
            for (var z= -spacing; z <= spacing; z++)
            {
                pos = m_Data.m_Centre;
                pos.x += x * (rate);
                pos.z += z * (rate);

                regionid = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)pos.x, (int)pos.z);

                if (Random.Range(0, 100) > 40)
                {
                    regionid = -1;
                }

                if (Vector3.Distance(m_Data.m_Centre, pos) < 3)
                {
                    regionid = -99;
                }

                if (regionid == m_Data.m_RegionID)
                {
                    var ang = C_WorldMaps.m_Instance.m_Data.m_HeightArray.Read((int)pos.x, (int)pos.z);
                    // The index starts at 1, so prefab 0 is never chosen here. Each scale axis is
                    // rolled separately between 1.5 and 2.
                    index = Random.Range(1, m_pPropPrefabs.Length);
                    Vector3 offsetpos = Vector3.zero;

                    Vector3 randscale = new Vector3(1.5f + Random.Range(0.0f, 0.5f),
                        1.5f + Random.Range(0.0f, 0.5f), 1.5f + Random.Range(0.0f, 0.5f));

                    DropProp(index, pos,
                        offsetpos, randscale);
                }
            }
        }
    }
}
