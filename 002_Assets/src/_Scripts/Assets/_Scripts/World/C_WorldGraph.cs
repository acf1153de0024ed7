/*
 * Builds an island map as a Voronoi graph. Init takes the cell size and world size from the world
 * definition or the island template and derives the seed spacing. Regenerate then scatters typed
 * seed points on a jittered, staggered grid, and lets biome and village routines add roads,
 * canals, churches and keeps and clear space around large regions. It triangulates the seeds
 * incrementally (Bowyer–Watson) and turns each triangle's circumcentre into a Voronoi corner at
 * the same index, from which cell corner loops, shared edges, neighbours and corner-to-edge links
 * follow. Sea and shore cells are marked against a wavy coastline, corners get noise heights
 * shaped by the biome, and boat landings are flattened into the sea, all inside m_Data, with
 * m_Done set only at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_WorldGraph : MonoBehaviour
{


    /// <summary>
    /// Created anew by Init; Regenerate only adds to it and never clears it, so each fresh graph
    /// needs Init before Regenerate.
    /// </summary>
    public C_WorldGraphData m_Data;				     //stores all the regions points etc during setup, is passed to the Level

    /// <summary>
    /// Supplies CellSize, WorldSize and RegionWobble to Init, so it must be assigned before Init
    /// runs.
    /// </summary>
    public S_WorldDefinition m_WorldDefinition;								//settings injected via JSON

    //These Are Settings Which are read in from the Island Template
    public int m_DesiredCellSize;							               // in metres
    /// <summary>
    /// Seeds per side, set by Init as the integer quotient of boundary size over cell size, with 10
    /// used when that quotient is 0.
    /// </summary>
    private int m_NumPerSide;
    /// <summary>
    /// Distance between grid seeds: boundary size divided by m_NumPerSide. Road steps, canal steps,
    /// grid spacings and clearance radii all scale from it.
    /// </summary>
    public float m_CellSpacing;
    /// <summary>
    /// Jitter as a percentage of m_CellSpacing: each grid seed moves by up to spacing * percent /
    /// 100 on each axis.
    /// </summary>
    public float m_WigglePercent;

    //these are just for debugging and to allow testing of new stuff
    public bool m_ShowVoronoi;
    /// <summary>
    /// Draws every Delaunay triangle in cyan at world height 1.
    /// </summary>
    public bool m_ShowDelauny;
    private bool m_ShowSegments;


    //and finally some extra features to be used by some the biomes
    [HideInInspector]
    public float m_BoundarySize = 1024;			            // metres
    /// <summary>
    /// Ends of the industrial canal line, written by MakeIndustrialCanals. MakeRoadsIndustrial
    /// places its roads relative to them, and SetCornerHeights lowers ground along the line while
    /// m_CanalPointA is not zero.
    /// </summary>
    public Vector2 m_CanalPointA = Vector2.zero;
    public Vector2 m_CanalPointB = Vector2.zero;
    /// <summary>
    /// Position of the first keep, set by the castle routines. For biome 4, SetCornerHeights raises
    /// ground within a sixteenth of the boundary size around it.
    /// </summary>
    public Vector2 m_KeepPoint = Vector2.zero;
    /// <summary>
    /// Integer from 2 to 6, drawn at the start of each Regenerate. IsPointOnLand and
    /// SetCornerHeights both multiply the angle around the map centre by it, so land tests and
    /// heights agree on one coastline.
    /// </summary>
    private float m_CoastFrequency;                                     //waves in the coastline, drawn once per island
    /// <summary>
    /// When set and m_TestWorld2 is off, FindSeaCells types the sea cells.
    /// </summary>
    public bool m_MakeIsland;
    /// <summary>
    /// Same gate; FindShoreCells then needs the sea types from the step before it.
    /// </summary>
    public bool m_MarkShore;
    public bool m_MakeAstar;

    public bool m_LODActive;
    /// <summary>
    /// Replaces the whole seed grid with a single BaseCamp seed at the grid centre.
    /// </summary>
    public bool m_TestWorld;
    /// <summary>
    /// Unjittered grid typed WalledField plus a central Village; sea and shore marking are skipped
    /// for it.
    /// </summary>
    public bool m_TestWorld2;
    /// <summary>
    /// False while Regenerate runs and true once it has finished, so other code can poll for a
    /// complete graph.
    /// </summary>
    public bool m_Done;

    //accessible singleton instance
    public static C_WorldGraph m_Instance { get; private set; }
    #region Instance

    /// <summary>
    /// Registers this component as m_Instance. If several instances exist, the last one to wake
    /// replaces the others.
    /// </summary>
    void Awake()
    {
        m_Instance = this;
    }

    #endregion

    /// <summary>
    /// Resets m_Data and resolves sizing, taking world definition values first and then the
    /// template's cell size and wobble when C_ChangeIslands exists. Example: a boundary of 1024 and
    /// a cell size of 100 give m_NumPerSide 10 and m_CellSpacing 102.4.
    /// </summary>
    public void Init()
    {
        m_Data = new C_WorldGraphData();

        //at this point we can connect to the Island Template (if one is there) and tweak some further variables
        m_DesiredCellSize = m_WorldDefinition.CellSize;              //these are the default values  (to allow testing on the mainmenu scene)
        // Boundary size always comes from the world definition; the template only overrides cell
        // size and wobble.
        m_BoundarySize = (float)m_WorldDefinition.WorldSize;
        m_WigglePercent = (float)m_WorldDefinition.RegionWobble;

        if (C_ChangeIslands.m_Instance != null)
        {
            Debug.Log("Reading some values from template file");
            m_DesiredCellSize = C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BasicCellSize;
            m_WigglePercent = C_ChangeIslands.m_Instance.m_IslandTemplateData.m_RegionWobble;
        }
        else
        {
            // Without an island template, the world definition values stand and only a message is
            // logged.
            Debug.Log("无法读取模板文件");
        }

        // The floor of 10 also keeps the division below away from zero.
        if (m_DesiredCellSize < 10)
            m_DesiredCellSize = 10;

        if (m_BoundarySize == 0.0f)
            m_BoundarySize = 512.0f;

        // The cast binds to m_BoundarySize before dividing, so this is integer division: 1024 /
        // 300 gives 3, not 3.41.
        m_NumPerSide = (int)m_BoundarySize / m_DesiredCellSize;
        // Happens when the cell size exceeds the boundary, for example 600 on 512; 10 seeds per
        // side are then used.
        if (m_NumPerSide == 0)
            m_NumPerSide = 10;

        // Spacing is a float, so the seeds span the full boundary even when the integer division
        // dropped a remainder: 1024 / 3 gives 341.33.
        m_CellSpacing = m_BoundarySize / m_NumPerSide;
    }


    /// <summary>
    /// Runs the whole generation pass on the m_Data made by Init. The order is seeds, biome extras,
    /// triangulation, corners, cell topology, sea and shore types, heights and then boat landings.
    /// Each step reads indices or types set by the earlier ones, so the order below can't be
    /// rearranged.
    /// </summary>
    public void Regenerate()
    {
        m_Done = false;
        // The int overload of Random.Range excludes the maximum, so this gives 2 to 6. It is drawn
        // before any land test, so every IsPointOnLand call in this pass sees the same coast.
        m_CoastFrequency = Random.Range(2, 7);

        C_Point p;
        C_VoronoiCell cell;
        int i;

        //generate a series of regularly placed points upon which the voronoi graph will be based
        float offset = m_CellSpacing;
        // Jitter bound: with spacing 102.4 and wobble 20, the offset is 20.48, so each seed moves
        // up to ±20.48 on each axis.
        offset /= 100.0f;
        offset *= m_WigglePercent;
        float offsetx;
        float scaleOffset;
        float sidePurge;

        // Half a spacing staggers the even rows, and a quarter spacing shifts every seed in X.
        // With spacing 102.4 these are 51.2 and 25.6.
        scaleOffset = m_CellSpacing / 2.0f;
        sidePurge = scaleOffset / 2.0f;

        // Seeds are clamped to stay at least 5 inside the boundary on both axes.
        int range = 5;

        if (m_TestWorld == true)
        {
            //just to allow testing of new region types
            p = new C_Point();
            // m_NumPerSide / 2 is integer division done before the multiply: with 10 per side and
            // spacing 102.4 this gives 5 * 102.4 = 512.
            p.X = m_NumPerSide / 2;
            p.X *= m_CellSpacing;
            p.Y = p.X;
            p.type = C_RegionManager.m_Instance.FindType("BaseCamp");
            // Clearance runs before the seed is added, so it can only remove other seeds; here the
            // list is still empty.
            SetPointClearance(p);
            m_Data.m_PointList.Add(p);
        }
        else if (m_TestWorld2)
        {
            for (i = 0; i < m_NumPerSide; i++)
            {
                for (int j = 0; j < m_NumPerSide; j++)
                {
                    p = new C_Point(i * m_CellSpacing, j * m_CellSpacing);
                    offsetx = j;
                    // Rows with even j get the half-spacing shift in X, so alternate rows sit
                    // offset like brickwork.
                    if (offsetx % 2 == 0)
                        offsetx = scaleOffset;
                    else
                        offsetx = 0.0f;
                    p.X += offsetx;
                    p.X += sidePurge;
                    p.Y += scaleOffset;
                    p.type = C_RegionManager.m_Instance.PickType();
                    // The type from PickType is replaced, so every seed of this test grid is
                    // WalledField.
                    p.type = C_RegionManager.m_Instance.FindType("WalledField");
                    if (p.X < range)
                        p.X = range;
                    else if (p.X > m_BoundarySize - range)
                        p.X = m_BoundarySize - range;

                    if (p.Y < range)
                        p.Y = range;
                    else if (p.Y > m_BoundarySize - range)
                        p.Y = m_BoundarySize - range;

                    m_Data.m_PointList.Add(p);
                }
            }
           
            p = new C_Point();
            p.X = m_NumPerSide / 2;
            p.X *= m_CellSpacing;
            p.Y = p.X;
            p.type = C_RegionManager.m_Instance.FindType("Village");
            SetPointClearance(p);
            m_Data.m_PointList.Add(p);
        }
        else
        {
            for (i = 0; i < m_NumPerSide; i++)
            {
                for (int j = 0; j < m_NumPerSide; j++)
                {
                    // Grid position plus independent jitter on each axis. Trace for i 0, j 0,
                    // spacing 102.4 and wobble 20: X = 76.8 ± 20.48 (after adding 51.2 and 25.6)
                    // and Y = 51.2 ± 20.48.
                    p = new C_Point((i * m_CellSpacing + Random.Range(-offset, offset)), (j * m_CellSpacing + Random.Range(-offset, offset)));
                    offsetx = j;
                    if (offsetx % 2 == 0)
                        offsetx = scaleOffset;
                    else
                        offsetx = 0.0f;
                    p.X += offsetx;
                    p.X += sidePurge;
                    p.Y += scaleOffset;
                    // The region manager chooses the type. Clearance by later churches or roads
                    // may still remove this seed.
                    p.type = C_RegionManager.m_Instance.PickType();

                    if (p.X < range)
                        p.X = range;
                    else if (p.X > m_BoundarySize - range)
                        p.X = m_BoundarySize - range;

                    if (p.Y < range)
                        p.Y = range;
                    else if (p.Y > m_BoundarySize - range)
                        p.Y = m_BoundarySize - range;

                    m_Data.m_PointList.Add(p);
                }
            }

            // This path reads C_ChangeIslands.m_Instance without a null check, so the template
            // object must exist here. A non-zero m_ChurchType adds four Church seeds a quarter
            // boundary from the centre; on 1024 they land at (256,512), (768,512), (512,256) and
            // (512,768).
            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_ChurchType != 0)
            {
                //reserved for a cathedral ... this will be the ruins of the larger church on the island.
                float ex = m_BoundarySize / 2.0f;
                float street = m_BoundarySize / 4.0f;

                p = new C_Point();
                p.X = ex - street;
                p.Y = ex;
                p.type = C_RegionManager.m_Instance.FindType("Church");
                // Each church clears other seeds within its region's relative size times the
                // spacing, and is then added, so it keeps its place.
                SetPointClearance(p);
                m_Data.m_PointList.Add(p);


                p = new C_Point();
                p.X = ex + street;
                p.Y = ex;
                p.type = C_RegionManager.m_Instance.FindType("Church");
                SetPointClearance(p);
                m_Data.m_PointList.Add(p);


                p = new C_Point();
                p.X = ex;
                p.Y = ex - street;
                p.type = C_RegionManager.m_Instance.FindType("Church");
                SetPointClearance(p);
                m_Data.m_PointList.Add(p);

                p = new C_Point();
                p.X = ex;
                p.Y = ex + street;
                p.type = C_RegionManager.m_Instance.FindType("Church");
                SetPointClearance(p);
                m_Data.m_PointList.Add(p);
            }

            // Gives every seed whose region has a relative size above 1 room around itself. Count
            // is re-read on each pass, because clearance removes seeds from this list while the
            // loop runs.
            for ( i=0;i<m_Data.m_PointList.Count;i++)
            {
                SetPointClearance(m_Data.m_PointList[i]);
            }

            //the basic settings above are generic for each biome, these which define a biome extra points are added here...


            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_VillageType == 1)
            {
                // Village type 1 lays out hub-and-spoke clusters joined by roads.
                MakeRoadsClusters();
            }
            else if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_VillageType == 2)
            {
                // Canals must come first, because MakeRoadsIndustrial reads the m_CanalPointA and
                // m_CanalPointB that this call writes.
                MakeIndustrialCanals();
                MakeRoadsIndustrial();
            }

            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 2)
            {
                // Biome 2 adds a jittered grid of canal nodes joined by canals.
                MakeCanalsShakenGrid();
            }

            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 4)
            {
                // Biome 4 adds the keep ring and the earthwork ring, and sets m_KeepPoint, which
                // SetCornerHeights reads later.
                MakeCastleSpecificRegions();
            }

            // The base camp goes in last, at the grid centre of the centre island in biome 0.
            // ClearSurroundingPoints never removes BaseCamp seeds.
            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 0 && C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
            {
                p = new C_Point();
                p.X = m_NumPerSide / 2;
                p.X *= m_CellSpacing;
                p.Y = p.X;
                p.type = C_RegionManager.m_Instance.FindType("BaseCamp");
                SetPointClearance(p);
                m_Data.m_PointList.Add(p);
            }
        }
        // --------------------------------------------------------------------
        // copy all the points into a voronoi cell object
        // --------------------------------------------------------------------
        for (i = 0; i < m_Data.m_PointList.Count; i++)
        {
            // Cell i is built from seed i, so cell indices match the first cell-count entries of
            // the point list. Triangle vertex indices then name both a seed and a cell.
            p = m_Data.m_PointList[i];
            cell = new C_VoronoiCell(p.X, p.Y, p.type);
            m_Data.m_C_VoronoiCellList.Add(cell);
        }

        // --------------------------------------------------------------------
        // generate the triangle and vertex lists using the delauny triangulation algorithm
        // --------------------------------------------------------------------
        m_Data.m_TriangleList = Triangulate(m_Data.m_PointList);




        // --------------------------------------------------------------------
        // generate voronoi centres (corners) which are the shared points of the Voronoi Edges
        // --------------------------------------------------------------------
        for (i = 0; i < m_Data.m_TriangleList.Count; i++)
        {
            // One circumcentre per triangle, appended in triangle order, so corner k belongs to
            // triangle k; FindCellTriangles depends on that match. Triangulate has appended three
            // enclosing vertices to m_PointList, so the point list is now three longer than the
            // cell list, and triangles that touch those vertices also yield corners.
            m_Data.m_VoronoiCornerList.Add(GetCentre(m_Data.m_PointList[m_Data.m_TriangleList[i].p1],
                                                  m_Data.m_PointList[m_Data.m_TriangleList[i].p2],
                                                  m_Data.m_PointList[m_Data.m_TriangleList[i].p3]));
        }


        // --------------------------------------------------------------------
        //find the neighbours of each voronoi cell
        // Will also create the voronoi edges as needed
        // --------------------------------------------------------------------
        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            // Builds each cell's ordered corner loop and its edges. The shared edge list grows
            // cell by cell, and CheckEdge reuses an edge that a neighbour already created.
            FindCellTriangles(i);
        }



        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            // Runs in a separate loop because neighbours are found by matching edge indices, which
            // needs every cell's edge list to be complete.
            FindCellNeighbours(i);
        }


        for (i = 0; i < m_Data.m_VoronoiCornerList.Count; i++)
        {
            // Links each corner to the edges that touch it, again after all edges exist.
            FindEdgesConnectedToCorners(i);
        }

        // --------------------------------------------------------------------
        // find the centrepoint of each voronoi cell. We find it by average
        // the corners of the cell (thus retaining the shape of the cell).
        // --------------------------------------------------------------------
        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            // FindSeaCells tests these centres against the coastline, so they must be computed
            // first.
            m_Data.m_C_VoronoiCellList[i].CalculateTrueCentre();
        }

        // Test world 2 keeps every cell as its seed typed it.
        if (!m_TestWorld2)
        {

            if (m_MakeIsland == true)
                FindSeaCells();

            if (m_MarkShore == true)
                FindShoreCells();
        }

        // --------------------------------------------------------------------
        // set the height value of each voronoi edge corner
        // alter surrounding cells / corners, depending on region, eg level for base
        // --------------------------------------------------------------------
        SetCornerHeights();


        // --------------------------------------------------------------------
        // optional extra cells to change the island arrangement
        // --------------------------------------------------------------------
        if (m_Data.m_IslandName == "Centre")
        {
            // Landings come after SetCornerHeights, because DropBoat sets corner and centre
            // heights to 0 and the height pass would overwrite them. Direction 1 is high Y, 2 is
            // low Y, 3 is high X and 4 is low X; the Centre island gets all four.
            DropBoat(1);
            DropBoat(2);
            DropBoat(3);
            DropBoat(4);
        }
        else if (m_Data.m_IslandName == "North")
        {
            DropBoat(2);
        }
        else if (m_Data.m_IslandName == "South")
        {
            DropBoat(1);
        }
        else if (m_Data.m_IslandName == "East")
        {
            DropBoat(4);
        }
        else if (m_Data.m_IslandName == "West")
        {
            DropBoat(3);
        }

        // --------------------------------------------------------------------
        // finally output some basic headline data..
        // --------------------------------------------------------------------
        Debug.Log("NumPoints=" + m_Data.m_PointList.Count);
        Debug.Log("NumTris=" + m_Data.m_TriangleList.Count);
        Debug.Log("NumCentres=" + m_Data.m_VoronoiCornerList.Count);
        Debug.Log("NumEdges=" + m_Data.m_VoronoiEdgeList.Count);
        Debug.Log("NumCells=" + m_Data.m_C_VoronoiCellList.Count);


        m_Done = true;

    }


    /// <summary>
    /// Turns one sea cell into a landing for direction dir. Candidates are sea cells whose centre
    /// lies in the outer fifth of the map on that side and within a fifth of the boundary of the
    /// middle along the other axis; the candidate nearest the island wins. Example on 1024 for dir
    /// 1: centre Y above 819.2 and X between 307.2 and 716.8, then the smallest Y is chosen.
    /// </summary>
    public void DropBoat(int dir)
    {

        int seatype = C_RegionManager.m_Instance.FindType("Sea");
        float land = m_BoundarySize / 5.0f;
        float center = m_BoundarySize / 2.0f;
        float offset = m_BoundarySize / 5.0f;

        List<int> cells = new List<int>();

        // decide where we are dropping the beach
        for (int i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            if (m_Data.m_C_VoronoiCellList[i].m_Type == C_RegionManager.m_Instance.FindType("Sea"))
            {
                if (dir == 1 && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y > (m_BoundarySize - land) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X > (center - offset) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X < (center + offset))
                {
                    cells.Add(i);
                }

                if (dir == 2 && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y < (land) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X > (center - offset) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X < (center + offset))
                {
                    cells.Add(i);
                }

                if (dir == 3 && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X > (m_BoundarySize - land) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y > (center - offset) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y < (center + offset))
                {
                    cells.Add(i);
                }

                if (dir == 4 && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X < (land) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y > (center - offset) && m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y < (center + offset))
                {
                    cells.Add(i);
                }
            }
        }

        // Without a candidate the method logs the direction and returns with nothing changed.
        if (cells.Count == 0)
        {
            Debug.Log("无船只可到达的海岸" + dir);
            return;
        }

        int index;
        int start = cells[0];
        // Keeps the innermost candidate: lowest Y for 1, highest Y for 2, lowest X for 3 and
        // highest X for 4. Ties keep the earlier index, starting from cells[0].
        for (int i = 0; i < cells.Count; i++)
        {
            index = cells[i];
            if (dir == 1 && (m_Data.m_C_VoronoiCellList[index].m_CentrePoint.Y < m_Data.m_C_VoronoiCellList[start].m_CentrePoint.Y))
                start = index;

            if (dir == 2 && (m_Data.m_C_VoronoiCellList[index].m_CentrePoint.Y > m_Data.m_C_VoronoiCellList[start].m_CentrePoint.Y))
                start = index;

            if (dir == 3 && (m_Data.m_C_VoronoiCellList[index].m_CentrePoint.X < m_Data.m_C_VoronoiCellList[start].m_CentrePoint.X))
                start = index;

            if (dir == 4 && (m_Data.m_C_VoronoiCellList[index].m_CentrePoint.X > m_Data.m_C_VoronoiCellList[start].m_CentrePoint.X))
                start = index;
        }

        int c = m_Data.m_C_VoronoiCellList[start].m_EdgeIndexes.Count;

        // FindSeaCells gave every edge of a sea cell the sea type, so this sets both corners of
        // each edge of the chosen cell to height 0.
        for (int i = 0; i < c; i++)
        {
            int edgeN = m_Data.m_C_VoronoiCellList[start].m_EdgeIndexes[i];
            if (m_Data.m_VoronoiEdgeList[edgeN].type == seatype)
            {
                int index2 = m_Data.m_C_VoronoiCellList[start].m_EdgeIndexes[i];
                int c1 = m_Instance.m_Data.m_VoronoiEdgeList[index2].p1;
                m_Data.m_VoronoiCornerList[c1].Height = 0.0f;
                c1 = m_Instance.m_Data.m_VoronoiEdgeList[index2].p2;
                m_Data.m_VoronoiCornerList[c1].Height = 0.0f;
            }
        }
        // Only the cell type changes here; its edges keep the sea type.
        if (dir == 1)
            m_Data.m_C_VoronoiCellList[start].m_Type = C_RegionManager.m_Instance.FindType("BoatN");
        else if (dir == 2)
            m_Data.m_C_VoronoiCellList[start].m_Type = C_RegionManager.m_Instance.FindType("BoatS");
        else if (dir == 3)
            m_Data.m_C_VoronoiCellList[start].m_Type = C_RegionManager.m_Instance.FindType("BoatE");
        else if (dir == 4)
            m_Data.m_C_VoronoiCellList[start].m_Type = C_RegionManager.m_Instance.FindType("BoatW");

        m_Data.m_C_VoronoiCellList[start].m_CentrePoint.Height = 0.0f;
    }

    /// <summary>
    /// Lays a line of whichRegionForRoad seeds from start toward end, one every 1.5 spacings, each
    /// flanked left and right at sideoffset by PickMinorType(sidetype) seeds. Nothing happens
    /// unless both ends pass IsPointOnLand. A first walk clears existing seeds around each step,
    /// and only a second walk adds the new ones, so the road never clears its own seeds. Walking
    /// stops once at most one step remains, and the second walk is capped at 51 steps.
    /// </summary>
    public void TryDropRoad3(Vector2 start, Vector2 end, string whichRegionForRoad, float sideoffset, int sidetype)
    {
        // we drop a series of regions along the line, 1.5 cell sizes apart, for the road.
        // if we are blocked we stop dropping, but may try again from another point
        // next, we drop one region alongside this track on the right, and one on the left
        // potentially these sides could be built ad more roads, start with fields etc

        float desiredDist = m_CellSpacing * 1.0f;
        // Step and stop margin both equal 1.5 spacings. Trace with spacing 102.4 along a 600 long
        // line: the step is 153.6, steps land at 153.6, 307.2 and 460.8 from start, and the loop
        // ends with 139.2 left.
        desiredDist = m_CellSpacing * 1.5f;
        float margin = desiredDist;

        float sideOffset = 15;		                        //to allow us to place two houses along the road
        sideOffset = sideoffset;

        int maxpoints = 0;

        // If start equals end, dir is zero and dist is 0, which is below the margin, so neither
        // walk runs.
        Vector2 dir = end - start;
        Vector2 iter = start;

        float dist = (float)dir.magnitude;
        dir.Normalize();        //unit vector
        dir *= desiredDist;
        C_Point p2 = new C_Point(start.x, start.y);
        // An endpoint off the coast stops the whole road, including the clearing walk.
        if (!IsPointOnLand(p2) == true)
        {
            return;
        }

        p2 = new C_Point(end.x, end.y);
        if (!IsPointOnLand(p2) == true)
        {
            return;      // return what we have so far. Will still try for a waypoint, just won't have anything to link it with
        }

        C_Point pn, pp;

        // Angle measured from the +Y axis, so sin(orient) is the unit x and cos(orient) the unit
        // y. Adding 90 degrees below makes the flank offset (y, -x) times the side distance, a
        // perpendicular. Example: a road heading +X with side offset 15 puts one flank 15 below in
        // Y and the other 15 above.
        float orient = Mathf.Atan2(dir.x, dir.y);
        float offsetRadian = Mathf.PI / 2.0f;    //90 degrees

        float offsetx, offsety, x, y;      //because we might alter the x/y slightly to be a bit more random
        // Road seeds wander by up to an eighth of the step on each axis; the clearing walk uses
        // the exact positions.
        float xyWobble = desiredDist / 8.0f;                    // we might alter the x/y slightly to be a bit more random

        int tyepindex = C_RegionManager.m_Instance.FindType(whichRegionForRoad);

        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;

            // Clearing uses truncated integer coordinates. A seed exactly at that spot survives,
            // because ClearSurroundingPoints skips distance 0.
            p2 = new C_Point((int)iter.x, (int)iter.y);
            if (IsPointOnLand(p2) == true)
            {
                ClearSurroundingPoints((int)iter.x, (int)iter.y, desiredDist);
            }

            dist = Vector2.Distance(iter, end);
        }

        iter = start;
        dist = Vector2.Distance(start, end);
        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;
            x = iter.x; y = iter.y;
            x += Random.Range(-xyWobble, xyWobble);
            y += Random.Range(-xyWobble, xyWobble);
            p2 = new C_Point(x, y);
            // Only the road seed is tested for land; both flank seeds are added wherever the
            // offset puts them.
            if (IsPointOnLand(p2) == true)
            {
                p2.type = tyepindex;
                m_Data.m_PointList.Add(p2);


                offsetx = x; offsety = y;

                // we now need to work left or right from this line... we trace where the line is pointing, go 90 degrees
                offsetx += sideOffset * Mathf.Sin(orient + offsetRadian);
                offsety += sideOffset * Mathf.Cos(orient + offsetRadian);

                pn = new C_Point(offsetx, offsety);
                pn.type = C_RegionManager.m_Instance.PickMinorType(sidetype);
                m_Data.m_PointList.Add(pn);

                offsetx = x; offsety = y;
                // we now need to work left or right from this line... we trace where the line is pointing, go -90 degrees
                offsetx -= sideOffset * Mathf.Sin(orient + offsetRadian);
                offsety -= sideOffset * Mathf.Cos(orient + offsetRadian);

                pp = new C_Point(offsetx, offsety);
                pp.type = C_RegionManager.m_Instance.PickMinorType(sidetype);
                m_Data.m_PointList.Add(pp);

            }
            // The cap counts every step, on land or not.
            maxpoints++;
            if (maxpoints > 50)
                break;

            dist = Vector2.Distance(iter, end);
        }
    }

    /// <summary>
    /// Picks a random straight canal across the whole map, stores its ends in m_CanalPointA and
    /// m_CanalPointB, clears seeds along it, and then lays IndCanal seeds every two spacings with
    /// flanks 15 to each side. Unlike TryDropRoad3 it doesn't test the ends; seeds are only placed
    /// where the line crosses land.
    /// </summary>
    private void MakeIndustrialCanals()
    {
        float center = m_BoundarySize / 2.0f;
        float offset = m_BoundarySize / 3.0f;

        // The int overload gives 0 to 3. x1 lies in the lower half and x2 in the upper half, so 0
        // runs from the low-Y edge to the high-Y edge, 1 climbs from left to right, and 2 or 3
        // descend from left to right. Example on 1024 with s 1, x1 300 and x2 700: (0,300) to
        // (1024,700).
        int s = Random.Range(0, 4);
        float x1 = Random.Range(0, center);
        float x2 = center + Random.Range(0, center);

        Vector2 start = new Vector2(512.0f, 0.0f);
        Vector2 end = new Vector2(512.0f, 1024.0f);

        if (s == 0)
        {
            start = new Vector2(x1, 0.0f);
            end = new Vector2(x2, m_BoundarySize);
        }
        else if (s == 1)
        {
            start = new Vector2(0.0f, x1);
            end = new Vector2(m_BoundarySize, x2);
        }
        else if (s == 2)
        {
            start = new Vector2(0.0f, x2);
            end = new Vector2(m_BoundarySize, x1);
        }

        else if (s == 3)
        {
            start = new Vector2(0.0f, x2);
            end = new Vector2(m_BoundarySize, x1);
        }

        m_CanalPointA = start;
        m_CanalPointB = end;


        // first, lets drop a shed ton of points to define the horz region where we do our canals

        float desiredDist = m_CellSpacing * 1.0f;
        // Two spacings per step keeps neighbouring canal seeds apart. The margin matches the step,
        // so the walk stops within one step of the end.
        desiredDist = m_CellSpacing * 2.0f;			        //stops primary path overlapping one another. 
        float margin = desiredDist;

        int maxpoints = 0;

        Vector2 dir = end - start;
        Vector2 iter = start;

        float dist = (float)dir.magnitude;
        dir.Normalize();        //unit vector
        dir *= desiredDist;
        C_Point p2, pn, pp;

        float orient = Mathf.Atan2(dir.x, dir.y);
        float offsetRadian = Mathf.PI / 2.0f;    //90 degrees

        float offsetx, offsety, x, y;      //because we might alter the x/y slightly to be a bit more random
        float xyWobble = desiredDist / 8.0f;                    // we might alter the x/y slightly to be a bit more random
        // A fixed 5 replaces the eighth-of-step wobble.
        xyWobble = 5;

        int cType = C_RegionManager.m_Instance.FindType("IndCanal");

        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;

            p2 = new C_Point((int)iter.x, (int)iter.y);
            if (IsPointOnLand(p2) == true)
            {
                ClearSurroundingPoints((int)iter.x, (int)iter.y, desiredDist);
            }

            dist = Vector2.Distance(iter, end);
        }

        iter = start;
        dist = Vector2.Distance(start, end);



        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;
            x = iter.x; y = iter.y;
            x += Random.Range(-xyWobble, xyWobble);
            y += Random.Range(-xyWobble, xyWobble);

            p2 = new C_Point(x, y);
            if (IsPointOnLand(p2) == true)
            {
                p2.type = cType;
                m_Data.m_PointList.Add(p2);


                offsetx = x; offsety = y;

                // we now need to work left or right from this line... we trace where the line is pointing, go 90 degrees
                offsetx += 15 * Mathf.Sin(orient + offsetRadian);
                offsety += 15 * Mathf.Cos(orient + offsetRadian);

                pn = new C_Point(offsetx, offsety);
                pn.type = C_RegionManager.m_Instance.FindType("IndCanalSide");
                // Random.Range(0,100) returns 0 to 99, so values above 70 (71 to 99) swap a flank
                // to a minor type 29 percent of the time.
                if (Random.Range(0, 100) > 70)
                {
                    pn.type = C_RegionManager.m_Instance.PickMinorType(1);
                }

                m_Data.m_PointList.Add(pn);

                offsetx = x; offsety = y;
                // decide to see if we also have a bulge on the other side of the road
                // we now need to work left or right from this line... we trace where the line is pointing, go -90 degrees
                offsetx -= 15 * Mathf.Sin(orient + offsetRadian);
                offsety -= 15 * Mathf.Cos(orient + offsetRadian);

                pp = new C_Point(offsetx, offsety);
                pp.type = C_RegionManager.m_Instance.FindType("IndCanalSide");
                if (Random.Range(0, 100) > 70)
                {
                    pp.type = C_RegionManager.m_Instance.PickMinorType(1);
                }


                m_Data.m_PointList.Add(pp);

            }
            maxpoints++;
            if (maxpoints > 50)
                break;

            dist = Vector2.Distance(iter, end);
        }
    }


    /// <summary>
    /// Drops a 4 by 4 grid of Pool nodes six spacings apart around the centre, each jittered by up
    /// to half that spacing. Neighbouring nodes are linked with TryDropCanal, and the on-land nodes
    /// are then added with clearance. The nodes join m_PointList after the canals, so canal
    /// clearing can't remove them. Example with spacing 51.2: grid spacing 306, jitter ±153, and
    /// rows start at 512 - 612 = -100, giving -100, 206, 512 and 818 before jitter.
    /// </summary>
    private void MakeCanalsShakenGrid()
    {
        int i, j, x, y;


        int gridsize = 4;
        int halfgrid = gridsize / 2;
        int gridSpacing = (int)m_BoundarySize / gridsize;

        // (int) truncates the spacing before the multiply: 102.4 becomes 102, giving 612.
        gridSpacing = (int)m_CellSpacing * 6;			//allows us to keep all the regions off the canals and intersections


        int centre = (int)m_BoundarySize / 2;

        int rType = C_RegionManager.m_Instance.FindType("Village");
        int rType2 = C_RegionManager.m_Instance.FindType("VillageRuined");
        int rType3 = C_RegionManager.m_Instance.FindType("Pool");			//the nodes

        int numNodes = gridsize * gridsize;



        int startIndex = m_Data.m_PointList.Count;

        int halfNode = gridSpacing / 2;

        if (halfNode > gridSpacing)
            halfNode = gridSpacing;                 // to stop nodes being places too close together and invalidating the graph

        C_Point[,] pnt = new C_Point[gridsize, gridsize];

        centre -= (halfgrid * gridSpacing);

        // drop a grid of points
        for (i = 0; i < gridsize; i++)
        {
            for (j = 0; j < gridsize; j++)
            {
                x = i * gridSpacing;
                x += centre;
                // With int bounds the upper limit is excluded, so jitter runs from -halfNode to
                // halfNode - 1.
                x += Random.Range(-halfNode, halfNode);

                y = j * gridSpacing;
                y += centre;
                y += Random.Range(-halfNode, halfNode);

                pnt[i, j] = new C_Point(x, y);
                pnt[i, j].type = rType3;
                Debug.Log("添加运河枢纽于" + x + " " + y);
            }
        }

        Vector2 pointA, pointB;
        // Only nodes with i and j below 3 are used as a start; each tries a link to the next node
        // along i and to the next along j.
        for (i = 0; i < gridsize - 1; i++)
        {
            for (j = 0; j < (gridsize - 1); j++)
            {
                pointA = new Vector2(pnt[i, j].X, pnt[i, j].Y);
                pointB = new Vector2(pnt[i + 1, j].X, pnt[i + 1, j].Y);

                // Values 21 to 99 pass, so each link is tried 79 percent of the time; TryDropCanal
                // drops it anyway when either node is off land.
                if (Random.Range(0, 100) > 20)
                {
                    TryDropCanal(pointA, pointB);
                }

                pointB = new Vector2(pnt[i, j + 1].X, pnt[i, j + 1].Y);

                if (Random.Range(0, 100) > 20)
                {
                    TryDropCanal(pointA, pointB);
                }
            }
        }
        // drop Farms around the nodes
        for (i = 0; i < gridsize; i++)
        {
            for (j = 0; j < gridsize; j++)
            {
                // Off-land nodes are discarded, so no Pool seed lands in the sea.
                if (IsPointOnLand(pnt[i, j]) == true)
                {
                    // now lets make the land around it a bit free of scenics
                    SetPointClearance(pnt[i, j]);
                    m_Data.m_PointList.Add(pnt[i, j]);
                }
            }
        }
    }

    /// <summary>
    /// Same two-walk scheme as TryDropRoad3 with fixed choices: Canal seeds every 1.5 spacings,
    /// flanks 15 to either side from PickMinorType(1), and nothing at all when either end is off
    /// land.
    /// </summary>
    public void TryDropCanal(Vector2 start, Vector2 end)
    {
        // first, lets drop a shed ton of points to define the horz region where we do our canals

        float desiredDist = m_CellSpacing * 1.0f;
        desiredDist = m_CellSpacing * 1.5f;
        float margin = desiredDist;

        int maxpoints = 0;

        Vector2 dir = end - start;
        Vector2 iter = start;

        float dist = (float)dir.magnitude;
        dir.Normalize();        //unit vector
        dir *= desiredDist;
        C_Point p2 = new C_Point(start.x, start.y);
        // The empty branch means the method continues only when start is on land.
        if (IsPointOnLand(p2) == true)
        {
        }
        else
        {
            return;
        }

        p2 = new C_Point(end.x, end.y);
        if (IsPointOnLand(p2) == true)
        {

        }
        else
        {
            return;      // return what we have so far. Will still try for a waypoint, just won't have anything to link it with
        }
        C_Point pn, pp;

        float orient = Mathf.Atan2(dir.x, dir.y);
        float offsetRadian = Mathf.PI / 2.0f;    //90 degrees

        float offsetx, offsety, x, y;      //because we might alter the x/y slightly to be a bit more random
        float xyWobble = desiredDist / 8.0f;                    // we might alter the x/y slightly to be a bit more random

        int cType = C_RegionManager.m_Instance.FindType("Canal");

        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;

            p2 = new C_Point((int)iter.x, (int)iter.y);
            if (IsPointOnLand(p2) == true)
            {
                ClearSurroundingPoints((int)iter.x, (int)iter.y, desiredDist);
            }

            dist = Vector2.Distance(iter, end);
        }

        iter = start;
        dist = Vector2.Distance(start, end);
        while (dist > margin)
        {
            // plot some points along this line and check to see if there is anything in the way
            iter += dir;
            x = iter.x; y = iter.y;
            x += Random.Range(-xyWobble, xyWobble);
            y += Random.Range(-xyWobble, xyWobble);

            p2 = new C_Point(x, y);
            if (IsPointOnLand(p2) == true)
            {
                p2.type = cType;
                m_Data.m_PointList.Add(p2);


                offsetx = x; offsety = y;

                // we now need to work left or right from this line... we trace where the line is pointing, go 90 degrees
                offsetx += 15 * Mathf.Sin(orient + offsetRadian);
                offsety += 15 * Mathf.Cos(orient + offsetRadian);

                pn = new C_Point(offsetx, offsety);
                pn.type = C_RegionManager.m_Instance.PickMinorType(1);
                m_Data.m_PointList.Add(pn);

                offsetx = x; offsety = y;
                // decide to see if we also have a bulge on the other side of the road
                // we now need to work left or right from this line... we trace where the line is pointing, go -90 degrees
                offsetx -= 15 * Mathf.Sin(orient + offsetRadian);
                offsety -= 15 * Mathf.Cos(orient + offsetRadian);

                pp = new C_Point(offsetx, offsety);
                pp.type = C_RegionManager.m_Instance.PickMinorType(1);
                m_Data.m_PointList.Add(pp);

            }
            maxpoints++;
            if (maxpoints > 50)
                break;

            dist = Vector2.Distance(iter, end);
        }
    }

    /// <summary>
    /// Places three VillageIndustrial seeds on the far side of the map centre from the canal and
    /// joins them with two roads. The hub sits 150 from the centre, along the direction from the
    /// canal midpoint to the centre, and the other two sit 210 either side of the hub, parallel to
    /// the canal. Example on 1024 with a canal from (0,700) to (1024,300): midpoint (512,500), hub
    /// (512,662), and outer seeds near (316.4,738.4) and (707.6,585.6).
    /// </summary>
    private void MakeRoadsIndustrial()
    {
        Vector2 center = m_CanalPointA + m_CanalPointB;
        center /= 2.0f;
        float bCenter = m_BoundarySize / 2.0f;
        Vector2 cCenter = new Vector2(bCenter, bCenter) - center;
        int regionType = C_RegionManager.m_Instance.FindType("VillageIndustrial");
        Vector2 centerPoint = new Vector2(bCenter, bCenter);
        float r = Vector2.Distance(cCenter, new Vector2(bCenter, bCenter));
        // If the canal midpoint is exactly the map centre, normalizing gives zero and the hub
        // stays at the centre.
        cCenter = cCenter.normalized;
        r = 150;
        centerPoint += cCenter * r;

        C_Point[] points = new C_Point[3];

        for (int i = 0; i < 3; i++)
        {
            points[i] = new C_Point();
            points[i].type = -1;
        }

        points[0].X = centerPoint.x;
        points[0].Y = centerPoint.y;
        points[0].type = regionType;


        Vector2 cCanal = m_CanalPointA - m_CanalPointB;
        cCanal = cCanal.normalized;
        points[1].X = centerPoint.x + (cCanal.x * 210.0f);
        points[1].Y = centerPoint.y + (cCanal.y * 210.0f);
        points[1].type = regionType;

        points[2].X = centerPoint.x - (cCanal.x * 210.0f);
        points[2].Y = centerPoint.y - (cCanal.y * 210.0f);
        points[2].type = regionType;

        Vector2 a, b;

        a = new Vector2(points[0].X, points[0].Y);
        b = new Vector2(points[1].X, points[1].Y);
        // Roads go in before the three seeds, so the roads' clearing walks can't remove them.
        TryDropRoad3(a, b, "Road", 15, 1);

        b = new Vector2(points[2].X, points[2].Y);
        TryDropRoad3(a, b, "Road", 15, 1);



        // Each seed clears space by its region size and is then added.
        for (int i = 0; i < 3; i++)
        {
            SetPointClearance(points[i]);
            m_Data.m_PointList.Add(points[i]);
        }

    }

    /// <summary>
    /// generates a few groups of farms/houses, each are joined to one another by a road
    /// the clusters are placed at equal distance left/right around the map, and facing randomly left/right
    /// thos give a bit of interesting variation to the levelz
    /// </summary>
    private void MakeRoadsClusters()
    {
        // Three clusters sit 120 degrees apart around the centre, starting at a random angle in
        // [0, π). Each cluster is a hub at radius boundary/7 plus two outer seeds 180 to 209
        // farther out, turned 0.5 to 0.8 radians to either side of the hub angle. Slot 3k is the
        // hub, slots 3k+1 and 3k+2 are the outer seeds, and type -1 marks a slot that is empty or
        // dropped.
        int maxClusters = 3;

        int x, y;

        int desiredCluster = 6;
        int halfCluster = desiredCluster / 2;
        int clusterSpacing = (int)m_BoundarySize / desiredCluster;
        clusterSpacing = (int)m_CellSpacing * 6;			//allows us to keep all the regions off the roads, also about 600m*600m for a jungle or megacity,600*600 for castle grounds,  about 1-2 base size for farm,
        int halfCluster2 = clusterSpacing / 2;

        //work out the middle of the map... we'll plot around this
        int centre = (int)m_BoundarySize / 2;

        // get out region types, which we switch for the huts/farms
        int regionType = C_RegionManager.m_Instance.FindType("Village");
        // Picks the industrial variant when the village type is 2.
        if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_VillageType == 2)
        {
            regionType = C_RegionManager.m_Instance.FindType("VillageIndustrial");
        }

        float inc = 2.0f * Mathf.PI;
        float orient = Random.Range(0.0f, Mathf.PI);

        // Hub radius is boundary/7, 146.3 on 1024. jinix is forced to 0, so the Random.Range(0,
        // jinix) terms add nothing.
        float min = m_BoundarySize / 7.0f;
        float jinix = min / 3.0f;
        jinix = 0.0f;

        inc /= maxClusters;				                // next spot on the dial

        // Ten slots, three per cluster plus one. Every slot starts at type -1, so untouched slots
        // are skipped at the end.
        C_Point[] points = new C_Point[maxClusters * 3 + 1];

        for (int i = 0; i < maxClusters * 3 + 1; i++)
        {
            points[i] = new C_Point();
            points[i].type = -1;
        }
        int index = 0;      //iterator

        int offset = 180; ;      //how far away the second n3rd cluster is.

        float radialOffset = 0.0f;

        for (int k = 0; k < maxClusters; k++)
        {
            index = k * 3;

            //because we have the thirdies at the front etc, we can end up with a third clishing on top of another house, so we pretend that the hosue is moved away...
            x = (int)((min + Random.Range(0.0f, jinix)) * Mathf.Cos(orient));
            y = (int)((min + Random.Range(0.0f, jinix)) * Mathf.Sin(orient));
            x += (int)m_BoundarySize / 2;
            y += (int)m_BoundarySize / 2;

            points[index] = new C_Point(x, y);
            points[index].type = regionType;

            offset = Random.Range(180, 210);

            radialOffset = Random.Range(0.5f, 0.8f);
            // Trace continued with offset 190 and radialOffset 0.6: radius 336.3 at angle -0.6
            // gives x 277 and y -189 after truncation, so the seed lands at (789, 323).
            x = (int)((min + offset + Random.Range(0.0f, jinix)) * Mathf.Cos(orient - radialOffset));
            y = (int)((min + offset + Random.Range(0.0f, jinix)) * Mathf.Sin(orient - radialOffset));
            x += (int)m_BoundarySize / 2;
            y += (int)m_BoundarySize / 2;

            points[index + 1] = new C_Point(x, y);
            points[index + 1].type = regionType;


            offset = Random.Range(180, 210);
            radialOffset = Random.Range(0.5f, 0.8f);

            x = (int)((min + offset + Random.Range(0.0f, jinix)) * Mathf.Cos(orient + radialOffset));
            y = (int)((min + offset + Random.Range(0.0f, jinix)) * Mathf.Sin(orient + radialOffset));
            x += (int)m_BoundarySize / 2;
            y += (int)m_BoundarySize / 2;

            points[index + 2] = new C_Point(x, y);
            points[index + 2].type = regionType;

            //we sometimes drop a house from the cluster. say 50 / 50
            if (Random.Range(0, 100) > 50)
                points[index + Random.Range(1, 2)].type = -1;

            //we check to make sure we are safely on the island before we allow these houses to stick it out..
            if (IsPointOnLand(points[index]) == false)
            {
                // Any slot off the coast is emptied; TryDropRoad3 would refuse it as an endpoint
                // too.
                points[index].type = -1;
            }

            if (IsPointOnLand(points[index + 1]) == false)
            {
                points[index + 1].type = -1;
            }

            if (IsPointOnLand(points[index + 2]) == false)
            {
                points[index + 2].type = -1;
            }

            // Advance by 2π/3 to the next cluster.
            orient += inc;
        }

        index = 0;

        Vector2 pointA, pointB;

        //drop a few vilages
        for (int i = 0; i < maxClusters; i++)
        {
            index = i * 3;
            pointA = new Vector2(points[index].X, points[index].Y);
            pointB = new Vector2(points[index + 1].X, points[index + 1].Y);
            // Roads run from hub to outer seed only while that outer seed is present. The hub
            // itself isn't checked here, but TryDropRoad3 rejects a hub that is off land.
            if (points[index + 1].type > -1)
                TryDropRoad3(pointA, pointB, "Road", 15, 1);

            pointB = new Vector2(points[index + 2].X, points[index + 2].Y);
            if (points[index + 2].type > -1)
                TryDropRoad3(pointA, pointB, "Road", 15, 1);
        }
        // linking roads
        if (Random.Range(0, 100) > 50)
        {
            pointA = new Vector2(points[0].X, points[0].Y);
            pointB = new Vector2(points[3].X, points[3].Y);
            // Hub-to-hub links each have a 49 percent chance (51 to 99) and need both hubs
            // present.
            if (points[0].type > -1 && points[3].type > -1)
                TryDropRoad3(pointA, pointB, "Road", 15, 1);
        }

        if (Random.Range(0, 100) > 50)
        {
            pointA = new Vector2(points[3].X, points[3].Y);
            pointB = new Vector2(points[6].X, points[6].Y);
            if (points[3].type > -1 && points[6].type > -1)
                TryDropRoad3(pointA, pointB, "Road", 15, 1);
        }

        if (Random.Range(0, 100) > 50)
        {
            pointA = new Vector2(points[6].X, points[6].Y);
            pointB = new Vector2(points[9].X, points[9].Y);
            if (points[6].type > -1 && points[9].type > -1)
                TryDropRoad3(pointA, pointB, "Road", 15, 1);
        }

        // Only present slots are cleared around and added; SetPointClearance needs a valid type
        // index, which -1 is not.
        for (int i = 0; i < maxClusters * 3 + 1; i++)
        {
            if (points[i].type != -1)
            {
                SetPointClearance(points[i]);
                m_Data.m_PointList.Add(points[i]);
            }
        }
    }

    /// <summary>
    /// Lays four spokes at 0, 90, 180 and 270 degrees around a point 60 to the right of the map
    /// centre. Each spoke has an inner seed at boundary/18 and an outer one at boundary/4, both
    /// VillageIndustrial, joined by one road. The body increments i a second time, so each pass
    /// fills two slots and four passes fill eight. Example on 1024 for the first spoke: inner (628,
    /// 512) and outer (828, 512).
    /// </summary>
    private void MakeRoadsShakenGrid()
    {
        int i, x, y;
        float offsetx, offsety;
        int maxNodes = 8;

        int rType = C_RegionManager.m_Instance.FindType("VillageIndustrial");

        int startIndex = m_Data.m_PointList.Count;

        C_Point[] points = new C_Point[maxNodes];

        float orient = 2.0f * Mathf.PI;
        float orient2 = 0.0f;

        float min = m_BoundarySize / 18.0f;
        float max = m_BoundarySize / 4.0f;
        float jinix = m_BoundarySize / 5.0f;
        jinix = 0.0f;

        // A quarter turn per spoke.
        orient /= 4;

        for (i = 0; i < maxNodes; i++)
        {
            offsetx = (min + Random.Range(0.0f, jinix)) * Mathf.Cos(orient2);
            offsety = (min + Random.Range(0.0f, jinix)) * Mathf.Sin(orient2);
            offsetx += m_BoundarySize / 2.0f;
            offsety += m_BoundarySize / 2.0f;
            offsetx += 60;
            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = rType;

            i++;

            offsetx = (max + Random.Range(0.0f, jinix)) * Mathf.Cos(orient2);
            offsety = (max + Random.Range(0.0f, jinix)) * Mathf.Sin(orient2);
            offsetx += m_BoundarySize / 2.0f;
            offsety += m_BoundarySize / 2.0f;
            offsetx += 60;
            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = rType;


            orient2 += orient;
        }

        Vector2 pointA, pointB;

        pointA = new Vector2(points[0].X, points[0].Y);
        pointB = new Vector2(points[1].X, points[1].Y);
        // Each road joins the inner and outer seed of one spoke, slots 2k and 2k+1.
        TryDropRoad3(pointA, pointB, "Road", 15.0f, 1);

        pointA = new Vector2(points[2].X, points[2].Y);
        pointB = new Vector2(points[3].X, points[3].Y);
        TryDropRoad3(pointA, pointB, "Road", 15.0f, 1);

        pointA = new Vector2(points[4].X, points[4].Y);
        pointB = new Vector2(points[5].X, points[5].Y);
        TryDropRoad3(pointA, pointB, "Road", 15.0f, 1);

        pointA = new Vector2(points[6].X, points[6].Y);
        pointB = new Vector2(points[7].X, points[7].Y);
        TryDropRoad3(pointA, pointB, "Road", 15.0f, 1);

        for (i = 0; i < maxNodes; i++)
        {
            SetPointClearance(points[i]);
            m_Data.m_PointList.Add(points[i]);
        }

    }

    /// <summary>
    /// Lays a 4 by 4 grid of Village seeds six spacings apart with up to a quarter spacing of
    /// jitter, joins neighbouring nodes by roads, and adds every node with clearance whether or not
    /// it is on land. Example with spacing 51.2: grid spacing 306 and jitter 76, and rows start at
    /// 512 - 612 + 153 = 53, giving 53, 359, 665 and 971 before jitter.
    /// </summary>
    private void MakeRoadsGrid()
    {
        int i, j, x, y;

        int gridsize = 4;
        int halfgrid = gridsize / 2;
        int gridSpacing = (int)m_BoundarySize / gridsize;

        gridSpacing = (int)m_CellSpacing * 6;			//allows us to keep all the regions off the roads, also about 600m*600m for a jungle or megacity,600*600 for castle grounds,  about 1-2 base size for farm,

        int centre = (int)m_BoundarySize / 2;

        int rType = C_RegionManager.m_Instance.FindType("Village");

        int numNodes = gridsize * gridsize;

        int startIndex = m_Data.m_PointList.Count;

        int halfCluster = gridSpacing / 2;

        int jitter = halfCluster / 2;
        if (jitter > halfCluster)
            jitter = halfCluster;

        C_Point[,] pnt = new C_Point[gridsize, gridsize];

        centre -= (halfgrid * gridSpacing);		//we want the settlements to be near one corner of the island, so the enemies wil be barracked near the entrance. Also, previously, the graph segments were too short and when checking the areas around a segment we would hit entirely differnt regions.
        centre += halfCluster;

        // drop a grid of points
        for (i = 0; i < gridsize; i++)
        {
            for (j = 0; j < gridsize; j++)
            {
                x = i * gridSpacing;
                x += centre;
                x += Random.Range(-jitter, jitter);

                y = j * gridSpacing;
                y += centre;
                y += Random.Range(-jitter, jitter);

                pnt[i, j] = new C_Point(x, y);
                pnt[i, j].type = rType;
                Debug.Log("添加村庄于" + x + " " + y);
            }
        }

        Vector2 pointA, pointB;
        // Links run from each node with i and j below 3 to the next node along i and along j;
        // TryDropRoad3 skips any link with an end in the sea.
        for (i = 0; i < gridsize - 1; i++)
        {
            for (j = 0; j < (gridsize - 1); j++)
            {
                pointA = new Vector2(pnt[i, j].X, pnt[i, j].Y);
                pointB = new Vector2(pnt[i + 1, j].X, pnt[i + 1, j].Y);

                TryDropRoad3(pointA, pointB, "Road", 15, 1);

                pointB = new Vector2(pnt[i, j + 1].X, pnt[i, j + 1].Y);

                TryDropRoad3(pointA, pointB, "Road", 15, 1);
            }
        }
        // drop Farms around the nodes
        for (i = 0; i < gridsize; i++)
        {
            for (j = 0; j < gridsize; j++)
            {
                // now lets make the land around it a bit free of scenics
                SetPointClearance(pnt[i, j]);
                m_Data.m_PointList.Add(pnt[i, j]);
            }
        }
    }

    /// <summary>
    /// Builds two rings. The first places six nodes a fifth of the boundary from the centre, 60
    /// degrees apart; nodes 0 and 3 are opposite keeps, and each of the others is a Village or a
    /// SentryTower. Roads join the six in a loop and also run straight between the keeps. The
    /// second ring puts six LookOutTower seeds a seventh of the boundary around node 0, joins them
    /// with EarthWork, and records node 0 as m_KeepPoint. On 1024 the first ring has radius 204.8 ±
    /// 20 and the tower ring 146.3.
    /// </summary>
    private void MakeCastleSpecificRegions()
    {
        Vector2 pointA, pointB;
        int x, y;
        float offsetx, offsety;

        int maxNodes = 6;
        int lookouttower = C_RegionManager.m_Instance.FindType("LookOutTower");
        int keepType = C_RegionManager.m_Instance.FindType("Keep");
        int villageType = C_RegionManager.m_Instance.FindType("Village");
        int sentryType = C_RegionManager.m_Instance.FindType("SentryTower");

        C_Point[] points = new C_Point[maxNodes];

        // this sets all our main start points... the outer points are done later

        float orient = 0.0f;

        float centerX = m_BoundarySize / 2.0f;
        float centerY = m_BoundarySize / 2.0f;
        float strayt = m_BoundarySize / 5.0f;						//this is the base/radius of the structures relative to the main keep

        float inc = 2.0f * Mathf.PI;

        inc /= maxNodes;
        // The int overload gives 0 to 4, so the ring starts at 0 to 240 degrees in 60 degree
        // steps.
        float offsetStart = Random.Range(0, 5);
        offsetStart *= inc;
        orient += offsetStart;

        int[] nodeType = new int[maxNodes];

        nodeType[0] = keepType;						//we allow two keeps so that we can affect the landscape /height map around both points
        nodeType[3] = keepType;

        // Values 51 to 99 pass, so each non-keep node is a Village 49 percent of the time and a
        // SentryTower otherwise.
        if (Random.Range(0, 100) > 50)
            nodeType[1] = villageType;
        else
            nodeType[1] = sentryType;

        if (Random.Range(0, 100) > 50)
            nodeType[2] = villageType;
        else
            nodeType[2] = sentryType;

        if (Random.Range(0, 100) > 50)
            nodeType[4] = villageType;
        else
            nodeType[4] = sentryType;

        if (Random.Range(0, 100) > 50)
            nodeType[5] = villageType;
        else
            nodeType[5] = sentryType;


        for (int i = 0; i < maxNodes; i++)
        {
            // X and Y draw separate radius jitters from -20 to 19, so the nodes don't lie exactly
            // on a circle.
            offsetx = (strayt + Random.Range(-20, 20)) * Mathf.Cos(orient);
            offsety = (strayt + Random.Range(-20, 20)) * Mathf.Sin(orient);
            offsetx += centerX;
            offsety += centerY;

            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = nodeType[i];
            orient += inc;
        }

        for (int i = 0; i < maxNodes; i++)
        {
            pointA = new Vector2(points[i].X, points[i].Y);
            if (i == maxNodes - 1)
                pointB = new Vector2(points[0].X, points[0].Y);
            else
                pointB = new Vector2(points[i + 1].X, points[i + 1].Y);
            // The last node links back to node 0 to close the loop. Offset 20 and sidetype 2 give
            // wider flanks with other minor types than the village roads.
            TryDropRoad3(pointA, pointB, "Road", 20, 2);
        }

        pointA = new Vector2(points[0].X, points[0].Y);       //from first keep to second keep
        pointB = new Vector2(points[3].X, points[3].Y);
        TryDropRoad3(pointA, pointB, "Road", 20, 2);


        // Ring nodes are added after their roads, so the roads' clearing walks can't remove them.
        for (int i = 0; i < maxNodes; i++)
        {
            SetPointClearance(points[i]);
            m_Data.m_PointList.Add(points[i]);
        }

        // OK, we should have the basic points down for the first pat of earthworks ..

        centerX = points[0].X;
        // The second ring centres on the first keep. The points array is reused, since the
        // first-ring seeds are already in m_PointList.
        centerY = points[0].Y;

        m_KeepPoint = new Vector2(centerX, centerY);						//store the first keep 

        orient = 0.0f;
        strayt = m_BoundarySize / 7.0f;						//this is the base/radius of the structures relative to the main keep


        for (int i = 0; i < maxNodes; i++)
        {
            // Random.Range(0, 1) with int bounds returns 0, so the towers sit exactly a seventh of
            // the boundary from the keep.
            offsetx = (strayt + Random.Range(0, 1)) * Mathf.Cos(orient);
            offsety = (strayt + Random.Range(0, 1)) * Mathf.Sin(orient);
            offsetx += centerX;
            offsety += centerY;

            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = lookouttower;
            orient += inc;
        }

        for (int i = 0; i < maxNodes; i++)
        {
            pointA = new Vector2(points[i].X, points[i].Y);
            if (i == maxNodes - 1)
                pointB = new Vector2(points[0].X, points[0].Y);
            else
                pointB = new Vector2(points[i + 1].X, points[i + 1].Y);
            TryDropRoad3(pointA, pointB, "EarthWork", 20, 2);
        }
        // Towers are added without SetPointClearance, so they don't clear space around themselves.
        for (int i = 0; i < maxNodes; i++)
        {
            m_Data.m_PointList.Add(points[i]);
        }
    }

    /// <summary>
    /// Castle layout with fixed positions. Two keeps are mirrored through the centre, an eighth of
    /// the boundary off it on both axes; a village and two sentry towers are placed from keep 2,
    /// and roads join them. A ring of five LookOutTowers around keep 1 is linked by EarthWork. On
    /// 1024 the keeps are at (640,640) and (384,384), the village at (384,600), and the sentries at
    /// (384,750) and (640,384).
    /// </summary>
    private void MakeCastleSpecificRegionsOld()
    {
        Vector2 pointA, pointB;
        int x, y;
        float offsetx, offsety;

        int maxNodes = 5;
        int villageType = C_RegionManager.m_Instance.FindType("LookOutTower");
        int startIndex = m_Data.m_PointList.Count;

        C_Point[] points = new C_Point[maxNodes];

        // this sets all our main start points... the outer points are done later

        float orient = 2.0f * Mathf.PI;
        float orient2 = 0.0f;
        float min = m_BoundarySize / 7.0f;
        float max = m_BoundarySize / 8.0f;

        float centerX = m_BoundarySize / 2.0f;
        float centerY = m_BoundarySize / 2.0f;
        centerX += m_BoundarySize / 8.0f;
        centerY += m_BoundarySize / 8.0f;

        orient /= maxNodes;

        // keep 1
        C_Point p = new C_Point();
        p.X = centerX;
        p.Y = centerY;
        p.type = C_RegionManager.m_Instance.FindType("Keep");
        m_KeepPoint = new Vector2(centerX, centerY);

        // keep 2
        C_Point p2 = new C_Point();
        p2.X = m_BoundarySize - centerX;
        p2.Y = m_BoundarySize - centerY;
        p2.type = C_RegionManager.m_Instance.FindType("Keep");

        pointA = new Vector2(p.X, p.Y);
        pointB = new Vector2(p2.X, p2.Y);
        TryDropRoad3(pointA, pointB, "Road", 15, 1);


        // Village 1
        C_Point c = new C_Point();
        c.X = p2.X;
        c.Y = m_BoundarySize - p2.Y - 40;
        c.type = C_RegionManager.m_Instance.FindType("Village");

        pointA = new Vector2(c.X, c.Y);
        pointB = new Vector2(p2.X, p2.Y);
        TryDropRoad3(pointA, pointB, "Road", 15, 1);

        pointA = new Vector2(c.X, c.Y);
        pointB = new Vector2(p.X, p.Y);
        TryDropRoad3(pointA, pointB, "Road", 15, 1);

        C_Point c1 = new C_Point();
        c1.X = c.X;
        c1.Y = c.Y + 150;
        c1.type = C_RegionManager.m_Instance.FindType("SentryTower");

        pointA = new Vector2(c1.X, c1.Y);
        pointB = new Vector2(c.X, c.Y);
        TryDropRoad3(pointA, pointB, "Road", 15, 1);

        C_Point c3 = new C_Point();
        c3.X = m_BoundarySize - p2.X;    //move B towards A from the x axis
        c3.Y = p2.Y;
        c3.type = C_RegionManager.m_Instance.FindType("SentryTower");

        pointA = new Vector2(c3.X, c3.Y);
        pointB = new Vector2(p2.X, p2.Y);
        TryDropRoad3(pointA, pointB, "Road", 15, 1);

        m_Data.m_PointList.Add(c3);
        m_Data.m_PointList.Add(c1);

        m_Data.m_PointList.Add(c);
        m_Data.m_PointList.Add(p);
        m_Data.m_PointList.Add(p2);

        // Clearance runs after the seeds are added. ClearSurroundingPoints skips distance 0, so
        // each seed survives its own clearance but may remove the others placed nearby.
        SetPointClearance(p);
        SetPointClearance(p2);
        SetPointClearance(c);
        SetPointClearance(c1);
        SetPointClearance(c3);

        for (int i = 0; i < maxNodes; i++)
        {
            // Ring radius is boundary/7 plus 0 to 9, at 72 degree steps starting from angle 0.
            offsetx = (min + Random.Range(0, 10)) * Mathf.Cos(orient2);
            offsety = (min + Random.Range(0, 10)) * Mathf.Sin(orient2);

            offsetx += centerX;  //this should make it toward the lefyt of the map and the corner
            offsety += centerY;

            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = villageType;
            orient2 += orient;
        }

        for (int i = 0; i < maxNodes; i++)
        {
            pointA = new Vector2(points[i].X, points[i].Y);
            if (i == maxNodes - 1)
                pointB = new Vector2(points[0].X, points[0].Y);
            else
                pointB = new Vector2(points[i + 1].X, points[i + 1].Y);
            TryDropRoad3(pointA, pointB, "EarthWork", 20, 2);
        }

        for (int i = 0; i < maxNodes; i++)
        {
            m_Data.m_PointList.Add(points[i]);
        }
    }



    /// <summary>
    /// Places five Village seeds at 72 degree steps from angle 0, each at a random radius from
    /// boundary/7 to boundary/7 + boundary/5 (146.3 to 351.1 on 1024). They are joined in a closed
    /// loop of roads and then added with clearance.
    /// </summary>
    private void MakeRoadsRadial()
    {
        int i, x, y;
        float offsetx, offsety;
        int spokes = 5;

        int rType = C_RegionManager.m_Instance.FindType("Village");

        int startIndex = m_Data.m_PointList.Count;

        C_Point[] points = new C_Point[spokes];

        float inc = 2.0f * Mathf.PI;
        float orient = 0.0f;

        float min = m_BoundarySize / 7.0f;
        float jinix = m_BoundarySize / 5.0f;

        inc /= spokes;

        for (i = 0; i < spokes; i++)
        {
            offsetx = (min + Random.Range(0.0f, jinix)) * Mathf.Cos(orient);
            offsety = (min + Random.Range(0.0f, jinix)) * Mathf.Sin(orient);
            offsetx += m_BoundarySize / 2.0f;
            offsety += m_BoundarySize / 2.0f;
            x = (int)offsetx;
            y = (int)offsety;

            points[i] = new C_Point(x, y);
            points[i].type = rType;

            orient += inc;
        }

        Vector2 pointA, pointB;

        for (i = 0; i < spokes; i++)
        {
            pointA = new Vector2(points[i].X, points[i].Y);
            if (i == spokes - 1)
                pointB = new Vector2(points[0].X, points[0].Y);
            else
                pointB = new Vector2(points[i + 1].X, points[i + 1].Y);
            TryDropRoad3(pointA, pointB, "Road", 15.0f, 1);
        }

        for (i = 0; i < spokes; i++)
        {
            SetPointClearance(points[i]);
            m_Data.m_PointList.Add(points[i]);
        }

    }

    /// <summary>
    /// Scans the start cell's m_Neighbours and returns the entry whose looked-up position is
    /// nearest to end. Ties keep the earlier entry, and -1 comes back when the list is empty.
    /// </summary>
    private int FindNeighbourTowards(int startcell, Vector2 end)
    {
        int max = m_Data.m_C_VoronoiCellList[startcell].m_Neighbours.Count;
        int bestfit = -1;
        int index;
        Vector2 point;
        float tDist, bDist;
        tDist = bDist = 999999;

        for (int i = 0; i < max; i++)
        {
            index = m_Data.m_C_VoronoiCellList[startcell].m_Neighbours[i];
            point = new Vector2(m_Data.m_VoronoiCornerList[index].X, m_Data.m_VoronoiCornerList[index].Y);

            tDist = Vector2.Distance(point, end);
            if (tDist < bDist)
            {
                bDist = tDist;
                bestfit = index;
            }
        }

        return bestfit;
    }

    /// <summary>
    /// Looks up the seed's region prefab by its type index. If that region's m_RelativeSize is
    /// above 1, it removes other seeds within spacing * size. Example: size 2.5 with spacing 102.4
    /// clears a radius of 256. The type must be a valid index into m_pRegionPrefabs.
    /// </summary>
    private void SetPointClearance(C_Point tPoint)
    {
        GameObject Gobj = C_RegionManager.m_Instance.m_pRegionPrefabs[tPoint.type];

        C_RegionSettings RegionSet = Gobj.GetComponent<C_RegionSettings>();

        float RelSize = RegionSet.m_RelativeSize;
        if (RelSize > 1.0f)
            ClearSurroundingPoints(tPoint.X, tPoint.Y, m_CellSpacing * RelSize);
    }



    /// <summary>
    /// Removes every seed strictly closer than margin, except seeds exactly at (x, y) and BaseCamp
    /// seeds. Matches are gathered first and removed afterwards, so removals don't disturb the
    /// scan. Example: margin 153.6 around (500,500) removes a seed at (600,550), 111.8 away, and
    /// keeps one at (660,500), 160 away.
    /// </summary>
    public void ClearSurroundingPoints(float x, float y, float margin)
    {

        Vector2 a = new Vector2(x, y);
        Vector2 b;
        float dist;
        int exemptBase = C_RegionManager.m_Instance.FindType("BaseCamp");
        int exemptBase2 = C_RegionManager.m_Instance.FindType("BaseCamp");
        List<C_Point> tList = new List<C_Point>();

        for (int i = 0; i < m_Data.m_PointList.Count; i++)
        {
            b = new Vector2(m_Data.m_PointList[i].X, m_Data.m_PointList[i].Y);
            dist = Vector2.Distance(a, b);
            if (dist < margin && dist > 0 && m_Data.m_PointList[i].type != exemptBase && m_Data.m_PointList[i].type != exemptBase2)
            {
                tList.Add(m_Data.m_PointList[i]);
            }
        }

        for (int i = 0; i < tList.Count; i++)
        {
            m_Data.m_PointList.Remove(tList[i]);
        }
        // Only spare capacity is released; the remaining seeds keep their order.
        m_Data.m_PointList.TrimExcess();
    }

    /// <summary>
    /// Follows each edge in the corner's Neighbours list (edge indices filled by
    /// FindEdgesConnectedToCorners) to the corner at its other end, and returns the edge whose far
    /// corner is nearest to end. Returns -1 when the corner has no edges or when every far corner
    /// is 99999 or more away.
    /// </summary>
    private int FindEdgeTowards(int startcorner, Vector2 end)
    {
        Vector2 hp;
        float tdist, bdist;
        int max = m_Data.m_VoronoiCornerList[startcorner].Neighbours.Count;
        bdist = 99999;
        int bestfit = -1;
        for (int i = 0; i < max; i++)
        {
            int neighbourIndex = m_Data.m_VoronoiCornerList[startcorner].Neighbours[i];
            int c1 = m_Data.m_VoronoiEdgeList[neighbourIndex].p1;
            int c2 = m_Data.m_VoronoiEdgeList[neighbourIndex].p2;
            int end2;

            if (c1 == startcorner)
                end2 = c2;
            else
                end2 = c1;
            hp = new Vector2(m_Data.m_VoronoiCornerList[end2].X, m_Data.m_VoronoiCornerList[end2].Y);
            tdist = Vector2.Distance(hp, end);
            if (tdist < bdist)
            {
                bdist = tdist;
                bestfit = neighbourIndex;
            }
        }



        return bestfit;
    }

    /// <summary>
    /// Scans the whole edge list and adds each edge that has corner as p1 or p2, once per call. A
    /// second call for the same corner adds them again.
    /// </summary>
    public void FindEdgesConnectedToCorners(int corner)
    {
        int index;
        for (int i = 0; i < m_Data.m_VoronoiEdgeList.Count; i++)
        {
            index = -1;
            if (m_Data.m_VoronoiEdgeList[i].p1 == corner)
            {
                index = i;
            }
            else if (m_Data.m_VoronoiEdgeList[i].p2 == corner)
            {
                index = i;
            }
            if (index > -1)
                m_Data.m_VoronoiCornerList[corner].Neighbours.Add(index);
        }
    }


    /// <summary>
    /// For each edge of the cell, searches every other cell for the same edge index and records
    /// that cell. The cost grows with edges times cells times edges, and a cell sharing more than
    /// one edge is listed once per shared edge.
    /// </summary>
    private void FindCellNeighbours(int which)
    {
        int num = m_Data.m_C_VoronoiCellList[which].m_EdgeIndexes.Count;
        int max;

        for (int i = 0; i < num; i++)
        {
            for (int j = 0; j < m_Data.m_C_VoronoiCellList.Count; j++)
            {
                if (j != which)
                {
                    max = m_Data.m_C_VoronoiCellList[j].m_EdgeIndexes.Count;
                    for (int k = 0; k < max; k++)
                    {
                        if (m_Data.m_C_VoronoiCellList[j].m_EdgeIndexes[k] == m_Data.m_C_VoronoiCellList[which].m_EdgeIndexes[i])
                        {
                            m_Data.m_C_VoronoiCellList[which].m_Neighbours.Add(j);
                        }
                    }
                }
            }
        }
    } // finfcellneighbours

    /// <summary>
    /// Returns the first edge index the two cells share, in cellA's edge order, or -1 when they
    /// share none.
    /// </summary>
    public int FindSharedEdge(int cellA, int cellB)
    {
        int acount = m_Data.m_C_VoronoiCellList[cellA].m_EdgeIndexes.Count;
        int bcount = m_Data.m_C_VoronoiCellList[cellB].m_EdgeIndexes.Count;

        for (int i = 0; i < acount; i++)
        {
            for (int j = 0; j < bcount; j++)
            {
                if (m_Data.m_C_VoronoiCellList[cellA].m_EdgeIndexes[i] == m_Data.m_C_VoronoiCellList[cellB].m_EdgeIndexes[j])
                {
                    return m_Data.m_C_VoronoiCellList[cellA].m_EdgeIndexes[i];
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Perpendicular distance from point to the infinite line through l1 and l2: the cross-product
    /// magnitude divided by the length of l1 to l2. Example: the line (0,0)-(10,0) and the point
    /// (3,4) give |10 * -4| / 10 = 4. Equal l1 and l2 make this 0/0.
    /// </summary>
    public float DistanceFromPointToLine(Vector2 l1, Vector2 l2, Vector2 point)
    {
        return Mathf.Abs((l2.x - l1.x) * (l1.y - point.y) - (l1.x - point.x) * (l2.y - l1.y))
            / Mathf.Sqrt(Mathf.Pow(l2.x - l1.x, 2) + Mathf.Pow(l2.y - l1.y, 2));
    }

    /// <summary>
    /// Gives each corner a height from hybrid multifractal noise, scaled per biome, then raises it
    /// near the keep (biome 4) and near three or four hill centres (biome 1). It lowers corners
    /// within 80 of the canal line and sets corners outside the wavy coast to 0. It then sets each
    /// cell centre to the mean of its corners plus its region's height offset, and levels the
    /// corners of m_LevelGround regions to that value. The noise inputs include Time.time, so calls
    /// made at different times give different maps.
    /// </summary>
    private void SetCornerHeights()
    {
        Debug.Log("设置点高度");
        // start by setting all the voronoi Corner heights to be quite random, but with little variations between local ones		
        Perlin noiseGen = null;
        FractalNoise fractalNoise = null;

        float offset = 6.18f;                                                            // fractalOffet
        float height = 0.7f;                                                             // fractalHeight
        float lacunarity = 1.379f;                                                       // fractalLacunarity
        float octaves = 0.75f;                                                           // fractalOctaves
        float frequency = 0.02f;                                                         // fractalFrequency

        if (noiseGen == null)
        {
            noiseGen = new Perlin();
        }
        fractalNoise = new FractalNoise(height, offset, lacunarity, noiseGen);

        // work out the radius
        float minR = m_BoundarySize / 2.0f;
        float halfbounds = minR / 2.0f;
        float keepR = halfbounds / 4.0f;
        float distancey = minR / 5.0f;
        float distance = m_BoundarySize / 3.0f;
        float halfdist = distance / 2.0f;
        float halfbounds2 = halfbounds / 2.0f;

        //how much we raise the land away from whatever place etc
        float centerValue = 0.0f;
        float offValue = 0.7f;

        bool isCanals = false;

        if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 2)
        {
            isCanals = true;
        }
        if (isCanals)
        {
            // The canal biome first subtracts 0.12 from the noise and then scales by 0.55, for
            // lower and flatter ground.
            offValue = 0.55f;
        }

        //create soem body of water hills to roll
        int numOceans = 0;
        Vector2[] centers = new Vector2[1];

        if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 1)
        {
            // The int overload gives 3 or 4 hills, spaced evenly by angle around the centre.
            numOceans = Random.Range(3, 5);

            centers = new Vector2[numOceans];
            if (numOceans > 0)
            {
                float inc = 2.0f * Mathf.PI;
                inc /= numOceans;

                float orient = 0.0f;

                float side = distance;
                float min = halfbounds;

                for (int j = 0; j < numOceans; j++)
                {
                    // side is halfbounds plus a draw between 0 and -halfbounds2, so hill centres
                    // lie at most halfbounds from the map centre.
                    side = min + Random.Range(0.0f, -halfbounds2);
                    centers[j] = new Vector2(minR, minR);
                    centers[j].x += side * Mathf.Sin(orient);
                    centers[j].y += side * Mathf.Cos(orient);

                    orient += inc;
                }
            }
        }

        float oceanness = 0;
        float scaleHeight = 0;
        float ix, iy;
        ix = iy = 0.0f;
        if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 3)
        {
            iy = m_BoundarySize / 2.0f;
            ix = m_BoundarySize / 2.0f + 120.0f;
            iy = m_BoundarySize / 2.0f - 120.0f;
        }



        //calculate the surrounding spire
        float t120;
        float i120 = m_CoastFrequency;
        #region Spikes

        for (int i = 0; i < m_Data.m_VoronoiCornerList.Count; i++)
        {
            // The noise is sampled at the corner position times 0.02 plus Time.time on both axes.
            height = fractalNoise.HybridMultifractal(m_Data.m_VoronoiCornerList[i].X * frequency + Time.time, m_Data.m_VoronoiCornerList[i].Y * frequency + Time.time, octaves);
            if (isCanals)
            {
                height -= 0.12f;
            }

            height *= offValue;

            //for castle, keep area rising fromn centre
            if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 4)
            {
                Vector2 currentPoint = new Vector2(m_Data.m_VoronoiCornerList[i].X, m_Data.m_VoronoiCornerList[i].Y);
                oceanness = Vector2.Distance(m_KeepPoint, currentPoint);

                // Keep bonus: (keepR - distance) / keepR, 0 beyond keepR and capped at 0.22, then
                // times offValue. Example on 1024 at 16 from the keep: (64 - 16) / 64 = 0.75,
                // capped to 0.22, adds 0.154.
                oceanness = keepR - oceanness;
                if (oceanness < 0)
                    oceanness = 0;

                oceanness /= keepR;
                if (oceanness > 0.22f)
                    oceanness = 0.22f;
                // The compound assignment scales oceanness by offValue and adds the scaled value
                // in one step.
                height += oceanness *= offValue;
            }


            //raise land if near centers ( oceans )
            if (numOceans > 0)
            {
                for (int j = 0; j < numOceans; j++)
                {
                    Vector2 currentPoint = new Vector2(m_Data.m_VoronoiCornerList[i].X, m_Data.m_VoronoiCornerList[i].Y);
                    oceanness = Vector2.Distance(centers[j], currentPoint);

                    // The hill bonus falls off quadratically: 85.3 from a centre on 1024 gives
                    // (170.7 - 85.3) / 170.7 = 0.5, squared 0.25, times 0.7 adds 0.175.
                    // Overlapping hills add up.
                    oceanness = halfdist - oceanness;

                    if (oceanness < 0)
                        oceanness = 0;

                    oceanness /= halfdist;
                    oceanness *= oceanness;
                    height += oceanness *= offValue;
                }
            }

            if (m_CanalPointA != Vector2.zero)
            {
                Vector2 currentPoint = new Vector2(m_Data.m_VoronoiCornerList[i].X, m_Data.m_VoronoiCornerList[i].Y);
                // Canal cut: the distance is clamped to 0..80, and (80 - d) / 100 times offValue
                // is subtracted. A corner on the line loses 0.56 with offValue 0.7, and one 80 or
                // more away loses nothing. The floor of 0.04 applies only in this branch.
                oceanness = DistanceFromPointToLine(m_CanalPointA, m_CanalPointB, currentPoint);
                if (oceanness < 0)
                    oceanness = 0;
                if (oceanness > 80)
                    oceanness = 80;
                oceanness = 80 - oceanness;
                oceanness /= 100;
                height -= oceanness *= offValue;
                if (height < 0.04f)
                    height = 0.04f;
            }

            // Same coast shape as IsPointOnLand. The angle is multiplied by the integer coast
            // frequency, so the sine has no seam where atan2 jumps from π to -π. The coast radius
            // swings between minR - 2 * distancey and minR, 307.2 to 512 on 1024, and corners
            // beyond it get height 0.
            t120 = Mathf.Atan2(minR - m_Data.m_VoronoiCornerList[i].X, minR - m_Data.m_VoronoiCornerList[i].Y);
            t120 *= i120;
            float b120 = distancey * (Mathf.Sin(t120) + 1.0f);
            b120 = minR - b120;

            scaleHeight = Vector2.Distance(new Vector2(m_Data.m_VoronoiCornerList[i].X, m_Data.m_VoronoiCornerList[i].Y), new Vector2(minR, minR));
            if (scaleHeight > b120)
            {
                height = 0;
            }

            m_Data.m_VoronoiCornerList[i].Height = height;
        }
        #endregion

        float centreValue;
        int count;
        int index;
        float minValue;
        int type;

        //now modify their heights for each cell
        for (int i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            // Uses the ordered corner list that FindCellTriangles built.
            count = m_Data.m_C_VoronoiCellList[i].m_CornerIndexes.Count;
            centreValue = 0;
            for (int j = 0; j < count; j++)
            {
                index = m_Data.m_C_VoronoiCellList[i].m_CornerIndexes[j];
                centreValue += m_Data.m_VoronoiCornerList[index].Height;
            }

            centreValue /= count;

            type = m_Data.m_C_VoronoiCellList[i].m_Type;
            minValue = C_RegionManager.m_Instance.m_pRegionPrefabs[type].GetComponent<C_RegionSettings>().m_HeightOffset;
            if (minValue != 0)
            {
                centreValue += minValue;
            }

            m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Height = centreValue;


            // Levelling writes the centre value into all of the cell's corners. Corners are
            // shared, so a later levelled cell overwrites values an earlier one set, and cells
            // handled earlier already used the old values for their centres.
            if (C_RegionManager.m_Instance.m_pRegionPrefabs[type].GetComponent<C_RegionSettings>().m_LevelGround == true)
            {
                for (int j = 0; j < count; j++)
                {
                    index = m_Data.m_C_VoronoiCellList[i].m_CornerIndexes[j];
                    m_Data.m_VoronoiCornerList[index].Height = centreValue;
                }
            }
        }
    }


    /// <summary>
    /// Makes cells sea in two passes. First, a cell with any edge corner outside [0, boundary) on
    /// either axis becomes sea, together with those out-of-range corners and all its edges. Then
    /// any cell whose centre fails IsPointOnLand becomes sea, edges included. The second pass reads
    /// centres from CalculateTrueCentre, so it must run after that.
    /// </summary>
    private void FindSeaCells()
    {
        Debug.Log("寻找海洋细胞");
        bool keep;
        int i, j, k;
        C_Point pnt;
        int pntNum1, pntNum2, index;
        int type = C_RegionManager.m_Instance.FindType("Sea");

        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            keep = true;
            k = m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes.Count;
            for (j = 0; j < k; j++)
            {
                index = m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes[j];
                pntNum1 = m_Data.m_VoronoiEdgeList[index].p1;
                pntNum2 = m_Data.m_VoronoiEdgeList[index].p2;

                pnt = m_Data.m_VoronoiCornerList[pntNum1];
                if (pnt.X < 0 || pnt.X >= m_BoundarySize)
                {
                    keep = false;
                    m_Data.m_VoronoiCornerList[pntNum1].type = type;
                }
                if (pnt.Y < 0 || pnt.Y >= m_BoundarySize)
                {
                    keep = false;
                    m_Data.m_VoronoiCornerList[pntNum1].type = type;
                }

                pnt = m_Data.m_VoronoiCornerList[pntNum2];

                if (pnt.X < 0 || pnt.X >= m_BoundarySize)
                {
                    keep = false;
                    m_Data.m_VoronoiCornerList[pntNum2].type = type;
                }
                if (pnt.Y < 0 || pnt.Y >= m_BoundarySize)
                {
                    keep = false;
                    m_Data.m_VoronoiCornerList[pntNum2].type = type;
                }
            }

            if (keep == false)
            {
                // Every edge of a sea cell takes the sea type, including edges shared with land
                // cells; DropBoat relies on these types to find the edges to flatten.
                m_Data.m_C_VoronoiCellList[i].m_Type = type;

                for (j = 0; j < k; j++)
                {
                    index = m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes[j];
                    m_Data.m_VoronoiEdgeList[index].type = type;
                }
            }
        }

        // create an offshore Spiral, to help with variety
        float s;
        float halfSide = m_BoundarySize;
        halfSide /= 2.0f;
        float tdist = halfSide / 5.0f;
        float scaleHeight;
        float i120 = Random.Range(2, 7);

        Vector2 center = new Vector2(halfSide, halfSide);

        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            keep = true;

            keep = IsPointOnLand(m_Data.m_C_VoronoiCellList[i].m_CentrePoint);

            if (keep == false)
            {
                m_Data.m_C_VoronoiCellList[i].m_Type = type;

                k = m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes.Count;
                for (j = 0; j < k; j++)
                {
                    index = m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes[j];
                    m_Data.m_VoronoiEdgeList[index].type = type;
                }
            }
        }
    }

    /// <summary>
    /// True when the point lies inside the wavy coast around the map centre. The coast radius is
    /// halfSide - tdist * (sin(angle * m_CoastFrequency) + 1), with tdist a tenth of the boundary.
    /// Example on 1024: a point 400 from the centre is land where the sine is -1 (coast at 512) and
    /// sea where it is 1 (coast at 307.2). A point exactly on the coast counts as land.
    /// </summary>
    private bool IsPointOnLand(C_Point cellCentrePoint)
    {
        bool keep = true;
        float s;
        float halfSide = m_BoundarySize;
        halfSide /= 2.0f;
        float tdist = halfSide / 5.0f;
        float scaleHeight;
        float i120 = m_CoastFrequency;

        Vector2 center = new Vector2(halfSide, halfSide);

        s = Mathf.Atan2(halfSide - cellCentrePoint.X, halfSide - cellCentrePoint.Y);
        s *= i120;
        float bdist = halfSide;
        bdist -= (tdist * (Mathf.Sin(s) + 1.0f));

        scaleHeight = Vector2.Distance(new Vector2(cellCentrePoint.X, cellCentrePoint.Y), center);
        if (scaleHeight > bdist)
        {
            keep = false;
        }

        return keep;
    }

    /// <summary>
    /// Turns every land cell that isn't a Village into Shore when it has a Sea neighbour. Changed
    /// cells become Shore, not Sea, so the band is one cell wide and doesn't spread inward. It
    /// needs m_Neighbours from FindCellNeighbours and the Sea types from FindSeaCells.
    /// </summary>
    private void FindShoreCells()
    {
        Debug.Log("寻找海岸线");
        int i, j;
        int index, index2;


        for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            if (m_Data.m_C_VoronoiCellList[i].m_Type != C_RegionManager.m_Instance.FindType("Sea") && m_Data.m_C_VoronoiCellList[i].m_Type != C_RegionManager.m_Instance.FindType("Village"))
            {

                index = m_Data.m_C_VoronoiCellList[i].m_Neighbours.Count;

                for (j = 0; j < index; j++)
                {
                    index2 = m_Data.m_C_VoronoiCellList[i].m_Neighbours[j];

                    if (m_Data.m_C_VoronoiCellList[index2].m_Type == C_RegionManager.m_Instance.FindType("Sea"))
                    {
                        m_Data.m_C_VoronoiCellList[i].m_Type = C_RegionManager.m_Instance.FindType("Shore");
                        // Setting j to the count ends the scan at the first sea neighbour.
                        j = index;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Removes cells with any corner outside [0, boundary] on either axis, collecting them first
    /// and removing them afterwards. Removal shifts later cells to new positions, so cell indices
    /// held in neighbour lists or elsewhere no longer line up afterwards.
    /// </summary>
    private void TrimBoundaryCells()
    {
        bool keep;
        int index2, j;
        C_Point pnt;

        List<C_VoronoiCell> removeme = new List<C_VoronoiCell>();

        for (int i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
        {
            keep = true;
            index2 = m_Data.m_C_VoronoiCellList[i].m_CornerIndexes.Count;
            for (j = 0; j < index2; j++)
            {
                // remove any Corners that of values < 0
                pnt = m_Data.m_VoronoiCornerList[m_Data.m_C_VoronoiCellList[i].m_CornerIndexes[j]];

                if (pnt.X < 0 || pnt.X > m_BoundarySize)
                {
                    keep = false;
                }
                if (pnt.Y < 0 || pnt.Y > m_BoundarySize)
                {
                    keep = false;
                }
            }
            if (keep == false)
            {
                Debug.Log("修正的细胞=" + i);
                removeme.Add(m_Data.m_C_VoronoiCellList[i]);
            }
        }
        for (int i = 0; i < removeme.Count; i++)
        {
            m_Data.m_C_VoronoiCellList.Remove(removeme[i]);
        }
        m_Data.m_C_VoronoiCellList.TrimExcess();
    }

    /// <summary>
    /// Clamps every seed into [0, boundary] on both axes.
    /// </summary>
    private void ConstrainTrianglePoints()
    {
        //restricts our points to the defined boundary
        for (int i = 0; i < m_Data.m_PointList.Count; i++)
        {
            if (m_Data.m_PointList[i].X < 0)
            {
                m_Data.m_PointList[i].X = 0;
            }
            else if (m_Data.m_PointList[i].X > m_BoundarySize)
            {
                m_Data.m_PointList[i].X = m_BoundarySize;
            }
            //Restraint Y:
            if (m_Data.m_PointList[i].Y < 0)
            {
                m_Data.m_PointList[i].Y = 0;
            }
            else if (m_Data.m_PointList[i].Y > m_BoundarySize)
            {
                m_Data.m_PointList[i].Y = m_BoundarySize;
            }
        }
    }


    /// <summary>
    /// Moves corners lying outside the square onto its edge. keep records that an X clamp happened,
    /// and the Y test runs only when no X clamp did.
    /// </summary>
    private void ConstrainVoronoiCorners()
    {
        bool keep;

        for (int i = 0; i < m_Data.m_VoronoiCornerList.Count; i++)
        {
            {
                // this restricts our voronoi points to the defined boundary
                keep = false;
                if (m_Data.m_VoronoiCornerList[i].X < 0)
                {
                    m_Data.m_VoronoiCornerList[i].X = 0;
                    keep = true;
                }
                else if (m_Data.m_VoronoiCornerList[i].X > m_BoundarySize)
                {
                    m_Data.m_VoronoiCornerList[i].X = m_BoundarySize;
                    keep = true;
                }
                if (keep == false)
                {
                    //Restraint Y:
                    if (m_Data.m_VoronoiCornerList[i].Y < 0)
                    {
                        m_Data.m_VoronoiCornerList[i].Y = 0;
                        keep = true;
                    }
                    else if (m_Data.m_VoronoiCornerList[i].Y > m_BoundarySize)
                    {
                        m_Data.m_VoronoiCornerList[i].Y = m_BoundarySize;
                        keep = true;
                    }
                }
            }


        }
    }

    /// <summary>
    /// Collects the triangles that use seed index point as a vertex. Corner k is triangle k's
    /// circumcentre, so those indices are also the cell's corners. A bubble sort orders them by the
    /// angle atan2(dx, dy) around the cell's m_CentrePoint, swapping angles and indices together,
    /// which gives a loop around the seed. Consecutive corners, wrapping from last to first, then
    /// form edges that CheckEdge finds or creates, and each edge gets a gate roll.
    /// </summary>
    private void FindCellTriangles(int point)
    {
        // we identify the delauny triangles that identify the centre point
        List<int> m_CornerIndexes = new List<int>();
        List<int> m_centres = new List<int>();
        List<float> angles = new List<float>();
        float dx, dy;

        for (int i = 0; i < m_Data.m_TriangleList.Count; i++)
        {
            if (m_Data.m_TriangleList[i].p1 == point || m_Data.m_TriangleList[i].p2 == point || m_Data.m_TriangleList[i].p3 == point)
            {
                m_CornerIndexes.Add(i);
                m_centres.Add(i);

                // Uses triangle index i directly as the corner index, which relies on Regenerate
                // having appended one corner per triangle in order.
                dx = m_Data.m_VoronoiCornerList[i].X - m_Data.m_C_VoronoiCellList[point].m_CentrePoint.X;
                dy = m_Data.m_VoronoiCornerList[i].Y - m_Data.m_C_VoronoiCellList[point].m_CentrePoint.Y;

                angles.Add(Mathf.Atan2(dx, dy));
            }
        }

        //sort triangles in order to make algorithm work. I use a trivial BubbleSort for it.
        float tempAngle;
        int tempCenter;
        // Ascending angles from -π to π give every cell the same winding direction.
        for (int n = angles.Count - 1; n > 0; --n)
        {
            for (int i = 1; i <= n; ++i)
            {
                if (angles[i - 1] > angles[i])
                {
                    tempAngle = angles[i - 1];
                    angles[i - 1] = angles[i];
                    angles[i] = tempAngle;
                    tempCenter = m_centres[i - 1];
                    m_centres[i - 1] = m_centres[i];
                    m_centres[i] = tempCenter;
                }
            }
        }

        //now we have the voronoi Corners that the cell's centre will form into its corners, ordered as a loop going outward from the central point
        m_Data.m_C_VoronoiCellList[point].m_DelaunyTriangleIndexes = m_centres;			//this allows us to work out the corner Points in each cell  centres[i]  0-19
        m_Data.m_C_VoronoiCellList[point].m_CornerIndexes = m_centres;					//we'll add cells later that identify the voronoi Corners

        //now we need to create the voronoi Corners bitween the 2 and the voronoi edges too.
        C_Edge edge = new C_Edge();
        // One probe edge is reused for every pair. CheckEdge stores a new C_Edge built from its p1
        // and p2, never the probe, so the stored edges don't change when the probe does.
        int k, a, b;
        int count = m_Data.m_C_VoronoiCellList[point].m_CornerIndexes.Count;

        for (int i = 0; i < count; i++)
        {
            a = m_Data.m_C_VoronoiCellList[point].m_CornerIndexes[i];

            if (i < count - 1)
                b = m_Data.m_C_VoronoiCellList[point].m_CornerIndexes[i + 1];
            else
                b = m_Data.m_C_VoronoiCellList[point].m_CornerIndexes[0];
            // connect the dots, this makes our Voronoi regions' boundaries
            edge.p1 = a;
            edge.p2 = b;
            k = CheckEdge(edge);
            m_Data.m_C_VoronoiCellList[point].m_EdgeIndexes.Add(k);

            // Runs for every cell touching an edge, so a shared edge is rolled once per adjacent
            // cell and the last roll stands.
            AddGateToEdge(k);
        }
    }

    /// <summary>
    /// Values 31 to 99 pass, giving a gate value of 0.5 69 percent of the time and 0 otherwise.
    /// </summary>
    private void AddGateToEdge(int edge)
    {
        if (Random.Range(0, 100) > 30)
        {
            m_Data.m_VoronoiEdgeList[edge].hasgate = 0.5f;
        }
        else
        {
            m_Data.m_VoronoiEdgeList[edge].hasgate = 0.0f;
        }
    }

    /// <summary>
    /// Linear search for an edge that Equals the probe: returns its index if found, otherwise
    /// appends a copy and returns the new last index. Building all edges this way costs roughly the
    /// square of the edge total.
    /// </summary>
    private int CheckEdge(C_Edge testedge)
    {
        // check for a voronoi edge, if it doesnt exist... make it !

        for (int i = 0; i < m_Data.m_VoronoiEdgeList.Count; i++)
        {
            if (m_Data.m_VoronoiEdgeList[i].Equals(testedge))
            {
                return i;
            }
        }

        C_Edge ce = new C_Edge(testedge.p1, testedge.p2);
        m_Data.m_VoronoiEdgeList.Add(ce);

        int k = m_Data.m_VoronoiEdgeList.Count - 1;


        return k;
    }
    //======================================================================================
    //								DEBUG
    //======================================================================================


    /// <summary>
    /// draws the generated graph in the editor so we can see what it is doing
    /// </summary>
    void OnDrawGizmos()
    {
        // Every gizmo, including the Delaunay view, is drawn only while m_ShowVoronoi is on.
        if (m_ShowVoronoi == false)
            return;
        C_Point p, pB, pC;
        Vector3 a, b, c;
        int strip = 16;

        Gizmos.color = Color.blue;
        // The boundary square lies on the X-Z plane: seed X maps to world x and seed Y to world z.
        Gizmos.DrawLine(Vector3.zero, new Vector3(m_BoundarySize, 0, 0));
        Gizmos.DrawLine(Vector3.zero, new Vector3(0, 0, m_BoundarySize));
        Gizmos.DrawLine(new Vector3(m_BoundarySize, 0, 0), new Vector3(m_BoundarySize, 0, m_BoundarySize));
        Gizmos.DrawLine(new Vector3(0, 0, m_BoundarySize), new Vector3(m_BoundarySize, 0, m_BoundarySize));

        // Before Init, only the boundary square is drawn.
        if (m_Data == null)
            return;

        int i, type, num, end, e3, e4;


        // lets see the voronoi cells, so we know where we actually are.
        if (m_ShowVoronoi == true)
        {
            int start;

            for (i = 0; i < m_Data.m_C_VoronoiCellList.Count; i++)
            {
                type = m_Data.m_C_VoronoiCellList[i].m_Type;

                Gizmos.color = C_RegionManager.m_Instance.m_pRegionPrefabs[type].GetComponent<C_RegionSettings>().m_DebugColor;

                //centre point
                p = m_Data.m_C_VoronoiCellList[i].m_CentrePoint;
                // Heights are scaled by 100 so they are visible, and the centre cross is lifted a
                // further 5.
                float hachange = p.Height * 100;
                hachange += 5;
                a = new Vector3(p.X, hachange, p.Y - 5);
                b = new Vector3(p.X, hachange, p.Y + 5);
                Gizmos.DrawLine(a, b);
                a = new Vector3(p.X - 5, hachange, p.Y);
                b = new Vector3(p.X + 5, hachange, p.Y);
                Gizmos.DrawLine(a, b);
            }

            #region Volunoi Edges
            for (int j = 0; j < m_Data.m_C_VoronoiCellList.Count; j++)
            {
                strip = j;
                num = m_Data.m_C_VoronoiCellList[strip].m_EdgeIndexes.Count;

                for (int k = 0; k < num; k++)
                {
                    e3 = m_Data.m_C_VoronoiCellList[strip].m_EdgeIndexes[k];

                    start = m_Data.m_VoronoiEdgeList[e3].p1;
                    end = m_Data.m_VoronoiEdgeList[e3].p2;
                    pB = m_Data.m_VoronoiCornerList[start];
                    pC = m_Data.m_VoronoiCornerList[end];

                    a = new Vector3(pB.X, pB.Height * 100, pB.Y);
                    b = new Vector3(pC.X, pC.Height * 100, pC.Y);

                    e4 = m_Data.m_VoronoiEdgeList[e3].type;

                    // Each edge takes the debug colour of its own type, so sea edges show in the
                    // sea colour even beside land cells.
                    Gizmos.color = C_RegionManager.m_Instance.m_pRegionPrefabs[e4].GetComponent<C_RegionSettings>().m_DebugColor;


                    Gizmos.DrawLine(a, b);
                }
            }
            #endregion
        }

        if (m_ShowDelauny == true)
        {
            // useful for debugging... check to see what gets produced....
            // shows every triangle produced by the delaunay triangulation
            Gizmos.color = Color.cyan;

            for (i = 0; i < m_Data.m_TriangleList.Count; i++)
            {
                // Triangle indices address m_PointList, which includes the three enclosing
                // vertices that Triangulate appended.
                p = m_Data.m_PointList[m_Data.m_TriangleList[i].p1];
                pB = m_Data.m_PointList[m_Data.m_TriangleList[i].p2];
                pC = m_Data.m_PointList[m_Data.m_TriangleList[i].p3];

                a = new Vector3(p.X, 1, p.Y);
                b = new Vector3(pB.X, 1, pB.Y);
                c = new Vector3(pC.X, 1, pC.Y);
                Gizmos.DrawLine(a, b);
                Gizmos.DrawLine(b, c);
                Gizmos.DrawLine(c, a);
            }
        }

    }





    // public functions etc, i should try and maintian some separation

    /// <summary>
    /// takes all the random points and creates a set of voronoi (delauny) triangles
    /// </summary>
    public List<C_Triangle> Triangulate(List<C_Point> Vertex)
    {
        // creates a set of delauny triangles given a set of Points
        // generates a bounding triangle, used to store Points and Triangles that are invalid, or extend beyond our Voronoi boundaries

        int Size = Vertex.Count;
        // Size is taken before the three enclosing vertices are appended to Vertex. Vertex is the
        // caller's list, so indices Size to Size+2 refer to those vertices from then on. Fewer
        // than three points only logs a message; an empty list throws at Vertex[0].
        if (Size < 3)  // need at least 3 
        {
            Debug.Log("Need at least three vertices for triangulation");
        }

        // approximate the number of C_ Edges the triangulation would create
        int maxEdges = 4 * Size;

        float Xmin = Vertex[0].X;
        float Ymin = Vertex[0].Y;
        float Xmax = Xmin;
        float Ymax = Ymin;
        // find the max/min Points so we can contruct the bounding emcapsulating triangle
        for (int i = 1; i < Size; i++)
        {
            if (Vertex[i].X < Xmin) Xmin = Vertex[i].X;
            if (Vertex[i].X > Xmax) Xmax = Vertex[i].X;
            if (Vertex[i].Y < Ymin) Ymin = Vertex[i].Y;
            if (Vertex[i].Y > Ymax) Ymax = Vertex[i].Y;
        }

        // dmax is the longer side of the bounding box. The enclosing triangle reaches 1.5 dmax
        // sideways and upward from the box centre and dmax below it. Example: seeds spanning
        // 0..1000 on both axes give (-1000,-500), (500,2000) and (2000,-500).
        float dx = Xmax - Xmin;
        float dy = Ymax - Ymin;
        float dmax = (dx > dy) ? dx : dy;

        float halfx = (Xmax + Xmin) * 0.5f;
        float halfy = (Ymax + Ymin) * 0.5f;

        // establish the three pointed triangle that surrounds our points
        Vertex.Add(new C_Point((halfx - 1.5f * dmax), (halfy - dmax)));
        Vertex.Add(new C_Point(halfx, (halfy + 1.5f * dmax)));
        Vertex.Add(new C_Point(halfx + 1.5f * dmax, halfy - dmax));

        List<C_Triangle> Triangle = new List<C_Triangle>();
        // bounding triangle located at the end of the point array created above
        Triangle.Add(new C_Triangle(Size, Size + 1, Size + 2));

        // For each seed, every triangle whose circumcircle holds it is removed and its three edges
        // are collected. k steps back after RemoveAt so the triangle that moved into slot k is
        // still tested.
        for (int i = 0; i < Size; i++)
        {
            List<C_Edge> edge = new List<C_Edge>();
            for (int k = 0; k < Triangle.Count; k++)
            {
                if (InCircle(Vertex[i], Vertex[Triangle[k].p1], Vertex[Triangle[k].p2], Vertex[Triangle[k].p3]))
                {
                    edge.Add(new C_Edge(Triangle[k].p1, Triangle[k].p2));
                    edge.Add(new C_Edge(Triangle[k].p2, Triangle[k].p3));
                    edge.Add(new C_Edge(Triangle[k].p3, Triangle[k].p1));
                    Triangle.RemoveAt(k);
                    k--;
                }


            }
            if (i >= Size)
                continue;
            // An edge collected twice was shared by two removed triangles and lies inside the
            // cavity, so both copies go, leaving only the cavity outline. k is removed before j
            // because k > j, which keeps j's position valid.
            for (int j = edge.Count - 2; j >= 0; --j)
            {
                for (int k = edge.Count - 1; k >= j + 1; --k)
                {
                    if (edge[j].Equals(edge[k]))
                    {
                        edge.RemoveAt(k);
                        edge.RemoveAt(j);
                        --k;
                    }
                }
            }
            // Each outline edge plus the new seed forms a new triangle. The check against 4 * Size
            // only logs.
            for (int j = 0; j < edge.Count; ++j)
            {
                if (Triangle.Count >= maxEdges)
                    Debug.Log("Exceeded maximum C_ Edges");
                Triangle.Add(new C_Triangle(edge[j].p1, edge[j].p2, i));
            }
            edge.Clear();
            edge = null;


        }
        // Triangles that use the enclosing vertices stay in the result, so Regenerate builds
        // corners from them too.
        Triangle.TrimExcess();

        return Triangle;
    }
    /// <summary>
    /// returns the circumcentre of the 3 points of a triangle
    /// </summary>
    public C_Point GetCentre(C_Point p1, C_Point p2, C_Point p3)
    {
        // Circumcentre from the crossing of two perpendicular bisectors. If p1 and p2 share Y,
        // that side's bisector is the vertical line through their midpoint, so xc is that midpoint
        // and yc comes from the other bisector; p2 and p3 sharing Y works the same way. Example:
        // (0,0), (4,0), (0,2) take the first branch and give (2,1), which is sqrt(5) from all
        // three. The all-equal-Y check only logs.
        if (System.Math.Abs(p1.Y - p2.Y) < float.Epsilon && System.Math.Abs(p2.Y - p3.Y) < float.Epsilon)
        {
            Debug.Log("INCIRCUM - F - C_Points are coincident !!");
        }

        float m1, m2, mx1, mx2, my1, my2, xc, yc;
        if (System.Math.Abs(p2.Y - p1.Y) < float.Epsilon)
        {
            m2 = -(p3.X - p2.X) / (p3.Y - p2.Y);
            mx2 = (p2.X + p3.X) * 0.5f;
            my2 = (p2.Y + p3.Y) * 0.5f;
            xc = (p2.X + p1.X) * 0.5f;
            yc = m2 * (xc - mx2) + my2;
        }
        else if (System.Math.Abs(p3.Y - p2.Y) < float.Epsilon)
        {
            m1 = -(p2.X - p1.X) / (p2.Y - p1.Y);
            mx1 = (p1.X + p2.X) * 0.5f;
            my1 = (p1.Y + p2.Y) * 0.5f;
            xc = (p3.X + p2.X) * 0.5f;
            yc = m1 * (xc - mx1) + my1;
        }
        else
        {
            // General case. Example: (0,0), (2,2), (4,0) give m1 = -1 and m2 = 1, then xc = (-1 -
            // 3 + 1 - 1) / -2 = 2 and yc = 0, a point 2 from all three.
            m1 = -(p2.X - p1.X) / (p2.Y - p1.Y);
            m2 = -(p3.X - p2.X) / (p3.Y - p2.Y);
            mx1 = (p1.X + p2.X) * 0.5f;
            mx2 = (p2.X + p3.X) * 0.5f;
            my1 = (p1.Y + p2.Y) * 0.5f;
            my2 = (p2.Y + p3.Y) * 0.5f;
            xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
            yc = m1 * (xc - mx1) + my1;
        }
        return new C_Point(xc, yc);
    }



    /// <summary>
    /// Finds the same circumcentre as GetCentre and compares squared distances, so no square root
    /// is needed, and points on the circle count as inside. Returns false at once when all three
    /// points share Y. Example: for (0,0), (2,2), (4,0) the squared radius is 4, so (2,1) at
    /// squared distance 1 is inside.
    /// </summary>
    private bool InCircle(C_Point p, C_Point p1, C_Point p2, C_Point p3)
    {
        // test to see if a given point is within the circle
        if (System.Math.Abs(p1.Y - p2.Y) < float.Epsilon && System.Math.Abs(p2.Y - p3.Y) < float.Epsilon)
        {
            return false;
        }
        float m1, m2, mx1, mx2, my1, my2, xc, yc;

        if (System.Math.Abs(p2.Y - p1.Y) < float.Epsilon)
        {
            m2 = -(p3.X - p2.X) / (p3.Y - p2.Y);
            mx2 = (p2.X + p3.X) * 0.5f;
            my2 = (p2.Y + p3.Y) * 0.5f;
            xc = (p2.X + p1.X) * 0.5f;
            yc = m2 * (xc - mx2) + my2;
        }
        else if (System.Math.Abs(p3.Y - p2.Y) < float.Epsilon)
        {
            m1 = -(p2.X - p1.X) / (p2.Y - p1.Y);
            mx1 = (p1.X + p2.X) * 0.5f;
            my1 = (p1.Y + p2.Y) * 0.5f;
            xc = (p3.X + p2.X) * 0.5f;
            yc = m1 * (xc - mx1) + my1;
        }
        else
        {
            m1 = -(p2.X - p1.X) / (p2.Y - p1.Y);
            m2 = -(p3.X - p2.X) / (p3.Y - p2.Y);
            mx1 = (p1.X + p2.X) * 0.5f;
            mx2 = (p2.X + p3.X) * 0.5f;
            my1 = (p1.Y + p2.Y) * 0.5f;
            my2 = (p2.Y + p3.Y) * 0.5f;
            xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
            yc = m1 * (xc - mx1) + my1;
        }

        float dx = p2.X - xc;
        float dy = p2.Y - yc;
        float rsqr = dx * dx + dy * dy;

        dx = p.X - xc;
        dy = p.Y - yc;
        float drsqr = dx * dx + dy * dy;

        return (drsqr <= rsqr);
    }


}
