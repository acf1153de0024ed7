/*
 * Field region that runs base setup and then takes one of two paths. With 9 chances in 100 (only
 * 91 to 99 pass), it draws a crop circle and builds type 2 walls with the last flag false;
 * otherwise it builds them with the flag true. CropCircle averages the cell's Voronoi corners,
 * whose Y maps to world z, and stamps two rings of splats from that point.
 */
using UnityEngine;

public class C_RegionFencedField : C_RegionBase
{

    public override void Init(int ID)
    {
        base.Init(ID);

        if (Random.Range(0, 100) > 90)
        {
            CropCircle();
            C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, gameObject, 2, false);         
        }
        else
        {
            C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, gameObject, 2, true);         
        }
    }

    public void CropCircle()
    {
        int numconnect = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes.Count;
        int c;
        
        Vector2 midpoint = Vector2.zero;
        int cid;
        for (int i = 0; i < numconnect; i++)
        {
            cid = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes[i];
            midpoint.x += C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cid].X;
            midpoint.y += C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cid].Y;
        }
        // A cell with no corners divides zero by zero here and gives a NaN centre.
        midpoint /= (float)numconnect;
        float trackx = m_Data.m_Centre.x;
        float trackz = m_Data.m_Centre.z;
        trackx = midpoint.x;
        trackz = midpoint.y;
        float widthy, widthx;
        float max = 2.0f * Mathf.PI;
        float progress = 0.0f;

        float increment = max / 36.0f;
        
        
        // Steps of 2π/36 give about 36 splats on a radius-10 ring. Sine drives x, so progress 0
        // lands at (centre.x, centre.z + 10).
        while (progress < max)
        {
            widthy = 10.0f * Mathf.Sin(progress);
            widthx = 10.0f * Mathf.Cos(progress);
            
            C_WorldMaps.m_Instance.MakeSplat(new Vector3(trackx + widthy, 0.0f, trackz + widthx), (int)3, (int)3);
            progress += increment;
        }

        progress = 0.0f;

        // The second ring, of radius 6, is shifted by a whole number from -20 to 19 on each axis.
        trackx += Random.Range(-20, 20);
        trackz += Random.Range(-20, 20);
        while (progress < max)
        {
            widthy = 6.0f * Mathf.Sin(progress);
            widthx = 6.0f * Mathf.Cos(progress);

            C_WorldMaps.m_Instance.MakeSplat(new Vector3(trackx + widthy, 0.0f, trackz + widthx), (int)3, (int)3);
            progress += increment;
        }
    }


}
