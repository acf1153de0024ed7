/*
 * Walled field region: after base setup it builds type 0 walls around its cell. A region named
 * WalledHayBale also runs BuildDump, which scatters random props over a jittered grid inside the
 * cell.
 */
using UnityEngine;

public class C_RegionWalledField : C_RegionBase
{    
    public override void Init(int ID)
    {
        base.Init(ID);

        C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, gameObject, 0, true);

        if (m_Data.m_RegionName == "WalledHayBale")
        {
            BuildDump();
        }
    }

    public void BuildDump()
    {
        int a = 0;
        Vector3 spawnpos, scale, rot;
       
        int pickedregion;
        int dimD = 4;
        int depth = 8;

        int plusone;
        
        int dist = (int)C_WorldGraph.m_Instance.m_CellSpacing;
        // Grid points are 8 units apart out to dimD steps each way. With cell spacing 40, dimD is
        // 5, which gives 121 points spanning ±40 units. Each point is jittered by a whole number
        // from -4 to 3 per axis.
        dimD = dist / depth;
        plusone = depth / 2;

        for (int y = -dimD; y <= dimD; y++)
        {
            for (int x = -dimD; x <= dimD; x++)
            {
                spawnpos = m_Data.m_Centre;
                spawnpos.x += y * depth;
                spawnpos.z += x * depth;

                spawnpos.x += Random.Range(-plusone, plusone);
                spawnpos.z += Random.Range(-plusone, plusone);

                pickedregion = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x,
                                                                                     (int)spawnpos.z);
                // -99 fails the region test, so spots within 3 units of the centre stay empty, as
                // do spots the region map gives to another region.
                if (Vector3.Distance(m_Data.m_Centre, spawnpos) < 3.0f)
                {
                    pickedregion = (int)-99;
                }

                if (pickedregion == m_Data.m_RegionID)
                {
                    a = Random.Range(0,m_pPropPrefabs.Length);
                    //spawn item!
                    scale = new Vector3(1.0f, Random.Range(0.75f, 1.25f), 1.0f);
                    rot = new Vector3(0.0f, Random.Range(0.0f, 360.0f), 0.0f);

                    DropProp(a, spawnpos, rot, scale, -1);
                    
                }

            }
        }
    }    
}
