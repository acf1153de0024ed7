/*
 * Builds a keep inside one Voronoi cell. Init passes the cell to BuildWallsForKeep, which drops
 * prefab 7 at the cell centre and props at inward-pulled corners. For each edge it then adds outer
 * wall sections of types 8 and 9, random splat paths, an inner wall pulled further in, and
 * interior props that DropInteriorProp sets beside the inner walls. Prop 15 is placed at most once
 * per keep, tracked by a local flag. BuildFoundations and FindNeighbours are separate public steps
 * that Init does not call.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_RegionKeep : C_RegionBase
{
    public override void Init(int ID)
    {
        base.Init(ID);

        BuildWallsForKeep(m_Data.m_RegionID, this.gameObject, 8, true);
    }

    /// <summary>
    /// Places a prop 2.5 units off the midpoint of va and vb along the heading held in aharv, yawed
    /// to the va-vb direction plus 180 degrees. Only the x and z of the two points set the
    /// direction.
    /// </summary>
    public void DropInteriorProp(Vector3 va, Vector3 vb, int whichprop)
    {
        var midpos = va + vb;
        midpos /= 2f;

        var newpos2 = new Vector2();
        
        newpos2.x = va.x - vb.x;
        newpos2.y = va.z - vb.z;

        float aharv = Mathf.Atan2(newpos2.x, newpos2.y);
        float ah = (aharv * Mathf.Rad2Deg);
        aharv += 90;
        var offset = 2.5f;
        
        midpos.x += offset * Mathf.Sin(aharv);
        midpos.z += offset * Mathf.Cos(aharv);

        Vector3 offsetpos = new Vector3(0, ah+180, 0);

        Vector3 randscale = new Vector3(1f, 1f, 1f);

        DropProp(whichprop, midpos, offsetpos, randscale);
    }

    public void BuildWallsForKeep(int cellID, GameObject parent, int walltype, bool makepaths)
    {
        bool fireplace = false;

        Vector3 p1;
        Vector3 p2 = new Vector3();

        Vector3 middle;

        int index;

        float yoffset = 0;

        float flang;

        float shrinkamt = 6f;

        // p2 holds the cell centre for the rest of the method, and every ShrinkAtoB call below
        // pulls toward it.
        var tower = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_CentrePoint;

        p2 = (new Vector3(tower.X, 0, tower.Y));

        Vector3 offsetpos = new Vector3(0, Random.Range(0.0f, 360f), 0);

        Vector3 randscale = new Vector3(1f, 1f, 1f);

        DropProp(7, p2, offsetpos, randscale);


        Vector3 lastpos = new Vector3(0, 0, 0);
        // Corner props (prefabs 0-3) are placed only when more than 20 units from the last one
        // placed. lastpos starts at the origin, so a first corner within 20 of the world origin is
        // skipped too.
        for (int i = 0; i < C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_CornerIndexes.Count; i++)
        {
            offsetpos = new Vector3(0, Random.Range(0.0f, 360f), 0);

            var randscalex = Random.Range(1.8f, 2f);
            var randscaley = Random.Range(1.8f, 2f);
            randscale = new Vector3(randscalex, randscaley, randscalex);

            index = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_CornerIndexes[i];

            p1 = (new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[index].X,
                10,
                C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[index].Y));

            // Each corner is passed to ShrinkAtoB with shrinkamt 6 before the spacing check.
            p1 = C_WorldPropTools.m_Instance.ShrinkAtoB(p1, p2, shrinkamt);


            if (Vector3.Distance(p1, lastpos) > 20)
            {
                lastpos = p1;
                var aa = Random.Range(0, 4);

                DropProp(aa, p1, offsetpos, randscale);
            }
        }

        // Each edge's two corners are read through GetEdgeCorner1/2 using the edge's position i in
        // the cell's edge list.
        int cornercount = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes.Count;

        for (var i = 0; i < cornercount; i++)
        {
            index = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].m_EdgeIndexes[i];

            var P1 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner1(i);

            var P2 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[cellID].GetEdgeCorner2(i);

            p1 = (new Vector3(P1.X, 0,
                    P1.Y));

            var ptwo = (new Vector3(P2.X, 0,
                    P2.Y));

            float angfir = Mathf.Atan2(p1.x - p2.x,
                p1.z - p2.z);

            float angsec = Mathf.Atan2(ptwo.x - p2.x,
                ptwo.z - p2.z);

            // The same 100 is added to both headings, so the comparison below is unchanged. The
            // swap leaves the corner with the larger heading in p1, giving every edge a consistent
            // winding.
            angfir = angfir + 100;
            angsec = angsec + 100;

            if (angfir < angsec)
            {
                Vector3 swap;

                swap = p1;
                p1 = ptwo;
                ptwo = swap;
            }

            p2.y = 0;

            // Both ends are pulled toward the centre, and the wall between them is split at its
            // midpoint into two sections.
            p1 = C_WorldPropTools.m_Instance.ShrinkAtoB(p1, p2, shrinkamt);
            ptwo = C_WorldPropTools.m_Instance.ShrinkAtoB(ptwo, p2, shrinkamt);

            p1.y = ptwo.y = 0;

            middle = p1 + ptwo;

            middle /= 2f;

            yoffset = 0;
            // Outer wall sections on edges 1 and 3 get a 0.5 vertical offset; all other edges get
            // 0.
            if (i == 1)
            {
                yoffset = 0.5f;
            }
            else if (i == 3)
            {
                yoffset = 0.5f;
            }

            // The first half of the outer wall is type 8 on values 51-99, otherwise type 9. The
            // second half matches the first only on an 81-99 roll (19%) and otherwise takes the
            // other type.
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                C_WorldPropTools.m_Instance.DropWallSection(p1,
                    middle,
                    yoffset,
                    parent,
                    8,
                    false);

                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    C_WorldPropTools.m_Instance.DropWallSection(middle,
                    ptwo,
                    yoffset,
                    parent,
                    8,
                    false);
                }
                else
                {
                    C_WorldPropTools.m_Instance.DropWallSection(middle,
                    ptwo,
                    yoffset,
                    parent,
                    9,
                    false);
                }
            }
            else
            {
                C_WorldPropTools.m_Instance.DropWallSection(p1,
                            middle,
                            yoffset,
                            parent,
                            9,
                            false);
                if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    C_WorldPropTools.m_Instance.DropWallSection(middle,
                    ptwo,
                    yoffset,
                    parent,
                    9,
                    false);
                }
                else
                {
                    C_WorldPropTools.m_Instance.DropWallSection(middle,
                    ptwo,
                    yoffset,
                    parent,
                    8,
                    false);
                }
            }

            // On a 39% roll, one of prefabs 4-6 goes at the edge midpoint shrunk toward the
            // centre, with random yaw, width 0.7-1 and height 0.5-1.
            if (UnityEngine.Random.Range(0, 100) > 60)
            {
                var rnd = UnityEngine.Random.Range(4, 7);

                var pzx = middle;
                offsetpos = new Vector3(0, Random.Range(0.0f, 360f), 0);

                var rndx = UnityEngine.Random.Range(0.7f, 1f);
                var rndy = UnityEngine.Random.Range(0.5f, 1f);
                randscale = new Vector3(rndx, rndy, rndx);
                pzx = C_WorldPropTools.m_Instance.ShrinkAtoB(middle, p2, shrinkamt);
                DropProp(rnd, (pzx), offsetpos, randscale);
            }

            // p1 and ptwo are shrunk again only on this 79% roll, so on those edges both the path
            // and the later inner wall sit further in.
            if (UnityEngine.Random.Range(0, 100) > 20)
            {
                p1 = C_WorldPropTools.m_Instance.ShrinkAtoB(p1, p2, shrinkamt);
                ptwo = C_WorldPropTools.m_Instance.ShrinkAtoB(ptwo, p2, shrinkamt);

                C_WorldMaps.m_Instance.MakeSplatPath(p1, ptwo, 5, 4);
            }

            // Values 51-99 (49%) paint a path from the current p1 to the cell centre.
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                C_WorldMaps.m_Instance.MakeSplatPath(p1, p2, 5, 4);
            }

            // The inner wall ends are pulled in by shrinkamt + 1. The wall is type 11 on an 81-99
            // roll (19%) and type 12 otherwise.
            p1 = C_WorldPropTools.m_Instance.ShrinkAtoB(p1, p2, shrinkamt+1f);
            ptwo = C_WorldPropTools.m_Instance.ShrinkAtoB(ptwo, p2, shrinkamt+1f);

            if (UnityEngine.Random.Range(0, 100) > 80)
            {
                C_WorldPropTools.m_Instance.DropWallSection(p1,
                ptwo,
                0,
                this.gameObject,
                11,
                true);
            }
            else
            {
                C_WorldPropTools.m_Instance.DropWallSection(p1,
                ptwo,
                0,
                this.gameObject,
                12,
                true);
            }


            // The interior prop is one of 9-15. Only the first roll of 15 keeps it and sets the
            // flag; any later 15 becomes 14.
            var rndx1 = UnityEngine.Random.Range(9, 16);
            if (rndx1 == 15)
            {
                if (fireplace)
                {
                    rndx1 = 14;
                }
                else
                {
                    fireplace = true;
                }
            }

            DropInteriorProp(p1, ptwo, rndx1);

            // On a 39% roll, a type 12 wall runs from the inner wall's p1 to the centre, with a
            // second interior prop beside it under the same once-only rule for 15.
            if (UnityEngine.Random.Range(0, 100) > 60)
            {
                C_WorldPropTools.m_Instance.DropWallSection(p1,
             p2,
             0,
             this.gameObject,
             12,
             true);


                rndx1 = UnityEngine.Random.Range(9, 16);
                if (rndx1 == 15)
                {
                    if (fireplace)
                    {
                        rndx1 = 14;
                    }
                    else
                    {
                        fireplace = true;
                    }
                }

                DropInteriorProp(p1, p2, rndx1);
            }
        }
    }

    /// <summary>
    /// Tries foundation pieces on a 4-by-4 grid with 12-unit spacing, at offsets -24 to +12 on each
    /// axis (loop values -2 to 1). At each point, an x-direction and a z-direction piece of length
    /// 14 each appear on a 29% roll. Each piece is type 10 on values 11-99 (89%) and type 11
    /// otherwise.
    /// </summary>
    public void BuildFoundations()
    {
        var loops= 2;
        var dist = 12f;
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;
        Vector3 centrepos = m_Data.m_Centre;

        Vector3 centrepos2 = m_Data.m_Centre;
        centrepos2.z += 3;


        Vector3 offsetpos = new Vector3(0, 0, 0);
        var foot = 10;

        for (float ex = -loops; ex < loops; ex++)
        {
            for (float zz = -loops; zz < loops; zz++)
            {
                v1 = centrepos;
                v1.z += ex * (dist);
                v1.x += zz * (dist);

                if( Random.Range(0,100) > 70)
                {
                    v2 = v1;
                    v2.x += dist+2;

                    if( Random.Range(0,100) > 10)
                    {
                        foot = 10;
                    }
                    else
                    {
                        foot = 11;
                    }

                    C_WorldPropTools.m_Instance.DropWallSection(v1, v2, 0, this.gameObject, foot, true);
                }

                if (Random.Range(0, 100) > 70)
                {
                    v2 = v1;
                    v2.z += dist + 2;

                    if (Random.Range(0, 100) > 10)
                    {
                        foot = 10;
                    }
                    else
                    {
                        foot = 11;
                    }

                    C_WorldPropTools.m_Instance.DropWallSection(v1, v2, 0, this.gameObject, foot, true);
                }
            }
        }
    }
        
        /// <summary>
        /// Collects midpoints of edges shared with EarthWork or LookOutTower neighbours. Only when
        /// exactly two are found does it build a type 7 wall between them and scatter seven props
        /// of random prefab and uniform scale 0.3-1 around the cell centre.
        /// </summary>
        public void FindNeighbours()
    {
        List<Vector3> foundNeighbours = new List<Vector3>();

        var length = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours.Count;

        var regionID = -1;
        int index;
        Vector3 p1, p2, middle;

        int earth = C_RegionManager.m_Instance.FindType("EarthWork");
        int tower = C_RegionManager.m_Instance.FindType("LookOutTower");

        for (int i = 0; i < length; i++)
        {
            index = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Neighbours[i];            

            if( C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == earth ||
                C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[index].m_Type == tower )
            {
                var ea = C_WorldGraph.m_Instance.FindSharedEdge(m_Data.m_RegionID, index);

                C_Edge e = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[ea];

                var h = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[ea].p1;

                p1 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[h].X, 0, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[h].Y);

                h = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[ea].p2;

                p2 = new Vector3(C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[h].X, 0, C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[h].Y);

                middle = p2 + p1;

                middle /= 2f;

                foundNeighbours.Add(middle);
            }
        }

        if( foundNeighbours.Count == 2 )
        {
            p1 = foundNeighbours[0];
            p2 = foundNeighbours[1];

            p1.y = p2.y = 0;

            C_WorldPropTools.m_Instance.DropWallSection(p1, p2, 0, this.gameObject, 7, false);


            Vector3 dist = new Vector3(0, 0, 0);

            dist.x = p1.x - p2.x;
            dist.z = p1.z - p2.z;

            float radius;

            for (var i = 0; i < 7; i++)
            {
                int rr = Random.Range(0, m_pPropPrefabs.Length);
                radius = Random.Range(-0.5f, 0.5f);

                float angle = Mathf.Atan2(dist.x, dist.z);
                float ang = (angle * Mathf.Rad2Deg);
                angle += 90;


                Vector3 newpos = m_Data.m_Centre;
                newpos = m_Data.m_Centre;

                // A factor of -0.5 to 0.5 of the full p1-to-p2 offset slides the prop along the
                // wall line from the centre. For example, 0.25 with midpoints 20 apart moves it 5
                // units.
                newpos += dist * radius;

                if (Random.Range(0, 100) > 50)
                {
                    radius = Random.Range(0.2f, 4);
                }
                else
                {
                    radius = -Random.Range(0.2f, 4f);
                }

                // The prop is then shifted 0.2-4 units either way along the heading held in angle.
                newpos.x += radius * Mathf.Sin(angle);
                newpos.z += radius * Mathf.Cos(angle);

                // Each prop takes the wall line's heading in degrees as its yaw.
                Vector3 offsetpos = new Vector3(0, ang, 0);


                var scl = Random.Range(0.3f, 1f);

                Vector3 randscale = new Vector3(scl, scl, scl);
                DropProp(rr, newpos, offsetpos, randscale);

            }
        }
    }
}
