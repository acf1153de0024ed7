/*
 * Lays out a village on its Voronoi cell when Init runs. It finds road exits on edges shared with
 * road-like neighbours, drops a central prop and marks the centre, then lines each exit's road
 * with houses, garden plots, walls and small props. m_RoadExits is the shared state: FindRoads and
 * MakeWallExits feed it through AddRoadExitToList, and LineRoad and DropVillageSigns read it by
 * index. Props come from the inherited m_pPropPrefabs by index band: 0–9 houses, 10–19 centre
 * pieces, 20–29 small items, 30–39 garden items, 40–47 peripherals and 49 signs.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_RegionVillage : C_RegionBase
{
    /// <summary>
    /// When true, Init ends by dropping a sign beside every road exit.
    /// </summary>
    public bool    m_DropSigns;
    /// <summary>
    /// Accepted exit points at height 0, each at least 50° apart as seen from the centre. An
    /// entry's index is the road number LineRoad takes.
    /// </summary>
    public List<Vector3>   m_RoadExits = new List<Vector3>();

    public override void Init(int ID)
    {
        base.Init(ID);

        // A centre below sea level leaves the region without exits or props.
        if (m_Data.m_Centre.y < C_ChangeIslands.m_Instance.m_SeaLevel)
        { return; }
        
        FindRoads();

        // Without an exit nothing is built, not even the central prop.
        if (m_RoadExits.Count == 0)
        { return; }

        //prop info
        int dist;
        int t1 = 10;
        // The integer Range excludes its top, so the centre prop index is 10 to 19.
        int t2 = 10 + Random.Range(0, t1);

        
        // The margin is twice the centre prop's width truncated to whole units. With m_DimX 6.7 it
        // becomes 12, so side 0 houses start 22 units out and side 1 houses start 12 units out.
        dist = (int)m_pPropPrefabs[t2].GetComponent<C_VillageObject>().m_DimX;
        dist *= 2;

        Vector3 spawnscale = new Vector3(1.0f, 1.0f, 1.0f);

        Vector3 spawnpos = m_Data.m_Centre;
        Vector3 spawnrot = new Vector3(1.0f, Random.Range(0.0f, 360.0f), 1.0f);
        DropProp(t2, spawnpos, spawnrot, spawnscale, -1);

        // Two patrol points go 5 units either side of the centre along x, at height 1.
        AddPatrolPoint(new Vector3(spawnpos.x + 5.0f, 1.0f, spawnpos.z));
        AddPatrolPoint(new Vector3(spawnpos.x - 5.0f, 1.0f, spawnpos.z));
               
        Vector3 textpos = m_Data.m_Centre;

        // Calls MakeSplat for the 100 unit offsets from -5 to 4 on each axis around the centre.
        for (int x = -5; x < 5; x++)
        { 
            for (int y = -5; y < 5; y++)
            {
                textpos = m_Data.m_Centre;
                textpos.x += x;
                textpos.z += y;
                C_WorldMaps.m_Instance.MakeSplat(textpos, 5, 2);
            }
        }
        
        // Both sides of every road are lined, and the 10-unit larger margin on side 0 staggers the
        // two rows.
        for (int a = 0; a < m_RoadExits.Count; a++)
        {
            LineRoad(a, 0, dist + 10, 0.0f);            
            LineRoad(a, 1, dist, 0.0f);            
        }

        if (m_DropSigns)
        {
            DropVillageSigns();
        }
    }

    /// <summary>
    /// Each sign stands 2 units in from its exit toward the centre and 5 units to the side, turned
    /// to face along the exit-to-centre direction. Example: an exit due south of the centre gives
    /// way (0,0,d) and angle 0, so the sign sits 5 units toward +x with yaw 0.
    /// </summary>
    public void DropVillageSigns()
    {
        GameObject spawned;
        for (int a = 0; a < m_RoadExits.Count; a++)
        {
            Vector3 way = m_Data.m_Centre - m_RoadExits[a];
            int t1 = 49;            
            Vector3 spawnpos = m_RoadExits[a];
            Vector3 spawnscale = new Vector3(1.0f, 1.0f, 1.0f);
            way = way.normalized;
            spawnpos += 2.0f * way;

            way = m_Data.m_Centre - m_RoadExits[a];
            float angle = Mathf.Atan2(way.x, way.z);
            // A quarter turn from the inward heading gives the sideways offset.
            angle += Mathf.PI / 2.0f;
            spawnpos.x += 5.0f * Mathf.Sin(angle);
            spawnpos.z += 5.0f * Mathf.Cos(angle);

            angle = Mathf.Atan2(way.x, way.z);
            angle *= Mathf.Rad2Deg;


            Vector3 spawnrot = new Vector3(0.0f, angle, 0.0f);            
            spawned = DropProp(t1,
                               spawnpos,
                               spawnrot,
                               spawnscale, -1);
        }
    }

    /// <summary>
    /// Drops one peripheral prop, index 40 to 47, at the given point with a random yaw.
    /// </summary>
    public void DropPeripheral(Vector3 centrepos)
    {
        int r = 40 + Random.Range(0, 8);
        Vector3 spawnpos = centrepos;
        Vector3 spawnscale = new Vector3(1.0f, 1.0f, 1.0f);
        Vector3 spawnrot = new Vector3(0.0f, Random.Range(0.0f, 360.0f), 0.0f);
        DropProp(r, spawnpos, spawnrot, spawnscale, -1);
    }

    /// <summary>
    /// Scatters garden props on a ring 2 to 4 units around centrepos. The angle advances by one to
    /// two times 2π/t1, where t1 is 4 to 6. For t1 = 4 each step is 90° to 180°, which gives two to
    /// four candidate spots.
    /// </summary>
    public void DropGardenItems(Vector3 centrepos)
    {
        float startangle = 0.0f;
        float arcdist = 2.0f;
        float maxadd = 2.0f;
        float maxprogress = 2.0f * Mathf.PI;
        float t1 = 4 + Random.Range(0, 3);
        maxprogress /= t1;
        int t2 = 0;
        
        Vector3 spawnpos, spawnrot;
        Vector3 spawnscale = new Vector3(1.0f, 1.0f, 1.0f);
        while (startangle < (2.0f * Mathf.PI))
        {
            t2 = Random.Range(30, 40);
            
            float extra = arcdist + Random.Range(0.0f, maxadd);
            spawnpos = centrepos;
            spawnpos.x += extra * Mathf.Sin(startangle);
            spawnpos.z += extra * Mathf.Cos(startangle);

            int pickedregion = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x,
                                                                                     (int)spawnpos.z);

            // -99 can never equal m_RegionID, which indexes the cell list, so spots within 6 units
            // of the region centre are skipped.
            if (Vector3.Distance(m_Data.m_Centre, spawnpos) < 6.0f)
            {
                pickedregion = (int)-99;
            }

            // Values 71 to 99 pass, so a further 29 in 100 of the remaining spots are skipped.
            if (Random.Range(0, 100) > 70)
            {
                pickedregion = (int)-99;
            }
           
            // Only spots that the region map assigns to this region, and whose splat does not read
            // 5, get a prop.
            if (pickedregion == m_Data.m_RegionID)
            {
                int pickedsplat = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)spawnpos.x,
                                                                                       (int)spawnpos.z);
                if (pickedsplat != 5)
                {
                    spawnrot = new Vector3(0.0f, Random.Range(0, 360), 0.0f);
                    DropProp(t2, spawnpos, spawnrot, spawnscale, -1);

                }

            }
            startangle += maxprogress + Random.Range(0.0f, maxprogress);
        }
    }

    /// <summary>
    /// Walks outward from the centre toward exit number road, starting centremargin units out and
    /// stopping 4 units short of the exit. It places houses in turn on one side of that line. Side
    /// 0 lies at heading plus 90°, which is toward +x for a road running toward +z, and its houses
    /// take the heading as yaw. Any other side uses heading minus 90°, and side 1 houses are turned
    /// a further 180°. Each house can also bring a patrol point, a walled garden plot painted into
    /// the map, garden props, a small item and a peripheral prop.
    /// </summary>
    public void LineRoad(int road, int side, int centremargin, float innerAngle)
    {
        float extra = 10.0f;
        float clampangle;
        float count = 10;
        
        float zoffset = 5.0f; //space from road

        float midmanspace = 1.2f;
        
        Vector3 roadpos = m_RoadExits[road];
        Vector3 centre = m_Data.m_Centre;
        Vector3 progress = centre;        
        
        Vector3 difference = roadpos - centre;
        clampangle =  Mathf.Atan2(difference.x, difference.z);        
        difference = difference.normalized;
        float dist = 0.0f;
        // count is the stopping distance from the centre: the exit distance minus 4.
        count = Vector3.Distance(centre, roadpos) - 4;
        
        Vector3 spawnpos;
        Vector2 start, end, temp, p1, p2;
        difference = difference.normalized;
        Vector2 direction2d = new Vector2(difference.x, difference.z);
        
        // The map boundary size is passed to every triangle draw below.
        int range = (int)C_WorldGraph.m_Instance.m_BoundarySize;
        float extraangle = Mathf.PI;
        extraangle /= 2.0f;
        if (side == 0)
        {
            extraangle = clampangle + extraangle;
        }
        else
        {
            extraangle = clampangle - extraangle;
        }
        float spawnrot = clampangle;
        if (side == 1)
        {            
            spawnrot = clampangle + Mathf.PI;
        }
        
        
        progress += difference * centremargin;
        float newwidth;
        
        int n;
        int z, t;
        int count2 = 0;
        // Each pass moves 1.2 units plus the chosen house's m_DimZ and tests the far edge
        // (distance plus m_DimZ) against count. If the house fits, it is built and progress moves
        // another m_DimZ. The loop ends at the first house that does not fit. Example: margin 12
        // and m_DimZ 3 test 19.2 units out.
        while (dist < count)
        {
            progress = progress + (difference * midmanspace);

            // The first house on a side comes from indexes 0 and 1, and later houses from 2 to 9.
            if (count2 < 1)
            {
                z = Random.Range(0, 2);
            }
            else
            {
                z = Random.Range(2, 10);
            }
            
            extra = m_pPropPrefabs[z].GetComponent<C_VillageObject>().m_DimZ;
            progress = progress + (difference * extra);

            dist = Vector3.Distance(progress, centre);
            dist += extra;
            if (dist < count)
            {
                // Houses sit the 5-unit road gap plus their own width out from the road line.
                newwidth = zoffset + m_pPropPrefabs[z].GetComponent<C_VillageObject>().m_DimX;
                
                spawnpos = progress;

                // The patrol point 2 units off the road line is added even when DropVillageItem
                // later rejects the house spot.
                spawnpos.x += 2.0f * Mathf.Sin(extraangle);
                spawnpos.z += 2.0f * Mathf.Cos(extraangle);
                AddPatrolPoint(spawnpos);

                spawnpos = progress;
                spawnpos.x += newwidth * Mathf.Sin(extraangle);
                spawnpos.z += newwidth * Mathf.Cos(extraangle);
                

                DropVillageItem(spawnpos, spawnrot, z);

                // The plot's inner edge starts 1.5 times the house offset from the road line.
                float gardensize = newwidth * 1.5f;

                temp = new Vector2((progress.x) + (gardensize * Mathf.Sin(extraangle)),
                                   (progress.z) + (gardensize * Mathf.Cos(extraangle)));
                start = temp;
                end = temp;

                start += direction2d * extra;
                end += direction2d * extra;

                float gwidth = newwidth;
                // Plots are skipped beside the first house of a side unless the village has a
                // single exit.
                if (count2 > 0 || m_RoadExits.Count == 1)
                {
                    // The plot is the rectangle start, end, temp, p1. Start to end runs gwidth
                    // outward from the road, and temp and p1 sit twice m_DimZ back toward the
                    // centre from end and start.
                    end.x += (gwidth * Mathf.Sin(extraangle));
                    end.y += (gwidth * Mathf.Cos(extraangle));

                    //now move along the angle..
                    temp = end;
                    temp -= (direction2d * (extra * 2.0f));
                    p1 = start;
                    float colvar = Random.Range(0, 5);

                    // The rectangle is painted as two triangles, (start, end, temp) and (start,
                    // temp, p1), with one random whole value colvar from 0 to 4 at every vertex.
                    C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2, range, range, range,
                                         (int)start.x, (int)start.y, colvar, colvar, colvar,
                                         (int)end.x, (int)end.y, colvar, colvar, colvar,
                                         (int)temp.x, (int)temp.y, colvar, colvar, colvar);

                    p1 -= (direction2d * (extra * 2.0f));
                    C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2, range, range, range,
                                         (int)start.x,
                                         (int)start.y,
                                          colvar, colvar, colvar,
                                         (int)temp.x, (int)temp.y,
                                          colvar, colvar, colvar,
                                          (int)p1.x,
                                          (int)p1.y,
                                          colvar, colvar, colvar);
                    // A fresh colvar feeds a path along the edge start–end, the plot edge farther
                    // from the village centre, drawn 29 times in 100.
                    colvar = Random.Range(0, 5);
                    if (Random.Range(0, 100) > 70)
                    {
                        C_WorldMaps.m_Instance.MakeSplatPath(new Vector3(start.x, 0.0f, start.y),
                                                             new Vector3(end.x, 0.0f, end.y),
                                                             (int)colvar, 3);
                    }
                    // Industrial villages use wall type 4, and all others use type 0.
                    int wType = 0;
                    if (m_Data.m_RegionName == "VillageIndustrial")
                    {
                        wType = 4;
                    }

                    // Walls go on the far edge end–temp 49 times in 100, and on the edges
                    // end–start and p1–temp 39 times in 100 each. The road-side edge start–p1
                    // never gets one.
                    if (Random.Range(0, 100) > 50)
                    {
                        C_WorldPropTools.m_Instance.DropWallSection(new Vector3(end.x, 1.0f, end.y),//start
                                                                    new Vector3(temp.x, 1.0f, temp.y),//end
                                                                    Random.Range(0.0f, 0.5f),
                                                                    gameObject, wType, true);
                    }

                    if (Random.Range(0, 100) > 60)
                    {
                        C_WorldPropTools.m_Instance.DropWallSection(new Vector3(end.x, 1.0f, end.y),//start
                                                                  new Vector3(start.x, 0.0f, start.y),//end 
                                                                  Random.Range(0.0f, 0.5f),
                                                                  gameObject, wType, true);
                    }

                    if (Random.Range(0, 100) > 60)
                    {
                        C_WorldPropTools.m_Instance.DropWallSection(new Vector3(p1.x, 1.0f, p1.y),//start
                                                                new Vector3(temp.x, 0.0f, temp.y),//end                                                          
                                                                Random.Range(0.0f, 0.5f),
                                                                gameObject, wType, true);
						
					}
                    

                    // p1 and end are opposite corners, so their average is the plot centre used
                    // for the garden props.
                    p1 += end;
                    p1 /= 2.0f;
                    DropGardenItems(new Vector3(p1.x, 1.0f, p1.y));
                }

                spawnpos = progress;
                // The small item (index 20 to 29) sits one house offset further along the road and
                // a third of that offset to the side.
                spawnpos += (difference * newwidth);
				newwidth /= 3.0f;
                spawnpos.x += newwidth * Mathf.Sin(extraangle);
                spawnpos.z += newwidth * Mathf.Cos(extraangle);
                DropVillageItem(spawnpos, spawnrot, Random.Range(20, 30));

                // Each axis draws its own extra of 6 to 9, so the peripheral prop is not exactly
                // perpendicular to the road.
                spawnpos.x += (gwidth + Random.Range(6.0f, 9.0f)) * Mathf.Sin(extraangle);
                spawnpos.z += (gwidth + Random.Range(6.0f, 9.0f)) * Mathf.Cos(extraangle);
                DropPeripheral(spawnpos);

                // Stepping another m_DimZ leaves room for the house just placed before the next
                // pass.
                progress += (difference * extra);
                count2++;
            }
        }
    }

    /// <summary>
    /// Drops a prop with its yaw given in radians. It does so only where the splat map does not
    /// read 5 and the region map, read at the truncated x and z, names this region.
    /// </summary>
    private void DropVillageItem(Vector3 spawnpos, float angle, int whichprefab)
    {
        float angle2 = angle;
        int pickedsplat = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)spawnpos.x,
                                                                               (int)spawnpos.z);
        if (pickedsplat == 5)
        {
            return;
        }
        int pickedregion = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x,
                                                                                 (int)spawnpos.z);
        
        if (pickedregion == m_Data.m_RegionID)
        {
            Vector3 spawnscale = new Vector3(1.0f,1.0f,1.0f);
            
            Vector3 spawnrot = new Vector3(0.0f, angle2 * Mathf.Rad2Deg, 0.0f);
            DropProp(whichprefab, spawnpos, spawnrot, spawnscale, -1);
        }
    }

    /// <summary>
    /// Takes the midpoint of each edge shared with a neighbour of type Road, Village,
    /// VillageIndustrial, IndCanalSide or LookOutTower as an exit candidate. Voronoi corner X and Y
    /// become world x and z at height 0. Candidates go through AddRoadExitToList in neighbour
    /// order, so the earlier neighbour wins when two lie within 50°.
    /// </summary>
    public void FindRoads()
    {
        int numconnect = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;
        int right = -1;
        int cellnum;

        Vector3 a, b, c;

        int roadtype = C_RegionManager.m_Instance.FindType("Road");
        int vtype = C_RegionManager.m_Instance.FindType("Village");
        int vtypeInd = C_RegionManager.m_Instance.FindType("VillageIndustrial");
        int indCanal = C_RegionManager.m_Instance.FindType("IndCanalSide");
        int tower = C_RegionManager.m_Instance.FindType("LookOutTower");
        for (int i = 0; i < numconnect; i++)
        {
            cellnum = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];
            if (C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellnum].m_Type == roadtype
             || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellnum].m_Type == vtype
             || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellnum].m_Type == vtypeInd
             || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellnum].m_Type == indCanal
             || C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellnum].m_Type == tower)
            {
                int edge = C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID, cellnum);
                //create a road pos by detecting the middle of the shared edge..
                C_Edge e = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edge];

                int cornerid = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edge].p1;
                a = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerid].X,
                                  0.0f,
                                  C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerid].Y);

                cornerid = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edge].p2;
                b = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerid].X,
                                 0.0f,
                                 C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerid].Y);

                c = b + a;
                c /= 2.0f;
                AddRoadExitToList(c);
            }
        }
    }

    /// <summary>
    /// For each cell edge with hasgate above 0, offsets the edge midpoint 3 units perpendicular
    /// both ways and keeps the point nearer the centre, with ties going to start2. That point is
    /// tried as an exit only while fewer than three exits exist. Example: an edge from (0,1,0) to
    /// (0,1,10) gives angle 3π/2 and the candidates (-3,1,5) and (3,1,5).
    /// </summary>
    public void MakeWallExits()
    {

        int numconnect = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes.Count;

        float minx, miny;
        int cid; //cornerid
        float wallSize = 3.0f;
              
        float radwidth;
        Vector3 midpoint = Vector3.zero;
        Vector3 end, start;
        Vector3 oldpos = Vector3.zero;

        numconnect = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_EdgeIndexes.Count;
        int eid;
        int p1, p2;
        C_Point p;
        C_Point po;
        float hasgate;

        Vector3 m1, m2;
        Vector3 dist;

        for (int i = 0; i < numconnect; i++)
        {            
            eid = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_EdgeIndexes[i];
            hasgate = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[eid].hasgate;
            if (hasgate > 0.0f)
            {              
                p1 = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[eid].p1;
                p2 = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[eid].p2;
              
                p = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p1];
                po = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[p2];

                m1 = new Vector3(p.X, 1.0f, p.Y);
                m2 = new Vector3(po.X, 1.0f, po.Y);

                midpoint = new Vector3(0.0f, 0.0f, 0.0f);
                midpoint = m1 + m2;
                midpoint /= 2.0f;
               
                Vector3 diff = m1 - m2;

                float angle = Mathf.Atan2(diff.x, diff.z);

                angle += Mathf.PI / 2.0f;

                Vector3 start2 = midpoint;
                start2.x += wallSize * Mathf.Sin(angle);
                start2.z += wallSize * Mathf.Cos(angle);
                Vector3 end2 = midpoint;
                end2.x -= wallSize * Mathf.Sin(angle);
                end2.z -= wallSize * Mathf.Cos(angle);

                Vector3 centrepos = m_Data.m_Centre;
                //which offset is most in the direction of the centre..
                if (Vector3.Distance(centrepos, start2) > Vector3.Distance(centrepos, end2))
                {
                    midpoint = end2;
                }
                else
                {
                    midpoint = start2;
                }
                if (m_RoadExits.Count < 3)
                {
                    AddRoadExitToList(midpoint);
                }
            }
        }
    }

    /// <summary>
    /// Rings the cell with type 3 walls set 3 units inside its corners. Each corner is pulled
    /// toward the centre along its radius and joined to the previous pulled corner, and after the
    /// loop the last corner is joined back to the first. Example: a corner 20 units from the centre
    /// becomes a point 17 units out in the same direction.
    /// </summary>
    public void DropBoundaryWalls()
    {
        int numconnect = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes.Count;
        
        float minx, miny;
        int cid;
        float wallSize = 3.0f;
        float wallRot;
        float radwidth;
        Vector3 midpoint = Vector3.zero;
        Vector3 middle;
        Vector3 start;
        Vector3 middle2 = Vector3.zero;
        for (int i = 0; i < numconnect; i++)
        {
            start = midpoint;

            cid = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes[i];
            midpoint.x = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cid].X;
            midpoint.z = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cid].Y;
            midpoint.y = 1.0f;

            Vector3 difference = midpoint - m_Data.m_Centre;
            radwidth = difference.magnitude;
            difference = difference.normalized;
            radwidth -= wallSize;
            difference *= radwidth;
            midpoint = m_Data.m_Centre + difference;
            if (i == 0)
            {
                middle2 = midpoint;//end
            }
            if (i > 0)
            {
                C_WorldPropTools.m_Instance.DropWallSection(midpoint, start, Random.Range(0.0f,0.5f), gameObject, 3, true);
            }
        }
        C_WorldPropTools.m_Instance.DropWallSection(middle2, midpoint, Random.Range(0.0f, 0.5f), gameObject, 3, true);
    }


    /// <summary>
    /// Rejects an exit that equals an existing one, or whose direction from the centre is less than
    /// 50° from that of any existing exit as measured by Vector3.Angle (0 to 180°). An exact
    /// duplicate also fails the angle test. An accepted exit gets a splat path to the centre and is
    /// appended. The return value tells the caller which of these happened.
    /// </summary>
    public bool AddRoadExitToList(Vector3 exit)
    {
        bool canexist = true;
        for (int i = 0; i < m_RoadExits.Count; i++)
        {
            if (exit == m_RoadExits[i])
            {
                canexist = false;
            }
            Vector3 first = m_Data.m_Centre - m_RoadExits[i];
            Vector3 second = m_Data.m_Centre - exit;
            float angle = Vector3.Angle(first, second);
            if (angle < 50.0f)
            {
                canexist = false;
            }
        }
        if (canexist)
        {
            C_WorldMaps.m_Instance.MakeSplatPath(exit, m_Data.m_Centre, 5, 3);
            m_RoadExits.Add(exit);
        }
        return canexist;
    }
}
