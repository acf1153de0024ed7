// Stand-in for the A* Pathfinding Project: Seeker (asks for paths for its object and hands them to a callback on a later frame).
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// StartPath computes the path at once but, as in A*, hands it to the callbacks
/// (the one given, then pathCallback) in the Seeker's next Update, never inside the call.
/// A new StartPath drops a path that hasn't been handed over yet.
/// </summary>
public class Seeker : MonoBehaviour
{
	public OnPathDelegate pathCallback;

	protected Path m_Path;				// the latest path asked for
	protected Path m_PendingPath;		// computed, not yet handed to its callback
	protected OnPathDelegate m_PendingCallback;

	public List<Vector3> lastCompletedVectorPath = new List<Vector3>();
	public List<GraphNode> lastCompletedNodePath = new List<GraphNode>();

	public Path GetCurrentPath()
	{
		return m_Path;
	}

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		return StartPath(ABPath.Construct(start, end, null), callback);
	}

	public Path StartPath(Path p, OnPathDelegate callback = null)
	{
		if (m_PendingPath != null)
			m_PendingPath.Error("Canceled path because a new one was requested.");
		ABPath abPath = p as ABPath;
		if (abPath != null)
			abPath.Calculate();
		else if (!p.IsDone())
			p.Error("Only paths from a start to an end can be calculated.");
		m_Path = p;
		m_PendingPath = p;
		m_PendingCallback = callback;
		return p;
	}

	void Update()
	{
		if (m_PendingPath == null)
			return;
		Path p = m_PendingPath;
		OnPathDelegate callback = m_PendingCallback;
		m_PendingPath = null;
		m_PendingCallback = null;
		if (!p.error)
		{
			lastCompletedVectorPath = p.vectorPath;
			lastCompletedNodePath = p.path;
		}
		if (p.callback != null)
			p.callback(p);
		if (callback != null)
			callback(p);
		if (pathCallback != null)
			pathCallback(p);
	}
}
