using System;

/// <summary>
/// An edge between two point indexes: a Delaunay edge while triangulating, a Voronoi edge (two corner indexes) in the graph.
/// type is the region type on the edge (set to the sea type along the coast), hasgate is 0 or 0.5 when the wall along it has a gate.
/// </summary>
[Serializable]
public class C_Edge
{
	public int p1;
	public int p2;
	public int type;
	public float hasgate;

	public C_Edge()
	{
	}

	public C_Edge(int a, int b)
	{
		p1 = a;
		p2 = b;
	}

	/// <summary>
	/// Two edges are the same edge whichever way round their ends are given.
	/// </summary>
	public bool Equals(C_Edge other)
	{
		if (ReferenceEquals(other, null))
		{
			return false;
		}
		return (p1 == other.p1 && p2 == other.p2) || (p1 == other.p2 && p2 == other.p1);
	}
}
