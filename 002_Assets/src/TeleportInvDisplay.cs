using UnityEngine;

/// <summary>
/// Pie display of returned pieces: one wedge per piece, out of m_MaxNumTelePeices, around a circle.
/// It pulses brightness and plays particles and sound when the count changes.
/// </summary>
public class C_TeleportInvDisplay : MonoBehaviour
{

	public int	m_LastNumPeices;//number of peices current
	
	public int	m_NumPeices;//number of peices current
	public float	m_Radius;
	
	public float 	m_PulseTimer;
	
	public ParticleSystem	m_pParticles;
	public GameObject 		m_pFadePeiceMat;
	public float			m_DropTimer;

	public Renderer			m_pBGTiles;
	
	void Start () 
	{
		renderer.material.SetColor("_Color", Color.white);
		
		m_NumPeices = 0;
		m_PulseTimer = 0.0f;
		m_Radius = 3.0f;
		m_LastNumPeices = m_NumPeices;
		
		m_pParticles.enableEmission = false;
		
		m_pFadePeiceMat.renderer.material.SetColor("_TintColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
		
		// Without a progress manager the mesh is not built here and the count stays 0.
		if(C_ProgressManager.m_Instance != null)
		{
			m_NumPeices = C_ProgressManager.m_Instance.m_Data.m_NumReturned;
			MakeMesh();
		}
	}
	
	void OnEnable()
	{
		// The background tiles are hidden while this display is enabled and shown again when it is
		// disabled.
		m_pBGTiles.enabled = false;
		m_pParticles.Clear();
	}
	
	void OnDisable()
	{
		m_pBGTiles.enabled = true;
		m_pParticles.Clear();
	}
	
	void Update () 
	{
	
		int old = m_NumPeices;
		
		if(C_ProgressManager.m_Instance != null)
		{
			m_NumPeices = C_ProgressManager.m_Instance.m_Data.m_NumReturned;
		}
		
		// Any change in the count, up or down, rebuilds the mesh and plays the effects.
		if(old != m_NumPeices)
		{
			Refresh();
		}
	
	
		// Real time is used so the pulse keeps going when timeScale is 0.
		m_PulseTimer = Time.realtimeSinceStartup;
		m_PulseTimer *= 2.0f;
		
		float change = Mathf.Sin(m_PulseTimer);
		change++;
		change /= 4.0f;
		// Brightness = (sin + 1) / 4 + 0.25, which ranges from 0.25 to 0.75. For example, sin = 1
		// gives 0.75. One period lasts pi seconds.
		change += 0.25f;
		
		// sharedMaterial changes every renderer that uses this material.
		renderer.sharedMaterial.SetColor("_Color", new Color(change, change, change));
		
		
		//particles on a timer
		if(m_DropTimer > 0.0f)
		{
			m_DropTimer -= 1.0f * Time.deltaTime;
			
			float color = m_DropTimer/3.0f;
		}
		else
		{
			// Emission is turned off once the 3 s set in Refresh runs out.
			m_pParticles.enableEmission = false;
		}
	}
	
	public void SaveQuickSave()
	{
		//check we are healthy first
		if(!CanPlayerSave())
		{
			return;
		}

		//this forces my system to regen islands on loading from boat
		C_ChangeIslands.m_Instance.m_ArrivalPoint = "Middle";
			
		//Save!
		C_SaveManager.m_Instance.SaveAutoSave();
		
		
		if(C_Notification.m_Instance != null)
		{
			C_Notification.m_Instance.ShowNotification("保存游戏中");
		}
	}
	
	public bool CanPlayerSave()
	{
		GameObject fakeplayer = GameObject.Find("P_PlayerSystem");
		if(fakeplayer == null)
		{
			Debug.Log("未发现检查旅行船的玩家");
			return false;
		}
		
		if(fakeplayer.GetComponent<C_BleedMonitor>().m_IsBleeding)
		{
			C_Notification.m_Instance.ShowNotification("你无法在流血时这么做!");
			return false;
		}
		if(fakeplayer.GetComponent<C_StarvingMonitor>().m_IsStarving)
		{
			C_Notification.m_Instance.ShowNotification("你无法在挨饿时这么做!");
			return false;
		}
		
		return true;
	}

	
	public void Refresh()
	{
		MakeMesh();
		
		m_pParticles.enableEmission = true;
		
		m_pParticles.Emit(6);
		m_DropTimer = 3.0f;
	
		audio.Play();

	}
	
	public void MakeMesh()
	{
		int num = m_NumPeices;
		
		int total = 10;
		
		total = C_ProgressManager.m_Instance.m_Data.m_MaxNumTelePeices;
		// A zero total is replaced to avoid dividing by zero below.
		if(total == 0) //for a new game
		{
			total = 12; //should be impossible
		}
			
		
		float degreechange = 2.0f * Mathf.PI; 
		// Each wedge spans 2*pi / total, e.g. a total of 12 gives 30 degrees.
		degreechange /= (float)total;
		
		
		float rad = m_Radius;
		// The first wedge starts at the top and later ones follow clockwise, since the angle
		// decreases. A count above total wraps past a full circle.
		float angle = Mathf.PI / 2.0f; //start with 90 degrees from circle where pies are complete

		
		
		Mesh m = GetComponent<MeshFilter>().mesh;
		m.Clear();
		
		// Vertices are not shared: each piece adds 3, so a count of 0 gives an empty mesh.
		Vector3[] newVertices = new Vector3[num * 3];  // Three points per triangle

		int[] newTriangles = new int[num * 3];    // Each triangle consists of vertex indices, three per triangle
		
		Vector2[] newUv = new Vector2[num * 3]; // uv mapping points to material ,aussume nothing

		int n = 0;
		
		
		for(int f = 0; f < num; f++) // display from the right
		{
			n = f * 3;

			//make a triangles pointingTowardsThePlayer positions in circle
			newVertices[n] = new Vector3(0.0f,0.0f, 0.2f); //center
			newVertices[n+1] = new Vector3(rad * Mathf.Cos (angle), rad * Mathf.Sin(angle), 0.2f);
			newVertices[n+2] = new Vector3(rad * Mathf.Cos (angle - degreechange), rad * Mathf.Sin(angle - degreechange), 0.2f);
			
			//dummy uv values
			newUv[n] = Vector2.zero;
			newUv[n+1]= Vector2.zero;
			newUv[n+2] = Vector2.zero;

			//POINT ALL THE TRIANGLES IN SAME DIRECTION
			newTriangles[n]=n;
			newTriangles[n+1]=n+1;
			newTriangles[n+2]=n+2;
						
			//change to next peice
			angle -= degreechange;
		}

		
		
		
		m.vertices = newVertices;
		m.uv = newUv;
		m.triangles = newTriangles;

				
		// Recalculate the normals
		m.RecalculateNormals();
		m.RecalculateBounds();
	}
}
