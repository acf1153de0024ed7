// Stand-in for the A* Pathfinding Project: Pathfinding.NNConstraint and NNInfo (what a nearest-node query asks and finds).
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// the conditions a node must meet to be returned by AstarPath.GetNearest.
	/// </summary>
	public class NNConstraint
	{
		public bool constrainWalkability = true;
		public bool walkable = true;
		public bool constrainArea = false;
		public int area = -1;
		public bool constrainTags = true;
		public int tags = -1;

		/// <summary>
		/// a constraint that accepts every node.
		/// </summary>
		public static NNConstraint None
		{
			get
			{
				NNConstraint constraint = new NNConstraint();
				constraint.constrainWalkability = false;
				constraint.constrainArea = false;
				constraint.constrainTags = false;
				return constraint;
			}
		}

		public static NNConstraint Default
		{
			get { return new NNConstraint(); }
		}

		public virtual bool Suitable(GraphNode node)
		{
			if (node == null)
				return false;
			if (constrainWalkability && node.Walkable != walkable)
				return false;
			if (constrainArea && area >= 0 && node.Area != area)
				return false;
			if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0)
				return false;
			return true;
		}
	}

	/// <summary>
	/// the node found by a nearest-node query, and the closest point on it to the position asked.
	/// </summary>
	public struct NNInfo
	{
		public GraphNode node;
		public GraphNode constrainedNode;
		public Vector3 clampedPosition;

		public NNInfo(GraphNode node)
		{
			this.node = node;
			constrainedNode = null;
			clampedPosition = node != null ? (Vector3)node.position : Vector3.zero;
		}
	}
}
