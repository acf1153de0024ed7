/*
 * Declares the Voronoi cell and point records used by land generation. A cell stores index lists
 * into C_WorldGraph's shared corner and edge lists. For that reason, GetEdgeCorner1/2 and
 * CalculateTrueCentre need C_WorldGraph.m_Instance and its data to be loaded. C_Point holds x, y,
 * height, a type and neighbour indexes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// C_Voronoi单元格存储它所包含的数据，类似于线和点。
/// 每个单元格都包括表示其类型的整数。
/// </summary>
[Serializable]
public class C_VoronoiCell
{
	public List<int> m_DelaunyTriangleIndexes = new List<int>(); //索引
	public List<int> m_CornerIndexes = new List<int>();
	public List<int> m_EdgeIndexes = new List<int>();   //保留Voronoi图中单元格的所有数据
	public List<int> m_Neighbours = new List<int>();    //存储相邻单元格的索引

	public C_Point m_CentrePoint;
	/// <summary>
	/// Starts equal to the construction point and is replaced by the bounding-box centre in
	/// CalculateTrueCentre.
	/// </summary>
	public C_Point m_TrueCentre;
	public int m_Type;

	public C_VoronoiCell()
	{
	}

	/// <summary>
	/// 当前单元格的构造函数
	/// </summary>
	/// <param name="x">当前单元格的X坐标.
	/// </param>
	/// <param name="y">当前单元格的Y坐标.
	/// </param>
	/// <param name="type">当前单元格的类型.
	/// </param>
	public C_VoronoiCell(float x,float y,int type)
	{
		m_CentrePoint = new C_Point(x, y);
		m_TrueCentre = new C_Point(x, y);
		m_Type = type;
	}
	// 获得指定边缘的第一个角和第二个角。
	public C_Point GetEdgeCorner1(int edge)
	{
		// edge is a position in this cell's own edge list, not a global edge index.
		int edgeindex = m_EdgeIndexes[edge];
		int cornerindex = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edgeindex].p1;
		return C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex];
	}

	public C_Point GetEdgeCorner2(int edge)
	{
		int edgeindex = m_EdgeIndexes[edge];
		int cornerindex = C_WorldGraph.m_Instance.m_Data.m_VoronoiEdgeList[edgeindex].p2;
		return C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerindex];
	}

	public void CalculateTrueCentre()
	{
		// Bounds start at 10000 for the minima and 0 for the maxima, so corners are expected
		// within 0-10000; with no corners, the centre comes out as (5000, 5000).
		float minx = 10000;
		float maxx = 0;
		float miny = 10000;
		float maxy = 0;
		int count = m_CornerIndexes.Count;
		for (int i = 0; i < count; i++)     //取出角落里的所有点并存储最高和最低x坐标和y坐标
		{
			int index = m_CornerIndexes[i];
			C_Point p = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[index];

			if (p.X > maxx)
				maxx = p.X;

			if (p.X < minx)
				minx = p.X;

			if (p.Y > maxy)
				maxy = p.Y;

			if (p.Y < miny)
				miny = p.Y;
		}
		// Example: corners spanning x 2..8 and y 1..5 give a true centre of (5, 3), the
		// bounding-box midpoint rather than the corner average.
		m_TrueCentre = new C_Point(minx + ((maxx - minx) / 2), miny + ((maxy - miny) / 2));  //存储存储的数据并计算他的“真实中心”
	}
}

/// <summary>
/// 包含x，y和每个点对象的高度值的类。
/// </summary>
/////////////////////////////////////////////////////////////////////////////////////////////////
//变量
//以x、y、高度和类型为顶点
//"邻居"作为一个整数列表
/////////////////////////////////////////////////////////////////////////////////////////////////
public class C_Point
{
	protected float _X;		//存储X坐标
	protected float _Y;		//存储Y坐标
	protected float _Height;//存储对象高度

	/// <summary>
	//x，y值的访问器/设置器对
	/// </summary>
	public float X
	{
		get { return _X; }
		set { _X = value; }
	}
	public float Y
	{
		get { return _Y; }
		set { _Y = value; }
	}
	/// <summary>
	//高度的访问器/访问器对。
	/// </summary>
	public float Height
	{
		get { return _Height; }
		set { _Height = value; }
	}

	public int type;					//存储对象类型
	public List<int> Neighbours = new List<int>();
	public C_Point()
	{

	}
	/// <summary>
	//为对象创建一个新点。
	/// </summary>
	/// <param name="x">对象的x轴点。</param>
	/// <param name="y">对象的Y轴点。</param>
	public C_Point(float x, float y)
	{
		_X = x;
		_Y = y;
		_Height = 0;
	}
	/// <summary>
	//在x和y轴上与其他相关对象进行比较。
	//防止不同高度的点被不正确地认为不相等。
	/// </summary>
	/// <param name="other">将比较这个点。</param>
	/// <returns>
	/// 如果相等，则为真，否则为假。
	/// </returns>
	public bool Equals2D(C_Point other)
	{
		// Uses exact float equality, so both coordinates must be identical; Height and type are
		// ignored.
		return X == other.X && Y == other.Y;
	}
}
