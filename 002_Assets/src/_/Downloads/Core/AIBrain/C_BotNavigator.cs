using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

// Walks a bot (or a hare) along the A* path to where its state wants to go: asks the Seeker for a path when the
// destination changes, and hands the owner, within each NavigateTowards call, the direction to walk along it.
[RequireComponent(typeof(Seeker))]
public class C_BotNavigator : MonoBehaviour
{
	// Reached the end of the path now being followed: one reached in another state of the bot's brain is not
	// inherited by the state that follows it (a bot without a brain, a hare, keeps it until its next path).
	public bool m_HasReachedPathEnd
	{
		get { return m_ReachedPathEnd && m_ReachedInState == BrainState(); }
		set { m_ReachedPathEnd = value; m_ReachedInState = BrainState(); }
	}
	public bool m_IsWithinSlowDistance;
	public float m_StuckTime;

	public float m_SlowDistance = 1.5f;			// closer than this to the path's end, the bot slows down
	public float m_MinimumNodeHug = 0.5f;		// a node counts as reached at least this close
	public float m_RepathDistance = 0.1f;		// a destination moved further than this asks for a new path
	public float m_StuckRepathTime = 3.0f;		// stuck this long on a path, ask for a new one
	public float m_StuckSpeed = 0.1f;			// moving slower than this while on a path counts as stuck

	private Action<Vector3> m_NavigationDirectionDelegate;
	private Seeker m_pSeeker;
	private List<Vector3> m_Path;
	private int m_CurrentNode;
	private Vector3 m_Destination;
	private bool m_HasDestination;
	private int m_PathRequestCount;
	private Vector3 m_LastPosition;
	private bool m_ReachedPathEnd;
	private string m_ReachedInState;
	private C_BotAICore m_pBrain;

	public void SetNavigationDirectionDelegate(Action<Vector3> navigationDirectionDelegate)
	{
		m_NavigationDirectionDelegate = navigationDirectionDelegate;
	}

	public bool HasReachedPathEnd()
	{
		return m_HasReachedPathEnd;
	}

	// Called every frame by the states: keeps the path while the destination stays, and repaths when it moves.
	public void NavigateTowards(Vector3 destination, float pathNodeHug)
	{
		if (!m_HasDestination || (destination - m_Destination).sqrMagnitude > m_RepathDistance * m_RepathDistance)
		{
			m_Destination = destination;
			m_HasDestination = true;
			m_HasReachedPathEnd = false;
			RequestPath();
		}
		else if (!m_HasReachedPathEnd && m_StuckTime > m_StuckRepathTime)
		{
			RequestPath();
		}

		FollowPath(Mathf.Max(pathNodeHug, m_MinimumNodeHug));
	}

	// Forgets the path and the destination (the next NavigateTowards asks for a new path) and stands still.
	// m_HasReachedPathEnd is kept: the callers read it after stopping.
	public void StopFollowingPath()
	{
		m_Path = null;
		m_HasDestination = false;
		m_PathRequestCount++;			// a path still on its way is dropped
		m_IsWithinSlowDistance = false;
		m_StuckTime = 0;
		SendDirection(Vector3.zero);
	}

	// The nearest walkable node's position (x and z; y is kept), or the point itself without a graph.
	public Vector3 ClampVectorToNearestValidNode(Vector3 pos)
	{
		if (AstarPath.active == null)
		{
			return pos;
		}

		NNConstraint constraint = new NNConstraint();
		constraint.walkable = true;

		NNInfo info = AstarPath.active.GetNearest(pos, constraint);
		if (info.node == null)
		{
			return pos;
		}

		pos.x = info.clampedPosition.x;
		pos.z = info.clampedPosition.z;
		return pos;
	}

	void LateUpdate()
	{
		// a state that ended leaves no reached end for a later state of the same name
		if (m_ReachedInState != BrainState())
		{
			m_ReachedPathEnd = false;
		}

		// Stuck: on a path, not at its end, and hardly moving.
		Vector3 moved = transform.position - m_LastPosition;
		moved.y = 0;
		m_LastPosition = transform.position;

		if (m_Path == null || m_HasReachedPathEnd || Time.deltaTime <= 0)
		{
			m_StuckTime = 0;
			return;
		}

		if (moved.magnitude < m_StuckSpeed * Time.deltaTime)
		{
			m_StuckTime += Time.deltaTime;
		}
		else
		{
			m_StuckTime = 0;
		}
	}

	private void RequestPath()
	{
		m_StuckTime = 0;
		m_LastPosition = transform.position;

		// Until the path comes, head straight for the destination.
		m_Path = new List<Vector3>();
		m_Path.Add(m_Destination);
		m_CurrentNode = 0;

		if (m_pSeeker == null)
		{
			m_pSeeker = GetComponent<Seeker>();
		}
		if (m_pSeeker == null)
		{
			return;
		}

		int request = ++m_PathRequestCount;
		m_pSeeker.StartPath(transform.position, m_Destination, p => OnPathComplete(p, request));
	}

	private void OnPathComplete(Path p, int request)
	{
		// Only the latest request counts; a failed path (no ground joins them) stands the bot still, an empty one
		// keeps the straight line.
		if (request == m_PathRequestCount && p != null && p.error)
		{
			m_Path = null;
		}
		if (request != m_PathRequestCount || p == null || p.error || p.vectorPath == null || p.vectorPath.Count == 0)
		{
			return;
		}

		m_Path = new List<Vector3>(p.vectorPath);
		m_CurrentNode = 0;
	}

	private void FollowPath(float nodeHug)
	{
		if (m_Path == null || m_Path.Count == 0)
		{
			m_IsWithinSlowDistance = false;
			SendDirection(Vector3.zero);
			return;
		}

		Vector3 position = transform.position;

		// Pass every node that is within hugging distance; the last one is the end of the path.
		while (m_CurrentNode < m_Path.Count && LateralDistance(position, m_Path[m_CurrentNode]) <= nodeHug)
		{
			m_CurrentNode++;
		}

		if (m_CurrentNode >= m_Path.Count)
		{
			m_CurrentNode = m_Path.Count;
			m_HasReachedPathEnd = true;
		}

		if (m_HasReachedPathEnd)
		{
			m_IsWithinSlowDistance = false;
			SendDirection(Vector3.zero);
			return;
		}

		m_IsWithinSlowDistance = LateralDistance(position, m_Path[m_Path.Count - 1]) < m_SlowDistance;

		Vector3 direction = m_Path[m_CurrentNode] - position;
		direction.y = 0;
		SendDirection(direction.normalized);
	}

	private string BrainState()
	{
		if (m_pBrain == null)
		{
			m_pBrain = GetComponent<C_BotAICore>();
		}
		return m_pBrain != null ? m_pBrain.m_CurrentStateName : null;
	}

	private void SendDirection(Vector3 direction)
	{
		if (m_NavigationDirectionDelegate != null)
		{
			m_NavigationDirectionDelegate(direction);
		}
	}

	private static float LateralDistance(Vector3 a, Vector3 b)
	{
		a.y = 0;
		b.y = 0;
		return Vector3.Distance(a, b);
	}
}
