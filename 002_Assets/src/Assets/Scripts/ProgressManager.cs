/*
 * Tracks teleport-piece progress across islands and runs the scripted end-game camera sequence.
 * Drop or ReDrop creates a fresh holder transform whose children are full or empty caches, and the
 * counting and lookup methods read those children. Those methods also record per-island counts and
 * the running total in m_Data. When ReturnAPeice brings the returned count up to the total,
 * StartEndSequence sets m_IsGoingToEndGame, and Update then plays a fixed timeline measured from
 * m_EndStartTime. Awake must run before other scripts use m_Instance, and Start must create m_Data
 * before any method that touches it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class C_ProgressManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one every caller reaches.
	/// </summary>
	public static C_ProgressManager m_Instance { get; private set; }
	
	public C_GameProgressData m_Data;
	
	public GameObject m_pTeleportCacheFull;
	public GameObject m_pTeleportCacheEmpty;

	/// <summary>
	/// Target cache counts used by DropTeleportParts; on the centre island the cache placed beside
	/// the deposit stone counts toward this number.
	/// </summary>
	public int m_DesiredPeciesPerIsland = 5;
	public int m_DesiredPeciesOnCentreIsland = 5;
	/// <summary>
	/// Parent of every spawned cache, created by MakeHolder; child order is the order used by
	/// ReturnACache, ReturnAliveCaches and ReturnAliveCacheContents.
	/// </summary>
	public Transform m_pTelePeiceHolder;
	
	
	/// <summary>
	/// Last count passed to RememberPeicesForThisIsland for the island that is currently loaded.
	/// </summary>
	public int m_NumPeciesOnThisIsland;
	
	public float m_EndGameTimer;
	
	
	
	/// <summary>
	/// Time.time when the ending began; every step of the Update timeline is an offset from this
	/// value.
	/// </summary>
	public float m_EndStartTime;
	public GameObject m_pPlayerCam;
	public float m_EndGameCamDist;
	public float m_EndGameCamAngle;
	public Vector3 m_OrbitLocation;
	public Vector3 m_LookAtLocation;
	public GameObject m_pEndGameStone;
	public GameObject m_pEndGameBurst;
	public GameObject m_pEndGameBurst1;
	public float m_ShakeAmount;
	
	public GameObject m_ToolTipPrefab;
	
	public bool m_BurstDone;
	/// <summary>
	/// End-sequence step counter: 0 before the first burst, 1 after it, 2 during the white flash, 3
	/// once the fade has cleared, 4 to 8 as timed steps, and 9 after the final fade to white.
	/// </summary>
	public int m_FlashStage;
	public GrayscaleEffect pGrayscaleEffect;
	
	public bool m_IsGoingToEndGame;
	
	/// <summary>
	/// Region names resolved through C_RegionManager.FindType on every placement attempt; a cell
	/// whose type matches any of them gets no cache.
	/// </summary>
	public string[] m_BannedFragRegions;
	
	
	void Awake ()
	{
		m_Instance = this;
	}
	
	void Start () 
	{
		m_FlashStage = 0;
		m_BurstDone = false;
		m_EndGameTimer = -1;
		
		m_IsGoingToEndGame = false;
		
		// Reset writes into m_Data, so the object has to exist before Reset is called.
		m_Data = new C_GameProgressData();
		Reset();
	}
	
	public void Reset ()
	{
		m_Data.m_CentrePeices = 0;
		m_Data.m_WestPeices = 0;
		m_Data.m_EastPeices = 0;
		m_Data.m_NorthPeices = 0;
		m_Data.m_SouthPeices = 0;
		
		m_Data.m_MaxNumTelePeices = 0;
		m_Data.m_NumReturned = 0;
		
		m_NumPeciesOnThisIsland = 0;
		
		// Both flag arrays hold 20 entries and are indexed by casting ToolTipEvents (and
		// presumably VO events) to int, so those enum values must stay below 20.
		m_Data.m_VOFlags = new bool[20];
		m_Data.m_TooltipFlags = new bool[20];
		
		m_Data.m_DifficultyLevel = 0;
	}
	
	void Update ()
	{
		if (m_IsGoingToEndGame)
		{
			Vector3 dest;
			// The target point sits on a circle of radius m_EndGameCamDist around the orbit point.
			// With the starting radius of 6, the height offset is 0, and it rises by one unit for
			// every unit the radius grows.
			dest.y = m_OrbitLocation.y + (m_EndGameCamDist - 6);
			dest.x = m_OrbitLocation.x + m_EndGameCamDist * Mathf.Sin(m_EndGameCamAngle);
			dest.z = m_OrbitLocation.z + m_EndGameCamDist * Mathf.Cos(m_EndGameCamAngle);
			
			
			Vector3 pos = m_pPlayerCam.transform.position;
			// A factor of 0.3 * deltaTime moves the camera about 0.5% of the remaining distance
			// per frame at 60 fps, so it eases toward the circle and never snaps.
			m_pPlayerCam.transform.position = Vector3.Lerp(pos,dest,0.3f * Time.deltaTime);
			
			pos = m_pPlayerCam.transform.position;
			dest = m_OrbitLocation;
			
			// The look-at point eases from just in front of the camera toward the orbit centre at
			// the same rate, which turns the view gradually.
			m_LookAtLocation = Vector3.Lerp(m_LookAtLocation,dest,0.3f * Time.deltaTime);
			
			m_pPlayerCam.transform.LookAt(m_LookAtLocation,Vector3.up);
			
			// shake
			Quaternion rot = m_pPlayerCam.transform.rotation;
			// Adds a random offset to each raw quaternion component, scaled to at most 0.2 *
			// m_ShakeAmount.
			m_pPlayerCam.transform.rotation = new Quaternion(rot.x + UnityEngine.Random.Range(-m_ShakeAmount,m_ShakeAmount) * 0.2f,
				rot.y + UnityEngine.Random.Range(-m_ShakeAmount,m_ShakeAmount) * 0.2f,
				rot.z + UnityEngine.Random.Range(-m_ShakeAmount,m_ShakeAmount) * 0.2f,
				rot.w + UnityEngine.Random.Range(-m_ShakeAmount,m_ShakeAmount) * 0.2f);
			
			// Before the flash, the shake grows by 0.001 per frame and is capped at 0.1, which
			// takes 100 frames to reach; stage 1 resets it to 0 when the flash starts.
			if (m_FlashStage < 2)
			{
				m_ShakeAmount += 0.001f;
				if (m_ShakeAmount > 0.1f)
				{
					m_ShakeAmount = 0.1f;
				}
			}
			
			if (m_FlashStage >= 2)
			{
				// From the flash onward the camera orbits at 0.2 rad/s and spirals outward at 2
				// units/s.
				m_EndGameCamAngle += 0.2f * Time.deltaTime;
				m_EndGameCamDist += 2.0f * Time.deltaTime;
				
				// whiteVal stays 0 until 7.6 s into the ending and then climbs by 0.1 per second.
				// For example, at 17.6 s it is 1, giving grayscale mix -2, vignette intensity 2,
				// blur 1 and chromatic aberration 3.
				float whiteVal = (Time.time - m_EndStartTime);
				whiteVal -= 7.6f;
				
				if (whiteVal < 0)
				{
					whiteVal = 0;
				}
				whiteVal /= 10;
				
				pGrayscaleEffect.mix = -(2.0f * whiteVal);
				
				m_pPlayerCam.GetComponent<Vignetting>().intensity = (whiteVal * 2);
				m_pPlayerCam.GetComponent<Vignetting>().blur = (whiteVal * 1);
				m_pPlayerCam.GetComponent<Vignetting>().chromaticAberration = (whiteVal * 3);
			}
			
			if (Time.time > m_EndStartTime + 7.1f)
			{
				// Stages only advance in order, so each effect fires once even though the time
				// test stays true on later frames.
				if (m_FlashStage == 0)
				{
					Instantiate(m_pEndGameBurst1,m_OrbitLocation,Quaternion.identity);
					m_FlashStage = 1;
				}
			}
			
			if (Time.time > m_EndStartTime + 7.15f)
			{
				if (m_FlashStage == 1)
				{
					// The white flash starts 0.05 s after the second burst and lasts 5 s; the
					// shake is cleared at the same moment.
					C_ScreenFader.m_Instance.StartFade( new Color(1,1,1,0.5f), 5.0f );
					m_FlashStage = 2;
					m_ShakeAmount = 0;
				}
				
				// Stage 3 waits until the fader reports its timer at 1.0 or more. It then fades to
				// clear over 1 s, enables the vignette at zero intensity and parents a burst to
				// the camera so it travels with it.
				if (m_FlashStage == 2 && C_ScreenFader.m_Instance.m_FadeTimer >= 1.0f)
				{
					C_ScreenFader.m_Instance.StartFade( new Color(0,0,0,0), 1.0f );
					m_FlashStage = 3;
					
					m_pPlayerCam.GetComponent<Vignetting>().enabled = true;
					m_pPlayerCam.GetComponent<Vignetting>().intensity = 0;
					GameObject go = Instantiate(m_pEndGameBurst1,m_pPlayerCam.transform.position,Quaternion.identity) as GameObject;
					go.transform.parent = m_pPlayerCam.transform;
				}
			}
			
			// Stages 4 to 8 only advance one per second from 22 s to 26 s; at 27 s stage 8 starts
			// a 4 s fade to opaque white.
			if (Time.time > m_EndStartTime + 22.0f && m_FlashStage == 3)
			{
				m_FlashStage = 4;
			}
			if (Time.time > m_EndStartTime + 23.0f && m_FlashStage == 4)
			{
				m_FlashStage = 5;
			}
			if (Time.time > m_EndStartTime + 24.0f && m_FlashStage == 5)
			{
				m_FlashStage = 6;
			}
			if (Time.time > m_EndStartTime + 25.0f && m_FlashStage == 6)
			{
				m_FlashStage = 7;
			}
			if (Time.time > m_EndStartTime + 26.0f && m_FlashStage == 7)
			{
				m_FlashStage = 8;
			}
			if (Time.time > m_EndStartTime + 27.0f && m_FlashStage == 8)
			{
				C_ScreenFader.m_Instance.StartFade( new Color(1,1,1,1), 4.0f );
				m_FlashStage = 9;
			}
			
			// The first burst is guarded by its own flag and fires at 6.5 s, ahead of the stage-0
			// burst at 7.1 s.
			if (Time.time > m_EndStartTime + 6.5f && !m_BurstDone)
			{
				Instantiate(m_pEndGameBurst,m_OrbitLocation,Quaternion.identity);
				m_BurstDone = true;
			}
			
			// Loads the credits scene 37 s after the ending began, then clears the flag so Update
			// stops driving the camera.
			if (Time.time > m_EndStartTime + 37.0f)
			{
				// done
				Application.LoadLevel("_EndCredits");
				m_IsGoingToEndGame = false;
			}
		}
	}
	
	/// <summary>
	/// Runs once, when ReturnAPeice sees every piece returned. It freezes player control and UI,
	/// places the end stone at the deposit position, detaches the camera and prepares the orbit
	/// values that Update animates.
	/// </summary>
	void StartEndSequence ()
	{
		m_EndStartTime = Time.time;
		m_EndGameTimer = Time.time + 60;
		
		m_IsGoingToEndGame = true;
		
		C_AudioLayerManager.SetLayerVolume("沃尔特斯先生",1.0f);
		C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_CompletedGame);
		
		
		God.m_Instance.HideUI();

		m_EndGameCamAngle = 0;
		
		Vector3 pos = C_TeleportPeiceEater.m_Instance.transform.position;
		m_OrbitLocation = pos;
		
		// Atan2(dx, dz) pairs with the sin-for-x, cos-for-z layout in Update, so the camera starts
		// its orbit on the side of the deposit where the player stands.
		m_EndGameCamAngle = Mathf.Atan2(C_FPSPlayer.m_Instance.transform.position.x - m_OrbitLocation.x, 
			C_FPSPlayer.m_Instance.transform.position.z - m_OrbitLocation.z);
		
		// The orbit centre is raised 3 units above the deposit, while the end stone is spawned at
		// the unraised position.
		m_OrbitLocation.y += 3;
		
		m_EndGameCamDist = Vector3.Distance(C_FPSPlayer.m_Instance.transform.position,m_OrbitLocation);
		m_EndGameCamDist = 6;
		
		C_PlayerEquipmentController.m_Instance.TryEquipNoWeapon();
		
		GameObject go = Instantiate(m_pEndGameStone,pos,Quaternion.identity) as GameObject;
		go.transform.eulerAngles = new Vector3(0,90,0);
		
		m_pPlayerCam = C_FPSPlayer.m_Instance.transform.Find("FPSCamera/MainCamera").gameObject;
		// Unparenting the camera lets Update move it freely while the player object stays put.
		m_pPlayerCam.transform.parent = null;
		
		// Starting the look-at one unit ahead of the camera matches its current view, so the first
		// LookAt call does not jerk.
		m_LookAtLocation = m_pPlayerCam.transform.position + m_pPlayerCam.transform.forward;
		
		C_UIMenuToggler.m_Instance.HideInventory();
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
		Screen.showCursor = false;
		Screen.lockCursor = true;
		
		pGrayscaleEffect = m_pPlayerCam.transform.FindChild("WeaponCamera").GetComponent<GrayscaleEffect>();
		
		C_ScreenFader.m_Instance.transform.position = new Vector3(0,0,15);
		
		God.m_Instance.HideUI();
	}
	
	/// <summary>
	/// Replaces a cache with an empty one at the same x/z and rotation. DropTeleportPeice re-snaps
	/// the new cache to the terrain, and if that raycast misses, no replacement appears.
	/// </summary>
	public void SwitchCacheToEmpty ( GameObject pCache )
	{
		// save this pos and rotation
		Vector3 pos = pCache.transform.position;
		Vector3 rot = pCache.transform.eulerAngles;
		
		// remove the fuller cache
		Destroy(pCache);
		
		// create a new empty cache
		DropTeleportPeice(pos,rot,false);
	}
	
	/// <summary>
	/// Returns the position of the closest full cache, or Vector3.zero when there is no holder, no
	/// full cache, or none closer than 999 units.
	/// </summary>
	public Vector3 ReturnNearestPeice ( Vector3 pos )
	{
		Vector3 mini = Vector3.zero;
		
		if (m_pTelePeiceHolder == null)
		{
			return mini;
		}
		
		int mini_ID = -1;
		float minDist = 999;
		float dist = 0;
		
		bool isFull = false;
		
		for (int i=0; i<m_pTelePeiceHolder.childCount; i++)
			{
				isFull = false;
				
				// A cache counts as full only when the first item in its inventory is one of the
				// four teleport-piece names; later items are not checked.
				C_Inventory inv = m_pTelePeiceHolder.GetChild(i).GetComponent<C_Inventory>();
				if (inv != null)
				{
					if (inv.Items.Count > 0)
					{
						// check if its a peice (true full)
						if (inv.Items[0].ItemName == "TeleportPeice4x4")
						{
							isFull = true;
						}
						if (inv.Items[0].ItemName == "TeleportPeice2x2")
						{
							isFull = true;
						}
						if (inv.Items[0].ItemName == "TeleportPeice1x2")
						{
							isFull = true;
						}
						if (inv.Items[0].ItemName == "TeleportPeice1x1")
						{
							isFull = true;
						}
					}
				}
				
				// only want full ones
				if (isFull)
				{
				dist = Vector3.Distance(pos,m_pTelePeiceHolder.GetChild(i).transform.position);
				
				if (dist < minDist)
				{
					mini_ID = i;
					minDist = dist;
					mini = m_pTelePeiceHolder.GetChild(i).transform.position;
				}
				}
			}
		
		return mini;
	}
	
	/// <summary>
	/// Ignored once the ending has begun. Otherwise it counts one return, refreshes the piece
	/// display and starts the ending when the returned count reaches m_MaxNumTelePeices. If no
	/// caches were ever dropped the total is 0, so the first return triggers the ending.
	/// </summary>
	public void ReturnAPeice ()
	{
		if (m_IsGoingToEndGame){ return; }
		
		m_Data.m_NumReturned += 1;
		
		C_TelePeicesDisplay.m_Instance.RefreshCounts();
		
		if (m_Data.m_NumReturned >= m_Data.m_MaxNumTelePeices)
		{
			
			StartEndSequence();
		}
	}
	
	/// <summary>
	/// Counts every item in the player's inventory whose name is one of the four teleport-piece
	/// names, not just the first item; returns 0 when the player has no C_Inventory.
	/// </summary>
	public int HowManyPeicesHeld ()
	{
		int totalHeld = 0;
		C_Inventory inv = C_FPSPlayer.m_Instance.gameObject.GetComponent<C_Inventory>();
		
		if (inv == null)
		{
			return 0;
		}
		
		// The outer loop runs exactly once.
		for (int numLoops=1, i=0; i<numLoops; i++)
		{
			for (int j=0; j<inv.Items.Count; j++)
			{
				if (inv.Items[j].ItemName == "TeleportPeice4x4")
				{
					totalHeld += 1;
				}
				if (inv.Items[j].ItemName == "TeleportPeice2x2")
				{
					totalHeld += 1;
				}
				if (inv.Items[j].ItemName == "TeleportPeice1x2")
				{
					totalHeld += 1;
				}
				if (inv.Items[j].ItemName == "TeleportPeice1x1")
				{
					totalHeld += 1;
				}
			}
		}
		
		return totalHeld;
	}
	
	/// <summary>
	/// Full caches on the current island plus matching items in every saved island inventory.
	/// Without a holder it returns 0 before the saved inventories are checked.
	/// </summary>
	public int HowManyPeicesLocal ()
	{
		if (m_pTelePeiceHolder == null)
		{
			return 0;
		}
		
		int numHeld = 0;
		
		for (int i=0; i<m_pTelePeiceHolder.childCount; i++)
		{
			C_Inventory inv = m_pTelePeiceHolder.GetChild(i).GetComponent<C_Inventory>();
			if (inv != null)
			{
				if (inv.Items.Count > 0)
				{
					if (inv.Items[0].ItemName == "TeleportPeice4x4")
					{
						numHeld += 1;
					}
					if (inv.Items[0].ItemName == "TeleportPeice2x2")
					{
						numHeld += 1;
					}
					if (inv.Items[0].ItemName == "TeleportPeice1x2")
					{
						numHeld += 1;
					}
					if (inv.Items[0].ItemName == "TeleportPeice1x1")
					{
						numHeld += 1;
					}
				}
			}
		}
		
		// try saved invs
		for (int i=0; i<C_SaveManager.m_Instance.m_pIslandInventories.Count; i++)
		{
			for (int j=0; j<C_SaveManager.m_Instance.m_pIslandInventories[i].Items.Count; j++)
			{
				if (C_SaveManager.m_Instance.m_pIslandInventories[i].Items[j].ItemName == "TeleportPeice4x4")
				{
					numHeld += 1;
				}
				if (C_SaveManager.m_Instance.m_pIslandInventories[i].Items[j].ItemName == "TeleportPeice2x2")
				{
					numHeld += 1;
				}
				if (C_SaveManager.m_Instance.m_pIslandInventories[i].Items[j].ItemName == "TeleportPeice1x2")
				{
					numHeld += 1;
				}
				if (C_SaveManager.m_Instance.m_pIslandInventories[i].Items[j].ItemName == "TeleportPeice1x1")
				{
					numHeld += 1;
				}
			}
		}
		
		return numHeld;
	}
	
	/// <summary>
	/// Returns the cache at a given child index of the holder; CheckForTeleTooltip uses index 0.
	/// </summary>
	public GameObject ReturnACache ( int which )
	{
		if (m_pTelePeiceHolder.GetChild(which) == null)
		{
			Debug.LogError("该远程片段不存在"  + which);
			return null;
		}
		
		GameObject ret = m_pTelePeiceHolder.GetChild(which).gameObject;
		return ret;
	}
	
	/// <summary>
	/// Returns the positions of all caches, full or empty, in child order. As a side effect it
	/// counts the caches named full and records that count for the current island; without a holder
	/// it returns an empty list and records nothing.
	/// </summary>
	public List<Vector3> ReturnAliveCaches ()
	{
		int numFull = 0;
		
		List<Vector3> pos = new List<Vector3>();
		
		if (m_pTelePeiceHolder != null)
		{
			for (int i=0; i<m_pTelePeiceHolder.childCount; i++)
			{
				pos.Add(m_pTelePeiceHolder.GetChild(i).transform.position);
				// Fullness here is judged by the object name set at spawn, not by inventory
				// contents as ReturnNearestPeice does.
				if (m_pTelePeiceHolder.GetChild(i).name == "P_TelePeiceHolderFull")
				{
					numFull += 1;
				}
			}
			
			RememberPeicesForThisIsland(numFull);
		}
		
		
		return pos;
	}
	
	/// <summary>
	/// Builds a list parallel to ReturnAliveCaches: the piece index for each cache named full and
	/// -1 for each empty one, the same convention ReDropTeleportParts reads back.
	/// </summary>
	public List<int> ReturnAliveCacheContents ()
	{
		int numFull = 0;
		
		List<int> cacheContents = new List<int>();
		
		if (m_pTelePeiceHolder != null)
		{
			for (int i=0; i<m_pTelePeiceHolder.childCount; i++)
			{
				
				if (m_pTelePeiceHolder.GetChild(i).name == "P_TelePeiceHolderFull")
				{
					cacheContents.Add(m_pTelePeiceHolder.GetChild(i).GetComponent<C_InventoryFillerTeleBit>().m_WhichPeice);
				}
				else
				{
					cacheContents.Add(-1);
				}
			}
		}
		
		
		return cacheContents;
	}
	
	/// <summary>
	/// Each call creates a new holder and replaces the reference, so caches made earlier stay under
	/// the old holder.
	/// </summary>
	public void MakeHolder ()
	{
		m_pTelePeiceHolder = new GameObject("__TeleportPeices").transform;
	}
	
	/// <summary>
	/// Rebuilds saved caches directly at their stored locations without a terrain raycast. Index i
	/// of m_WhichPeices and m_Locations describe the same cache, and any value above -1 means full
	/// with that piece. It does not change m_MaxNumTelePeices or the per-island counts.
	/// </summary>
	public void ReDropTeleportParts ()
	{
		MakeHolder();
		
		C_TeleCacheData data = new C_TeleCacheData();
		
		data = C_SaveManager.m_Instance.TeleCachesLoadData();
		
		// A missing save or zero caches returns before the tooltip check.
		if (data == null) { return; }
		if (data.m_NumCaches == 0) { return; }
		
		GameObject go;
		for (int i=0; i<data.m_NumCaches; i++)
		{
			// check if empty or not
			if (data.m_WhichPeices[i] > -1)
			{
				// full
				go = Instantiate(m_pTeleportCacheFull,data.m_Locations[i],Quaternion.identity) as GameObject;
				go.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(-20,20));
				go.transform.parent = m_pTelePeiceHolder;
				go.name = "P_TelePeiceHolderFull";
				
				// select the partice to go inside
				go.GetComponent<C_InventoryFillerTeleBit>().DoFill(data.m_WhichPeices[i]);
			}
			else
			{
				// empty
				go = Instantiate(m_pTeleportCacheEmpty,data.m_Locations[i],Quaternion.identity) as GameObject;
				go.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(-20,20));
				go.transform.parent = m_pTelePeiceHolder;
				go.name = "P_TelePeiceHolderEmpty";
				
			}
		}
		
		// Called after spawning so that ReturnACache(0) finds a child.
		CheckForTeleTooltip();
		
	}
	
	/// <summary>
	/// Places fresh caches on the current island: one beside the deposit stone on the centre
	/// island, then random Voronoi cells for the rest. It records the resulting child count and
	/// adds it to the running total.
	/// </summary>
	public void DropTeleportParts ()
	{
		MakeHolder();
		
		int numVoronis = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count;
		
		bool[] usedTiles = new bool[numVoronis];
		for (int i=0; i<numVoronis; i++)
		{
			usedTiles[i] = false;
		}
		
		int numAlive = 0;
		
		bool done = false;
		int rand,type;
		Vector3 pos;
		
		int numTried = 0;
		
		int desiredPeicesHere = m_DesiredPeciesPerIsland;
		if (C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
		{
			desiredPeicesHere = m_DesiredPeciesOnCentreIsland;
		}
		
		bool isCentreIsland = false;
		if (C_ChangeIslands.m_Instance != null)
		{
			if (C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
			{
				isCentreIsland = true;
			}
		}
		
		// The stone cache counts toward the target. For example, a target of 5 gives 1 cache
		// beside the stone plus 4 random ones.
		if (isCentreIsland)
		{
			desiredPeicesHere--;
			
			// find the teleport peice stone
			GameObject stone = GameObject.Find("P_TelePeiceDeposit(Clone)");
			
			
			float halfBoundSize = C_WorldGraph.m_Instance.m_BoundarySize / 2.0f;
			
			if (stone != null)
			{
				pos = stone.transform.position;
				pos.x += 13;
				pos.z += 13;
			}
			else
			{
				// Without a stone, the cache goes 13 units past the middle of the world bounds on
				// x and z; the height of 50 is replaced by the raycast hit.
				pos = new Vector3(halfBoundSize + 13, 50, halfBoundSize + 13);
			}
			
			DropTeleportPeice(pos,Vector3.zero,true);
		}
		
		// Runs after the stone cache is dropped, so on the centre island child 0 is that cache
		// when its raycast hit.
		CheckForTeleTooltip();
		
		for(int i=0; i<desiredPeicesHere; i++)
		{
			done = false;
			numTried = 0;
			
			 // Each cache gets up to 500 random picks. A pick fails if its cell is banned, already
			 // used or missed by the raycast; after 500 failures that cache is skipped, so fewer
			 // than the target can appear.
			 while (!done && numTried < 500)
			{
				numTried++;
				
				rand = UnityEngine.Random.Range(0,numVoronis);
				type = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[rand].m_Type;
				
				bool goodregion = true;
				for (int j=0; j<m_BannedFragRegions.Length; j++)
				{
					if (type == C_RegionManager.m_Instance.FindType(m_BannedFragRegions[j]))
					{
						goodregion = false;
					}
				}
					
				if (goodregion && !usedTiles[rand])
				{
					C_Point world = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[rand].m_TrueCentre;
				
					// The cell centre's Y becomes world z, and the height of 50 is only a
					// placeholder that DropTeleportPeice replaces.
					pos = new Vector3(world.X,50,world.Y);
				
					if (DropTeleportPeice(pos,Vector3.zero,true))
					{
						done = true;
						// A cell is marked used only after a successful drop, so each cell holds
						// at most one random cache.
						usedTiles[rand] = true;
					}
				}
			}
		}
		
		// Counting the holder's children includes the stone cache.
		numAlive = m_pTelePeiceHolder.childCount;
		
		Debug.Log("_____ Dropped " + numAlive + "岛上的传送块" + C_ChangeIslands.m_Instance.m_CurrentIsland );
		
		RememberPeicesForThisIsland(numAlive);
		
		// The total accumulates across islands; ReturnAPeice compares returns against it.
		m_Data.m_MaxNumTelePeices += numAlive;
		
		
	}
	
	/// <summary>
	/// Stores the count in the field for the current island name; an unknown name only updates
	/// m_NumPeciesOnThisIsland.
	/// </summary>
	void RememberPeicesForThisIsland ( int numpeices )
	{
		m_NumPeciesOnThisIsland = numpeices;
		
		// store for this island type
		if (C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
		{
			m_Data.m_CentrePeices = numpeices;
		}
		else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "North")
		{
			m_Data.m_NorthPeices = numpeices;
		}
		else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "South")
		{
			m_Data.m_SouthPeices = numpeices;
		}
		else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "West")
		{
			m_Data.m_WestPeices = numpeices;
		}
		else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "East")
		{
			m_Data.m_EastPeices = numpeices;
		}
	}
	
	/// <summary>
	/// Returns true and spawns a cache only when a ray cast straight down from y = 500 over the
	/// given x/z hits the terrain collider within 500 units, so the caller's y is ignored.
	/// </summary>
	bool DropTeleportPeice ( Vector3 spawnpos, Vector3 angle, bool isFull )
	{
		bool done = false;
		
		GameObject go;
		
		Ray r = new Ray();
		RaycastHit hit = new RaycastHit();

		Vector3 topScan = spawnpos;
		
		topScan.y = 500.0f;
		
		r.origin = topScan;
		r.direction = new Vector3(0,-1,0);

		if (C_WorldTerrain.m_Instance.gameObject.collider.Raycast(r,out hit,500.0f))
		{
			if (isFull)
			{
				// Full caches get a random tilt of up to 20 degrees and any yaw, and DoFill with
				// no argument chooses their contents; empty caches keep the angle passed in.
				go = Instantiate(m_pTeleportCacheFull,hit.point,Quaternion.identity) as GameObject;
				go.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(-20,20),
					UnityEngine.Random.Range(0,360),
					UnityEngine.Random.Range(-20,20));
				
				go.transform.parent = m_pTelePeiceHolder;
				// ReturnAliveCaches and ReturnAliveCacheContents identify full caches by this
				// exact name.
				go.name = "P_TelePeiceHolderFull";
				
				go.GetComponent<C_InventoryFillerTeleBit>().DoFill();
			}
			else
			{
				go = Instantiate(m_pTeleportCacheEmpty,hit.point,Quaternion.identity) as GameObject;
				go.transform.eulerAngles = angle;
				
				go.transform.parent = m_pTelePeiceHolder;
				go.name = "P_TelePeiceHolderEmpty";
			}
			done = true;
		}
		return done;
	}
	
	/// <summary>
	/// Marks a tooltip as closed by its enum index and removes the matching scene object for the
	/// two tips that have one.
	/// </summary>
	public void CloseToolTipFlag ( ToolTipEvents WhichEvent )
	{
			m_Data.m_TooltipFlags[(int)WhichEvent] = true;
		if (WhichEvent == ToolTipEvents.m_DoneStoneCircleTip)
		{
			RemoveCircleToolTip();
		}
		
		if (WhichEvent == ToolTipEvents.m_FirstBodysTip)
		{
			RemoveBodyToolTip();
			
			// setup the fragment tip
			m_Data.m_TooltipFlags[(int)ToolTipEvents.m_FragmentsTip] = true;
		}
	}
	
	/// <summary>
	/// Shows the cache tooltip only on the centre island and only while its flag is unset. The tip
	/// is placed 4 units above child 0 and parented to it; the flag is set later by
	/// CloseToolTipFlag, not here.
	/// </summary>
	public void CheckForTeleTooltip ()
	{
		if (m_Instance.m_Data.m_TooltipFlags[(int)ToolTipEvents.m_TeleCacheTip])
		{
			return;
		}
		
		bool isCentreIsland = false;
		if (C_ChangeIslands.m_Instance != null)
		{
			if (C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
			{
				isCentreIsland = true;
			}
		}
		
		if (!isCentreIsland)
		{
			return;
		}
		
		GameObject cache = ReturnACache(0);
		
		Vector3 tippos = cache.transform.position;
			tippos.y += 4;
		
		GameObject tip = Instantiate(m_ToolTipPrefab,tippos,Quaternion.identity) as GameObject;
		tip.transform.parent = cache.transform;
	}
	
	/// <summary>
	/// Both removers look the tooltip up by exact object name and do nothing if it is not found.
	/// </summary>
	public void RemoveCircleToolTip ()
	{
		GameObject stone = GameObject.Find("CircleTooltip");
		if (stone != null)
		{
			Destroy(stone);
		}
	}
	
	public void RemoveBodyToolTip ()
	{
		GameObject stone = GameObject.Find("FirstBodyTooltip");
		if (stone != null)
		{
			Destroy(stone);
		}
	}
	
	
}
