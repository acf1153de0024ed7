/*
 * Moves a wisp creature over the terrain: it rises out of the ground, tours randomly placed spots
 * near its target, then circles the destination, and later sinks away and destroys itself. Every
 * frame it moves on the x/z plane, then reads the height from a downward raycast onto the terrain
 * collider, clamps that to sea level and adds m_FlyHeight and a bob.
 */
using System;
using UnityEngine;

public class C_Wisp : MonoBehaviour 
{
	public Transform m_WingL;
	public Transform m_WingR;
	public float m_Flap;
	public float m_FlapSpeed;
	public Vector3 m_Destination;
	public Vector3 m_GuardPoint;
	public float m_Speed;
	public Vector3 m_Dir;

	public Vector3 m_Pos;
	
	public float m_FlyHeight;
	
	public Vector3[] m_VisitSpots;
	public int m_NumVistSpots;
	
	/// <summary>
	/// This starts as a duration and becomes an absolute time once the wisp first reaches its
	/// destination.
	/// </summary>
	public float m_PostCacheDieTime = 10;
	
	private int _currentSpot;
	private Vector2 _currentSpotPosition;
	/// <summary>
	/// Setting the index also caches that spot's x/z, so arrival checks in Update avoid rebuilding
	/// the vector.
	/// </summary>
	private int m_CurrentSpot {
		get { return _currentSpot; }
		set { _currentSpot = value; _currentSpotPosition = new Vector2 (m_VisitSpots[_currentSpot].x,
						m_VisitSpots[_currentSpot].z); }
	}
	
	public GameObject m_TargetObject;

	void Start () 
	{
		// Starting at -5 puts the wisp below ground; Update raises it by 3 units/s until it
		// reaches 2.
		m_FlyHeight = -5 ;
		m_GuardPoint = Vector3.zero;
		
		if (m_NumVistSpots <= 0)
		{
			m_NumVistSpots = 2;
		}
		
		m_VisitSpots = new Vector3[m_NumVistSpots];
		
		float range = 50.0f;
		
		for (int i=0; i<m_NumVistSpots; i++)
		{
			// Each spot lies within 50 units of the target on x and z and is clamped to between 30
			// and 950 on both axes.
			m_VisitSpots[i] = m_TargetObject.transform.position;
			m_VisitSpots[i].x += UnityEngine.Random.Range(-range, range);
			m_VisitSpots[i].z += UnityEngine.Random.Range(-range, range);

			if (m_VisitSpots[i].x < 30)
			{
				m_VisitSpots[i].x = 30;
			}
			else if (m_VisitSpots[i].x > 950)
			{
				m_VisitSpots[i].x = 950;
			}
				
			if (m_VisitSpots[i].z < 30)
			{
				m_VisitSpots[i].z = 30;
			}
			else if (m_VisitSpots[i].z > 950)
			{
				m_VisitSpots[i].z = 950;
			}
		}
		
		// The tour runs from the last index down to 1, and reaching index 0 switches to the
		// destination.
		m_CurrentSpot = m_NumVistSpots-1;
	}
	
	void Update () 
	{
		// Losing the target, or passing the die time after arriving, makes the wisp climb by 1
		// unit/s; at a height of 100 it is destroyed.
		if (m_TargetObject == null)
		{
			// collapse
			m_FlyHeight += 1 * Time.deltaTime;
		}
		
		// collapse after time
		if (m_GuardPoint != Vector3.zero && Time.time > m_PostCacheDieTime)
		{
			m_FlyHeight += 1 * Time.deltaTime;
		}
		
		if (m_FlyHeight< 2)
		{
			m_FlyHeight += 3 * Time.deltaTime;
		}
		if (m_FlyHeight >= 100)
		{
			Destroy(gameObject);
			return;
		}
		
		// get pos and direction to target
		
		m_Pos = transform.position;
		Vector2 pos = new Vector2(m_Pos.x, m_Pos.z);
		
		if (m_CurrentSpot > 0)
		{
			// do tour of grab cache locations first
			if ((pos - _currentSpotPosition).sqrMagnitude < 4)
			{
				m_CurrentSpot--;
			}
			else 
			{
				m_Dir = m_VisitSpots[m_CurrentSpot] - m_Pos;
				m_Dir = m_Dir.normalized;
				
				m_Pos += m_Dir * (m_Speed * Time.deltaTime);
			}
		}
		else
		{
			// then head to cache, swirl about it in a circle
			Vector2 destPos = new Vector2 (m_Destination.x, m_Destination.z);
			// A squared distance under 4 means within 2 units on the x/z plane, so height does not
			// affect arrival.
			if ((pos - destPos).sqrMagnitude < 4)
			{
				if (m_GuardPoint == Vector3.zero)
				{
					// stay near this point forever
					m_GuardPoint = m_Destination;
					// Converted only on the first arrival, because m_GuardPoint is zero until
					// then.
					m_PostCacheDieTime = Time.time + m_PostCacheDieTime;
				}
				
				// Each later arrival picks a new random point within 6 units of the guard point,
				// which makes the wisp wander around it.
				m_Destination = m_GuardPoint + new Vector3(UnityEngine.Random.Range(-6,6),0,
				                                           UnityEngine.Random.Range(-6,6));
			}
			
			m_Dir = m_Destination - m_Pos;
			m_Dir = m_Dir.normalized;
			m_Pos += m_Dir * (m_Speed * Time.deltaTime);
		}
		
		// bob
		float xOffset = 2 * Mathf.Sin(Time.time);
		float zOffset = 2.5f * Mathf.Sin(Time.time * 0.6f);
		m_Pos.x += xOffset * Time.deltaTime;
		m_Pos.z += zOffset * Time.deltaTime;
		
		// set height on slope
		m_Pos.y = 400;
		// The ray starts from y = 400, so terrain up to that height is found.
		Ray r = new Ray(m_Pos,Vector3.down);
		RaycastHit hit;

		if (C_WorldTerrain.m_Instance.gameObject.collider.Raycast(r,out hit,500.0f))
		{
			// ground
			float height = hit.point.y;
			if (height < C_ChangeIslands.m_Instance.m_SeaLevel)
			{
				height = C_ChangeIslands.m_Instance.m_SeaLevel;
			}
			
			m_Pos.y = height + m_FlyHeight + (0.5f * Mathf.Sin(Time.time));
		}
		
		transform.position = m_Pos;
		
		
		transform.LookAt(m_Pos + m_Dir);
		
		// wings flap 
		m_Flap += m_FlapSpeed * Time.deltaTime;
		
		// get angle
		Vector3 angle = m_WingL.transform.eulerAngles;
		
		angle.z = 40 * Mathf.Sin(m_Flap);
		angle.x = 40 * Mathf.Sin(m_Flap);
		
		m_WingL.transform.eulerAngles = angle;
		
		// The right wing mirrors the left by adding a half turn of yaw to the same flap angles.
		angle.y += 180;
		
		m_WingR.transform.eulerAngles = angle;		
	}
}
