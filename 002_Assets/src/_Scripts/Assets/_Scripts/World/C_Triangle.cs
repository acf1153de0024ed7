using System;

/// <summary>
/// A Delaunay triangle: the indexes of its three points in C_WorldGraphData.m_PointList.
/// </summary>
[Serializable]
public class C_Triangle
{
	public int p1;
	public int p2;
	public int p3;

	public C_Triangle()
	{
	}

	public C_Triangle(int a, int b, int c)
	{
		p1 = a;
		p2 = b;
		p3 = c;
	}
}
