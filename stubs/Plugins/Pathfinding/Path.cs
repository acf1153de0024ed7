// Stand-in for the A* Pathfinding Project: Pathfinding.Path and ABPath (a path from a start to a goal) and OnPathDelegate.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public enum PathCompleteState
	{
		NotCalculated = 0,
		Error = 1,
		Complete = 2,
	}

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();	// the points to walk through, in world space
		public List<GraphNode> path = new List<GraphNode>();		// the nodes the path goes through
		public OnPathDelegate callback;
		public PathCompleteState CompleteState = PathCompleteState.NotCalculated;
		public string errorLog = "";

		public bool error { get { return CompleteState == PathCompleteState.Error; } }

		public bool IsDone()
		{
			return CompleteState != PathCompleteState.NotCalculated;
		}

		public void Error(string message)
		{
			CompleteState = PathCompleteState.Error;
			errorLog += message;
		}
	}

	/// <summary>
	/// a path from one point to another.
	/// </summary>
	public class ABPath : Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;
		public Vector3 originalStartPoint;
		public Vector3 originalEndPoint;
		public GraphNode startNode;
		public GraphNode endNode;

		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			ABPath p = new ABPath();
			p.originalStartPoint = start;
			p.originalEndPoint = end;
			p.startPoint = start;
			p.endPoint = end;
			p.callback = callback;
			return p;
		}

		/// <summary>
		/// finds the path: from the walkable node nearest the start to the one nearest the goal that the
		/// start's area holds (as A*'s path constraint: a goal beyond a cliff or water ends the path as near as
		/// the ground goes), through the grid's nodes by A* (joined straight when no graph is scanned); an
		/// error when the start has no walkable node. vectorPath runs from the start's clamped point through
		/// the nodes' positions to the end's.
		/// </summary>
		internal void Calculate()
		{
			NNConstraint constraint = NNConstraint.Default;
			NNInfo start = Nearest(originalStartPoint, constraint);
			constraint.constrainArea = start.constrainedNode != null;
			constraint.area = constraint.constrainArea ? (int)start.constrainedNode.Area : -1;
			NNInfo end = Nearest(originalEndPoint, constraint);
			if (start.constrainedNode == null || end.constrainedNode == null)
			{
				Error("Couldn't find a walkable node near the " + (start.constrainedNode == null ? "start" : "end") + " point.");
				return;
			}
			startNode = start.constrainedNode;
			endNode = end.constrainedNode;
			startPoint = start.clampedPosition;
			endPoint = end.clampedPosition;
			List<GraphNode> nodes = AstarPath.active != null ? AstarPath.active.FindPath(startNode, endNode) : new List<GraphNode> { startNode, endNode };
			if (nodes == null)
			{
				Error("No path joins the start and the end point.");
				return;
			}
			path.Clear();
			vectorPath.Clear();
			path.AddRange(nodes);
			foreach (GraphNode node in nodes)
				vectorPath.Add((Vector3)node.position);
			vectorPath[0] = startPoint;
			vectorPath[vectorPath.Count - 1] = endPoint;
			CompleteState = PathCompleteState.Complete;
		}

		private static NNInfo Nearest(Vector3 position, NNConstraint constraint)
		{
			if (AstarPath.active != null)
				return AstarPath.active.GetNearest(position, constraint);
			GraphNode node = new GraphNode((Int3)position);
			NNInfo info = new NNInfo(node);
			info.clampedPosition = position;
			info.constrainedNode = node;
			return info;
		}
	}
}
