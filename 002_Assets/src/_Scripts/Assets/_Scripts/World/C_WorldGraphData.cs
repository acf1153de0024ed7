using System;
using System.Collections.Generic;

/// <summary>
/// Everything C_WorldGraph builds for one island: the seed points, their Delaunay triangles,
/// the Voronoi corners (the triangles' circumcentres), the Voronoi edges between them and the cells.
/// C_SaveManager stores it as {Island}Graph.xml through XmlSerializer, so every list is public and made here.
/// </summary>
[Serializable]
public class C_WorldGraphData
{
	public List<C_Point> m_PointList = new List<C_Point>();
	public List<C_Triangle> m_TriangleList = new List<C_Triangle>();
	public List<C_Point> m_VoronoiCornerList = new List<C_Point>();
	public List<C_Edge> m_VoronoiEdgeList = new List<C_Edge>();
	public List<C_VoronoiCell> m_C_VoronoiCellList = new List<C_VoronoiCell>();
	public string m_IslandName = string.Empty;

	public C_WorldGraphData()
	{
	}
}
