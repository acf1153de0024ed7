/*
 * Lays out a roadside settlement for one region cell. Init runs the base setup and stops for cells
 * whose centre is below sea level; otherwise FindRoads gathers candidate exits, which are the
 * midpoints of edges shared with road or village-type neighbours. AddRoadExitToList keeps only
 * well-separated exits and paints a splat-5 path to each. LineRoad then runs twice per exit, once
 * for each side of the road, stepping outward from the centre. Each step places a sized prop, an
 * optional garden plot with painted triangles, walls, a path and scattered items, and a smaller
 * item beside the prop. Every placement helper skips points on splat 5 or outside this region in
 * the region map.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

public class C_RegionIndCanalSide : C_RegionBase
{
    /// <summary>
    /// Filled only through AddRoadExitToList during FindRoads, and LineRoad indexes into it, so
    /// FindRoads must run before the LineRoad loop.
    /// </summary>
    public List<Vector3> m_RoadExits = new List<Vector3>();

    public override void Init(int ID)
    {
        base.Init(ID);

        // Cells below sea level return right after base setup, so they get no exits, paths or
        // buildings.
        if ( base.m_Data.m_Centre.y < C_ChangeIslands.m_Instance.m_SeaLevel )
        {
            return;
        }

        FindRoads();

        for (var i=0;i<m_RoadExits.Count;i++)
        {
            // Side 0 and side 1 build rows on opposite sides of the same road, and the zero centre
            // margin starts both rows at the cell centre.
            LineRoad(i,0, 0, 0);
            LineRoad(i,1, 0, 0);
        }
    }

    /// <summary>
    /// Walks from the cell centre toward the exit in steps of padding plus the chosen prefab's
    /// m_DimZ, and stops once the distance from the centre plus that depth reaches the
    /// centre-to-exit length minus 3. Example: an exit 23 units away gives length 20. A first
    /// prefab with m_DimZ 4 moves pos 1.2 + 4 = 5.2, so terx is 5.2 + 4 = 9.2 and an item is
    /// placed.
    /// </summary>
    public void LineRoad(int road, int side, int centremargin, float innerAngle)
    {
        const float padding = 1.2f;
        const float padding2 = 5f;
        float dist = 10;

        float length = 10;

        Vector3 exit = m_RoadExits[road];
        Vector3 cellCentre = m_Data.m_Centre;
        Vector3 pos = cellCentre;

        Vector3 roaddir = exit - cellCentre;

        // Atan2(x, z) gives a heading measured from +z toward +x, which matches the Sin-for-x and
        // Cos-for-z offsets used throughout.
        float roadangle = Mathf.Atan2(roaddir.x, roaddir.z);

        roaddir = roaddir.normalized;

        float terx = 0;

        length = Vector3.Distance(cellCentre, exit)-3;

        var pos2 = new Vector2(roaddir.x, roaddir.z);

        var blackvoidID = (int)C_WorldGraph.m_Instance.m_BoundarySize;

        float housingangle = Mathf.PI;
        housingangle /= 2;

        // The housing direction is a quarter turn from the road heading, to one side or the other
        // by side, so items are offset beside the road line.
        if (side == 0)
        {
            housingangle = roadangle + housingangle;
        }
        else
        {
            housingangle = roadangle - housingangle;
        }

        float angle = roadangle;

        // Side 1 items are yawed half a turn from side 0 items, so the two rows are turned
        // opposite ways.
        if (side == 1)
        {
            angle = roadangle + Mathf.PI;
        }

        pos += roaddir * centremargin;

        float roffset;

        int r;

        int count = 0;

        while (terx < length)
        {
            pos += roaddir * padding;
            // Integer Range excludes 10, so one of prefabs 0-9 is picked. Each of those must carry
            // a C_VillageObject, because its size is read straight away.
            r = UnityEngine.Random.Range(0, 10);
            dist = m_pPropPrefabs[r].GetComponent<C_VillageObject>().m_DimZ;
            pos += roaddir * dist;
            // terx is the distance from the centre to the far edge of the item just stepped to.
            // The step on which it reaches length places nothing and ends the loop.
            terx = Vector3.Distance(pos, cellCentre);
            terx += dist;

            if (terx < length)
            {
                // The side offset is the prefab's m_DimX plus 5 units of margin.
                roffset = padding2 + m_pPropPrefabs[r].GetComponent<C_VillageObject>().m_DimX;
                // A point 2 units from the road on the housing side is passed to AddPatrolPoint
                // for every placed step.
                var grasspos = pos;
                grasspos.x += 2f * Mathf.Sin(housingangle);
                grasspos.z += 2f * Mathf.Cos(housingangle);                
                AddPatrolPoint(grasspos);
                var offsetpos = pos;
                offsetpos.x += roffset * Mathf.Sin(housingangle);
                offsetpos.z += roffset * Mathf.Cos(housingangle);
                DropVillageItem(offsetpos, angle, r);

                float widened = roffset*1.5f;

                // From here the Vector2 values are map coordinates: their y holds world z, because
                // the triangle and splat calls take x/z pairs.
                var empty = new Vector2(pos.x + widened * Mathf.Sin(housingangle),
                    pos.z + widened * Mathf.Cos(housingangle));

                var reloc = empty;

                reloc += pos2 * dist;

                var empty2 = empty;

                empty2 += pos2 * dist;

                float houseoffset = roffset;

                // The first item on each row gets no garden unless the cell has only one exit.
                if( count > 0 || m_RoadExits.Count == 1 )
                {
                    empty2.x += houseoffset * Mathf.Sin(housingangle);
                    empty2.y += houseoffset * Mathf.Cos(housingangle);

                    var dg = empty2;

                    dg -= pos2 * (dist * 2);

                    var dh = reloc;

                    //draw garden

                    var c = Random.Range(0, 5);

                    // This triangle and the next share reloc and dg, so together they fill a quad
                    // centred on empty. The quad is 2*dist long along the road and houseoffset
                    // deep: reloc and dh lie on the road side, empty2 and dg on the far side.
                    C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2, blackvoidID, blackvoidID, blackvoidID, 
                                                        (int)reloc.x, (int)reloc.y, c, c, c,
                                                        (int)empty2.x, (int)empty2.y, c, c, c,
                                                        (int)dg.x, (int)dg.y, c, c, c);

                    dh -= pos2 * (dist * 2);

                    C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2, blackvoidID, blackvoidID, blackvoidID,
                                                        (int)reloc.x, (int)reloc.y, c, c, c,
                                                        (int)dg.x, (int)dg.y, c, c, c,
                        (int)dh.x, (int)dh.y, c, c, c);

                    c = Random.Range(0, 5);

                    // Values 71-99 pass, a 29% chance of a path between the road-side and far
                    // corners of the plot.
                    if (Random.Range(0, 100) > 70)
                    {
                        C_WorldMaps.m_Instance.MakeSplatPath(new Vector3(reloc.x, 0, reloc.y),
                            new Vector3(empty2.x, 0, empty2.y), (int)c, 3);
                    }

                    const int type = 4;

                    
                    // Each long side of the plot gets a type 4 wall on a 39% roll (values 61-99),
                    // parented to this region's object.
                    if ( Random.Range(0,100) > 60)
                    C_WorldPropTools.m_Instance.DropWallSection(new Vector3(empty2.x,1, empty2.y),
                        new Vector3(reloc.x, 0, reloc.y),
                        Random.Range(0.0f, 0.5f),
                        this.gameObject, type, true);

                    if (Random.Range(0, 100) > 60)
                    C_WorldPropTools.m_Instance.DropWallSection(new Vector3(dh.x, 1, dh.y),
                        new Vector3(dg.x, 0, dg.y),
                        Random.Range(0.0f, 0.5f),
                        this.gameObject, type, true);

                    // dh becomes the midpoint of the diagonal from dh to empty2, so garden items
                    // scatter around the plot's centre.
                    dh += empty2;
                    dh /= 2;

                    DropGardenItems(new Vector3(dh.x, 1, dh.y));
                }
                
                // A second item from prefabs 20-24 is placed roffset further along the road and a
                // third of roffset out to the side.
                var pos3 = pos;

                              pos3 += roaddir * roffset;
                              roffset = roffset / 3;

                              pos3.x += roffset * Mathf.Sin(housingangle);
                              pos3.z += roffset * Mathf.Cos(housingangle);

                DropVillageItem(pos3, angle, Random.Range(20, 25));

                pos3.x +=(houseoffset+ Random.Range(6f,9f)) * Mathf.Sin(housingangle);
                pos3.z +=(houseoffset+ Random.Range(6f,9f)) * Mathf.Cos(housingangle);

                // Together with the move at the top of the loop, neighbouring item centres end up
                // their two m_DimZ values plus padding apart. For example, 3 + 1.2 + 4 = 8.2.
                pos += roaddir * dist;
                count++;
            }
        }
    }

    /// <summary>
    /// Scatters props 2-4 units from centrepos around a full turn. Each step advances the angle by
    /// one to two slices of 2π/splits, where splits is 4-6, so at most splits items are tried. A
    /// point is skipped if it lies outside this region, within 6 units of the cell centre, or on
    /// splat 5.
    /// </summary>
    public void DropGardenItems(Vector3 centrepos)
    {       
        float angle = 0;
        float dist = 2;
        float radius = 2;

        float pi = Mathf.PI * 2f;
        float splits = 4 + Random.Range(0, 3);

        pi = pi / splits;

        int rand = 0;

        Vector3 newpos;

        Vector3 scale = new Vector3(1, 1, 1);

        while (angle < Mathf.PI*2)
        {
            rand = Random.Range(10, 20);           

            var length = dist + Random.Range(0.0f, radius);

            Vector3 offsetpos;
            newpos = centrepos;
            newpos.x += length*Mathf.Sin(angle);
            newpos.z += length*Mathf.Cos(angle);

            int regionid = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)newpos.x, (int)newpos.z);

            // Points within 6 units of the cell centre are rejected by swapping -99 in for the
            // region id read from the map.
            if (Vector3.Distance(m_Data.m_Centre, newpos ) < 6)
            {
                regionid = -99;
            }

            if ( regionid == m_Data.m_RegionID )
            {
                
                int splatid = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)newpos.x, (int)newpos.z);

                // Splat 5 is the value AddRoadExitToList paints along roads, so garden items stay
                // off road paths.
                if( splatid != 5 )
                { 
                   // This is the integer overload, so the yaw is a whole degree from 0 to 359.
                   offsetpos= new Vector3(0, (float)Random.Range(0,360), 0);

                    DropProp(rand, newpos, offsetpos, scale);
                }
            }

            angle = angle + pi + Random.Range(0.0f,  pi);
        }
    }

    /// <summary>
    /// Places one prefab at spawnpos with the road angle converted from radians to degrees as yaw.
    /// Nothing is placed if the spot is splat 5 or belongs to another region in the region map.
    /// </summary>
    private void DropVillageItem(Vector3 spawnpos, float angle,int whichprefab)
    {
        int splatid = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)spawnpos.x, (int)spawnpos.z);

        if (splatid == 5)
        {
            return;
        }

        int regionid = (int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)spawnpos.x, (int)spawnpos.z);

        if (regionid == m_Data.m_RegionID)
        {
            Vector3 scale = new Vector3(1, 1, 1);

            Vector3 offsetpos = new Vector3(0, angle * Mathf.Rad2Deg, 0);
            DropProp(whichprefab, spawnpos, offsetpos, scale);
        }
    }

    /// <summary>
    /// Each neighbour of type Road, Village, VillageIndustrial or IndCanalSide offers the midpoint
    /// of its shared Voronoi edge as an exit. Because AddRoadExitToList rejects close directions,
    /// neighbour order decides which of two near candidates is kept.
    /// </summary>
    public void FindRoads()
    {
        var length = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;

        var regionID = -1;
        int index;
        Vector3 p1, p2, middle;

        int road = C_RegionManager.m_Instance.FindType("Road");

        int ruralvill = C_RegionManager.m_Instance.FindType("Village");

        int indvill = C_RegionManager.m_Instance.FindType("VillageIndustrial");

        int indcanal = C_RegionManager.m_Instance.FindType("IndCanalSide");

        for (int i = 0; i < length; i++)
        {
            index = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];

            if ( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == road ||
                C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == ruralvill ||
                C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == indvill ||
                C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == indcanal )
            {
                var ea = C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID, index);

                C_Edge e = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[ea];

                var cornerindex = e.p1;

                p1 = new Vector3(
                    C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex].X, 0,
                    C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex].Y);

                cornerindex = e.p2;

                p2 = new Vector3(
                    C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex].X, 0,
                    C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex].Y);

                middle = p2 + p1;

                middle /= 2f;

                AddRoadExitToList(middle);
            }
        }
    }

    /// <summary>
    /// Rejects an exit equal to an existing one, or one whose direction from the centre is within
    /// 50 degrees of an existing exit's. An accepted exit gets a splat-5 path to the centre and is
    /// appended. Example: exits at 0° and 40° are 40° apart, so only the first returns true.
    /// </summary>
    public bool AddRoadExitToList(Vector3 exit)
    {
        var ok = true;

        float angle;

        Vector3 p1, p2;
        for (int i = 0; i < m_RoadExits.Count; i++)
        {
            if (exit == m_RoadExits[i])
            {
                ok = false;
            }

            p1 = m_Data.m_Centre - m_RoadExits[i];
            p2 = m_Data.m_Centre - exit;

            // Vector3.Angle is unsigned (0-180), so the 50-degree test applies on either side of
            // each existing exit.
            angle = Vector3.Angle(p1, p2);

            if ( angle < 50f)
            {
                ok = false;
            }
        }

        if ( ok )
        {
            C_WorldMaps.m_Instance.MakeSplatPath(exit, m_Data.m_Centre, 5, 3);
            m_RoadExits.Add(exit);
        }
        
        return ok;
    }
}
