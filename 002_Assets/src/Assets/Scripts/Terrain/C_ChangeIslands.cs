/*
 * Keeps one controller alive across scene loads that switches the game between islands by running
 * a staged sequence, one step per frame from Update. Travel and cheat methods pick a destination
 * island and arrival point, save through C_SaveManager and set m_Stage to 1. Update then runs
 * either UpdateIslandLoad, which reads saved island data into _GameScene, or UpdateIslandGenSlim,
 * which builds a new island in _WorldGenOffline; m_IsRegenerating decides which. Both sequences
 * show a curtain with progress text and end by setting m_Done and returning m_Stage to -1.
 * RegenerateAll uses m_MakeAll as a counter to regenerate North, South, East, West and Centre in
 * turn, then saves progress and loads the last save.
 */
using System;
using UnityEngine;

/// <summary>
/// Lives on an object that Awake marks DontDestroyOnLoad, so its fields and stage counter survive
/// the Application.LoadLevel calls made in stage 1 of each sequence.
/// </summary>
public class C_ChangeIslands : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the instance that last woke; other scripts reach the controller through it.
	/// </summary>
	public static C_ChangeIslands m_Instance { get; private set; }

	public GameObject m_pSeaPrefab;

	/// <summary>
	/// Height at which load stage 9 spawns the sea; a negative value skips making the sea.
	/// </summary>
	public float m_SeaLevel;

	public string m_CurrentIsland;

	/// <summary>
	/// Step of the current sequence: -1 idle, 1 starts a sequence, and each visit moves it on.
	/// While it is 0 or less, Update may start the next island queued by m_MakeAll.
	/// </summary>
	public int m_Stage;

	public bool m_Done;

	/// <summary>
	/// Selects the sequence Update runs while m_Stage is above 0: true for generation, false for
	/// loading saved data.
	/// </summary>
	public bool m_IsRegenerating;

	/// <summary>
	/// Set when load stage 10 requests the A* scan, so the scan is started once and later frames
	/// only poll isScanning; cleared in stage 1 of both sequences.
	/// </summary>
	public bool m_AskedForAStar;

	/// <summary>
	/// When false, load stage 10 skips the A* scan and moves straight on.
	/// </summary>
	public bool m_ReBuildAstar;

	/// <summary>
	/// Queue counter for RegenerateAll: 0 idle, 1 to 5 each choose the next island to regenerate,
	/// and 6 means Centre was the last one started, which also makes that generation play the intro
	/// movie.
	/// </summary>
	public int m_MakeAll;

	/// <summary>
	/// Index of the region handled this frame in generation stages 10 and 11, where one region is
	/// processed per frame so the curtain label can change between regions.
	/// </summary>
	public int m_WhichRegionBeingMade;

	private GameObject m_pAStar;

	/// <summary>
	/// Side the player arrives from, passed to C_FPSPlayer.InitPosition in load stage 12.
	/// </summary>
	public string m_ArrivalPoint;

	private string m_BoatDirection;

	public C_IslandTemplateData m_IslandTemplateData;

	/// <summary>
	/// Loading screen, activated from stage 2 of each sequence and deactivated when loading ends.
	/// </summary>
	public GameObject m_pCurtain;

	public SpriteText m_pCurtainLabel;

	public SpriteText m_pCurtainName;

	/// <summary>
	/// One tip texture is chosen at random for the load curtain; generation hides the tip renderer
	/// instead.
	/// </summary>
	public Texture2D[] m_pGameTips;

	public Texture2D[] m_pIntroSlides;

	public Renderer m_pGameTipRenderer;

	public int m_Seed;

	private void Awake()
	{
		C_ChangeIslands.m_Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
		// Background running is switched on only while a sequence runs and switched off again when
		// loading completes.
		Application.runInBackground = false;
	}

	private void Start()
	{
		this.m_Seed = 0;
		this.FindComponents();
		// -1 leaves Update idle until a load, a regeneration or the m_MakeAll queue sets it.
		this.m_Stage = -1;
		this.m_Done = false;
		this.m_WhichRegionBeingMade = 0;
		this.m_CurrentIsland = "Centre";
		this.m_ArrivalPoint = "Middle";
		Debug.Log("CHANGE ISLANDS STARTING UP");
	}

	private void FindComponents()
	{
		// Called again in stage 2 of each sequence, after the new scene was requested, so the
		// reference points at that scene's P_AStar object.
		this.m_pAStar = GameObject.Find("P_AStar");
	}

	/// <summary>
	/// Switches to island which with the player placed at arrivalpoint. With bGameInSession true,
	/// island state is saved before m_CurrentIsland and the save path change, and player data
	/// after, so the player record names the new island.
	/// </summary>
	public void MoveIslandTo(string which, string arrivalpoint, bool bGameInSession)
	{
		Debug.Log("将选定岛屿换成" + which);
		if (bGameInSession)
		{
			C_SaveManager.m_Instance.SaveIslandState();
		}
		this.m_CurrentIsland = which;
		C_SaveManager.m_Instance.m_SavePath.CurrentIsland = this.m_CurrentIsland;
		this.m_ArrivalPoint = arrivalpoint;
		if (bGameInSession)
		{
			C_SaveManager.m_Instance.PlayerSaveData();
		}
		// Only queues the load by setting m_Stage; the work happens over later frames in Update.
		this.LoadIsland();
	}

	/// <summary>
	/// Autosaves, then travels in the given direction; any other string does nothing beyond the
	/// autosave.
	/// </summary>
	public void InvokedByBoat(string direction)
	{
		C_SaveManager.m_Instance.SaveAutoSave();
		if (direction == "West")
		{
			this.TravelWest();
		}
		else if (direction == "East")
		{
			this.TravelEast();
		}
		else if (direction == "South")
		{
			this.TravelSouth();
		}
		else if (direction == "North")
		{
			this.TravelNorth();
		}
	}

	/// <summary>
	/// Islands form a cross around Centre: west from Centre reaches West, west from East returns to
	/// Centre, and from other islands nothing happens. The arrival point is the side opposite the
	/// heading, so sailing west lands on the East side.
	/// </summary>
	public void TravelWest()
	{
		if (this.m_CurrentIsland == "Centre")
		{
			this.MoveIslandTo("West", "East", true);
		}
		else if (this.m_CurrentIsland == "East")
		{
			this.MoveIslandTo("Centre", "East", true);
		}
	}

	public void TravelEast()
	{
		if (this.m_CurrentIsland == "Centre")
		{
			this.MoveIslandTo("East", "West", true);
		}
		else if (this.m_CurrentIsland == "West")
		{
			this.MoveIslandTo("Centre", "West", true);
		}
	}

	/// <summary>
	/// Same pattern on the north-south axis: Centre goes to North, South returns to Centre, both
	/// arriving on the South side.
	/// </summary>
	public void TravelNorth()
	{
		if (this.m_CurrentIsland == "Centre")
		{
			this.MoveIslandTo("North", "South", true);
		}
		else if (this.m_CurrentIsland == "South")
		{
			this.MoveIslandTo("Centre", "South", true);
		}
	}

	public void TravelSouth()
	{
		if (this.m_CurrentIsland == "Centre")
		{
			this.MoveIslandTo("South", "North", true);
		}
		else if (this.m_CurrentIsland == "North")
		{
			this.MoveIslandTo("Centre", "North", true);
		}
	}

	/// <summary>
	/// Jumps straight to the island from anywhere, arriving at the Centre point rather than at a
	/// shore side.
	/// </summary>
	public void CheatWest()
	{
		this.MoveIslandTo("West", "Centre", true);
	}

	public void CheatEast()
	{
		this.MoveIslandTo("East", "Centre", true);
	}

	public void CheatSouth()
	{
		this.MoveIslandTo("South", "Centre", true);
	}

	public void CheatNorth()
	{
		this.MoveIslandTo("North", "Centre", true);
	}

	public void CheatCentre()
	{
		this.MoveIslandTo("Centre", "Centre", true);
	}

	/// <summary>
	/// Closes the cheat menu and starts the load sequence; m_IsRegenerating false routes Update to
	/// UpdateIslandLoad from stage 1.
	/// </summary>
	public void LoadIsland()
	{
		base.GetComponent<C_CheatMenu>().DeActivateMenu();
		C_SaveManager.m_Instance.m_SavePath.CurrentIsland = this.m_CurrentIsland;
		this.m_IsRegenerating = false;
		Debug.Log("Reloading Scene to change islands");
		this.m_Stage = 1;
	}

	/// <summary>
	/// Writes the island's graph, maps, regions, village names, inventories and tele cache data at
	/// the end of generation; UpdateIslandLoad stages 3 to 6 read graph, maps, village names and
	/// regions back.
	/// </summary>
	public void SaveStaticIsland()
	{
		C_SaveManager.m_Instance.WorldSaveGraph();
		C_SaveManager.m_Instance.WorldSaveMaps();
		C_SaveManager.m_Instance.WorldSaveRegions();
		C_SaveManager.m_Instance.VillageNamesSave();
		C_SaveManager.m_Instance.IslandInventoriesSave();
		C_SaveManager.m_Instance.TeleCachesSaveData();
	}

	/// <summary>
	/// Raises m_MakeAll to 1 (a value already above 0 is kept) and resets progress and stats;
	/// Update starts the queue once no stage is running.
	/// </summary>
	public void RegenerateAll()
	{
		if (this.m_MakeAll < 1)
		{
			this.m_MakeAll = 1;
		}
		C_ProgressManager.m_Instance.Reset();
		C_GameStatsManager.m_Instance.Reset();
	}

	/// <summary>
	/// Clears island inventories and starts the generation sequence for m_CurrentIsland.
	/// </summary>
	public void RegenerateIsland()
	{
		C_SaveManager.m_Instance.IslandInventoriesClear();
		this.m_IsRegenerating = true;
		C_SaveManager.m_Instance.m_SavePath.CurrentIsland = this.m_CurrentIsland;
		base.GetComponent<C_CheatMenu>().DeActivateMenu();
		this.m_Stage = 1;
	}

	/// <summary>
	/// On a failed read the field ends up null and only a log line is written; load stage 8 reads
	/// m_WorldTheme from it.
	/// </summary>
	public void LoadIslandTemplate()
	{
		this.m_IslandTemplateData = new C_IslandTemplateData();
		this.m_IslandTemplateData = C_SaveManager.m_Instance.IslandTemplateLoadData(this.m_CurrentIsland);
		if (this.m_IslandTemplateData == null)
		{
			Debug.Log("无法载入岛屿模板" + this.m_CurrentIsland);
		}
	}

	private void Update()
	{
		// A positive stage runs one step of whichever sequence m_IsRegenerating selects.
		if (this.m_Stage > 0 && !this.m_IsRegenerating)
		{
			this.UpdateIslandLoad();
		}
		else if (this.m_Stage > 0 && this.m_IsRegenerating)
		{
			this.UpdateIslandGenSlim();
		}
		// Checked after the step, so the frame that ends a sequence can start the next queued
		// island. Example: RegenerateAll sets m_MakeAll to 1; here North is chosen, stage becomes
		// 1 and m_MakeAll 2; when North finishes, South follows, and so on until Centre at 5
		// leaves m_MakeAll at 6.
		if (this.m_Stage <= 0)
		{
			if (this.m_MakeAll == 1)
			{
				this.m_CurrentIsland = "North";
				this.RegenerateIsland();
				this.m_MakeAll++;
			}
			else if (this.m_MakeAll == 2)
			{
				this.m_CurrentIsland = "South";
				this.RegenerateIsland();
				this.m_MakeAll++;
			}
			else if (this.m_MakeAll == 3)
			{
				this.m_CurrentIsland = "East";
				this.RegenerateIsland();
				this.m_MakeAll++;
			}
			else if (this.m_MakeAll == 4)
			{
				this.m_CurrentIsland = "West";
				this.RegenerateIsland();
				this.m_MakeAll++;
			}
			else if (this.m_MakeAll == 5)
			{
				this.m_CurrentIsland = "Centre";
				this.RegenerateIsland();
				this.m_MakeAll++;
			}
			else if (this.m_MakeAll == 6)
			{
				// Reached after Centre's generation: progress and stats are saved, the queue is
				// cleared and the last save is loaded.
				C_SaveManager.m_Instance.GameProgressSaveData();
				C_SaveManager.m_Instance.GameStatsSaveData();
				this.m_MakeAll = 0;
				C_SaveManager.m_Instance.LoadLastSave();
			}
		}
	}

	/// <summary>
	/// Generation sequence, one stage per frame except stages 10 and 11, which take one region per
	/// frame. Managers are initialised after the scene request; the world graph comes before the
	/// region, Voronoi, height and splat arrays, and heights are put on the terrain before regions
	/// are generated and combined.
	/// </summary>
	public void UpdateIslandGenSlim()
	{
		// The curtain is activated from stage 2 on, in frames after the scene load was requested.
		if (this.m_Stage > 1)
		{
			this.m_pCurtain.SetActive(true);
		}
		if (this.m_Stage == 1)
		{
			Application.runInBackground = true;
			this.m_pCurtainName.Text = "产生:" + this.m_CurrentIsland + " Island";
			Debug.Log("______________________________UpdateIslandGenSlim______________________________");
			// The scene load is requested here; managers in the new scene are first touched in
			// stage 2.
			Application.LoadLevel("_WorldGenOffline");
			Debug.Log("_____ Generating island: IslandInventoriesClear etc");
			this.m_pGameTipRenderer.enabled = false;
			this.m_pCurtain.renderer.enabled = false;
			this.m_Stage++;
			this.m_AskedForAStar = false;
			this.LoadIslandTemplate();
			C_SaveManager.m_Instance.IslandInventoriesClear();
			this.m_pCurtainLabel.Text = "下一步:加载岛屿模板";
		}
		else if (this.m_Stage == 2)
		{
			Debug.Log("_____ Generating island: BuildDictionary, init graphs n maps");
			C_StopWatch.m_Instance.StartWatch();
			C_RegionManager.m_Instance.Init();
			C_RegionManager.m_Instance.BuildDictionary();
			C_RegionManager.m_Instance.LoadRarities();
			C_WorldGraph.m_Instance.Init();
			C_WorldGraph.m_Instance.m_Data.m_IslandName = this.m_CurrentIsland;
			C_WorldMaps.m_Instance.Init();
			this.FindComponents();
			Debug.Log("--------RegenIsland Init took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:创建世界图像";
		}
		else if (this.m_Stage == 3)
		{
			Debug.Log("_____ Generating island: C_WorldGraph.m_Instance.Regenerate");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldGraph.m_Instance.Regenerate();
			Debug.Log("--------RegenIsland Building World Graph took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:生成区域地图";
		}
		else if (this.m_Stage == 4)
		{
			Debug.Log("_____ Generating island: RegenerateRegionArray");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldMaps.m_Instance.RegenerateRegionArray();
			Debug.Log("--------RegenerateRegionArray took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:生成泰森多边形图";
		}
		else if (this.m_Stage == 5)
		{
			Debug.Log("_____ Generating island: RegenerateVoronoiArray");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldMaps.m_Instance.RegenerateVoronoiArray();
			Debug.Log("--------RegenerateVoronoiArray took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:生成高度图";
		}
		else if (this.m_Stage == 6)
		{
			Debug.Log("_____ Generating island: RegenerateHeightArray");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldMaps.m_Instance.RegenerateHeightArray();
			Debug.Log("--------RegenerateHeightArray took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:生成地形地图";
			// C_IslandMaps is initialised only while North is generated.
			if (this.m_CurrentIsland == "North")
			{
				C_IslandMaps.m_Instance.Init();
			}
		}
		else if (this.m_Stage == 7)
		{
			Debug.Log("_____ Generating island: RegenerateSplatArray");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldMaps.m_Instance.RegenerateSplatArray();
			Debug.Log("--------RegenerateSplatArray took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:指定地形高度图";
			C_IslandMaps.m_Instance.MakeNextMap();
		}
		else if (this.m_Stage == 8)
		{
			Debug.Log("_____ Generating island: AssignHeightArrayToTerrain");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldMaps.m_Instance.AssignHeightArrayToTerrain();
			Debug.Log("--------RegenIsland Generating Terrain Heightmap took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:正在初始化地区";
		}
		else if (this.m_Stage == 9)
		{
			Debug.Log("_____ Generating island: MakeRegionHolders");
			C_StopWatch.m_Instance.StartWatch();
			C_WorldPropTools.m_Instance.Init();
			C_RegionManager.m_Instance.MakeRegionHolders();
			Debug.Log(string.Concat(new object[]
			{
				"--------MakeRegionHolders (",
				C_RegionManager.m_Instance.m_NumRegions,
				") took ",
				C_StopWatch.m_Instance.StopWatch(),
				"ms"
			}));
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:填补区域";
			this.m_WhichRegionBeingMade = 0;
		}
		else if (this.m_Stage == 10)
		{
			// The timer starts with the first region, so the logged time covers all of them.
			if (this.m_WhichRegionBeingMade == 0)
			{
				Debug.Log("_____ Generating island: Regions");
				C_StopWatch.m_Instance.StartWatch();
			}
			this.m_pCurtainLabel.Text = string.Concat(new object[]
			{
				"下一步:填补区域",
				this.m_WhichRegionBeingMade,
				" of ",
				C_RegionManager.m_Instance.m_NumRegions
			});
			C_RegionManager.m_Instance.RegionHolderGenerate(this.m_WhichRegionBeingMade);
			this.m_WhichRegionBeingMade++;
			// Example with m_NumRegions 3: regions 0, 1 and 2 are made on three frames, then the
			// index resets to 0 for combining in stage 11.
			if (this.m_WhichRegionBeingMade >= C_RegionManager.m_Instance.m_NumRegions)
			{
				this.m_Stage++;
				this.m_pCurtainLabel.Text = "下一步:结合区域几何图";
				Debug.Log("--------RegenIsland Generating Regions took " + C_StopWatch.m_Instance.StopWatch() + "ms");
				this.m_WhichRegionBeingMade = 0;
				C_IslandMaps.m_Instance.MakeNextSplatMap();
			}
		}
		else if (this.m_Stage == 11)
		{
			if (this.m_WhichRegionBeingMade == 0)
			{
				Debug.Log("_____ Generating island: CombineRegionHolder");
				C_StopWatch.m_Instance.StartWatch();
			}
			C_RegionManager.m_Instance.CombineRegionHolder(this.m_WhichRegionBeingMade);
			// RegionsEndInit(true) runs after every single region is combined, not once at the
			// end.
			C_RegionManager.m_Instance.RegionsEndInit(true);
			this.m_pCurtainLabel.Text = string.Concat(new object[]
			{
				"下一步:结合区域",
				this.m_WhichRegionBeingMade,
				" of ",
				C_RegionManager.m_Instance.m_NumRegions
			});
			this.m_WhichRegionBeingMade++;
			if (this.m_WhichRegionBeingMade >= C_RegionManager.m_Instance.m_NumRegions)
			{
				this.m_Stage++;
				this.m_pCurtainLabel.Text = "下一步:指定地图";
				Debug.Log("--------RegenIsland Combining Regions took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			}
		}
		else if (this.m_Stage == 12)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("--------RegenIsland Assigning splat/detail Maps took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			this.m_pCurtainLabel.Text = "下一步:安置二进制遥测系统";
		}
		else if (this.m_Stage == 13)
		{
			Debug.Log("_____ Generating island: DropTeleportParts");
			C_StopWatch.m_Instance.StartWatch();
			// Teleport parts are dropped only if a progress manager exists.
			if (C_ProgressManager.m_Instance != null)
			{
				C_ProgressManager.m_Instance.DropTeleportParts();
			}
			Debug.Log("--------RegenIsland Placing telebit took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_Stage++;
			// Only for the last island of RegenerateAll: the UI camera's vignette and sepia
			// effects are turned off, the first voice line and intro movie start, and the sequence
			// waits in stage 14. Otherwise stage 14 is skipped at once.
			if (this.m_MakeAll == 6)
			{
				Debug.Log("_____ Generating island: StartMovie");
				Vignetting vignetting = GameObject.Find("UiCamera").GetComponent<Vignetting>();
				if (vignetting != null)
				{
					vignetting.enabled = false;
				}
				SepiaToneEffect sepiaTone = GameObject.Find("UiCamera").GetComponent<SepiaToneEffect>();
				if (sepiaTone != null)
				{
					sepiaTone.enabled = false;
				}
				C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FirstSpeech);
				C_IntroMovie introMovie = GameObject.Find("P_IntroMovie").GetComponent<C_IntroMovie>();
				introMovie.StartMovie();
				this.m_pCurtain.renderer.enabled = true;
				this.m_pCurtainLabel.Text = "按Esc键跳过介绍";
				this.m_pCurtainName.Text = "world generated";
			}
			else
			{
				this.m_Stage++;
			}
		}
		else if (this.m_Stage == 14)
		{
			if (this.m_MakeAll == 6)
			{
				C_IntroMovie introMovie = GameObject.Find("P_IntroMovie").GetComponent<C_IntroMovie>();
				// Waits until the movie reports a play state above 1 before going on to save.
				if (introMovie.m_PlayState > 1)
				{
					this.m_Stage++;
				}
			}
			else
			{
				this.m_Stage++;
			}
		}
		else if (this.m_Stage == 15)
		{
			Debug.Log("_____ Generating island: PlayerSaveData, SaveStaticIsland");
			// The island map helpers are destroyed only after the last queued island.
			if (C_IslandMaps.m_Instance != null && this.m_MakeAll == 6)
			{
				UnityEngine.Object.Destroy(C_IslandMaps.m_Instance.gameObject);
			}
			if (C_IslandMapImage.m_Instance != null && this.m_MakeAll == 6)
			{
				UnityEngine.Object.Destroy(C_IslandMapImage.m_Instance.gameObject);
			}
			int whichClass = C_PlayerClassLoadOuts.m_Instance.m_WhichClassChosen;
			// With no class chosen (-1), class 0 is used.
			if (whichClass == -1)
			{
				whichClass = 0;
			}
			C_SaveManager.m_Instance.m_PlayerData.m_WhichClass = whichClass;
			C_SaveManager.m_Instance.PlayerSaveData();
			// m_Done and stage -1 end the sequence, so on this same frame Update can start the
			// next queued island.
			this.m_Done = true;
			this.m_Stage = -1;
			this.SaveStaticIsland();
		}
	}

	/// <summary>
	/// Load sequence for a generated island, one stage per frame: loads player, progress and stats,
	/// initialises managers, reads graph, texture maps, village names and regions, sets the theme,
	/// adds the sea, can scan A*, restores inventories, places the player, starts NPCs and
	/// wildlife, then fades in.
	/// </summary>
	public void UpdateIslandLoad()
	{
		if (this.m_Stage > 1)
		{
			this.m_pCurtain.SetActive(true);
		}
		if (this.m_Stage == 1)
		{
			this.m_pCurtainName.Text = "载入中:" + this.m_CurrentIsland + " Island";
			Debug.Log("______________________________UpdateIslandLoad____________________________________________________________");
			Application.LoadLevel("_GameScene");
			Debug.Log("_____ Loading island: IslandInventoriesClear etc");
			int numTips = this.m_pGameTips.Length;
			this.m_pGameTipRenderer.enabled = true;
			// Integer Random.Range excludes its upper bound, so with 4 tips an index from 0 to 3
			// is picked.
			this.m_pGameTipRenderer.material.SetTexture("_MainTex", this.m_pGameTips[UnityEngine.Random.Range(0, numTips)]);
			this.m_AskedForAStar = false;
			this.LoadIslandTemplate();
			C_SaveManager.m_Instance.IslandInventoriesClear();
			C_SaveManager.m_Instance.PlayerLoadData(false);
			C_SaveManager.m_Instance.GameProgressLoadData();
			C_SaveManager.m_Instance.GameStatsLoadData();
			this.m_pCurtainLabel.Text = "下一步:正在初始化组件";
			this.m_Stage++;
		}
		else if (this.m_Stage == 2)
		{
			C_StopWatch.m_Instance.StartWatch();
			// Points the save path at the current island again before the world folder check and
			// the loads in later stages.
			C_SaveManager.m_Instance.m_SavePath.CurrentIsland = this.m_CurrentIsland;
			C_SaveManager.m_Instance.EnsureWorldFolder(false);
			Debug.Log("_____ Loading island: BuildDictionary");
			C_RegionManager.m_Instance.Init();
			C_RegionManager.m_Instance.BuildDictionary();
			C_WorldGraph.m_Instance.Init();
			C_WorldGraph.m_Instance.m_Data.m_IslandName = this.m_CurrentIsland;
			C_WorldMaps.m_Instance.Init();
			this.FindComponents();
			Debug.Log("-----LoadIsland Init took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:载入图像中";
			this.m_Stage++;
		}
		else if (this.m_Stage == 3)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("_____ Loading island: WorldLoadGraph");
			C_SaveManager.m_Instance.WorldLoadGraph();
			Debug.Log("-----LoadIsland WorldLoadGraph took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:载入纹理地图中";
			this.m_Stage++;
		}
		else if (this.m_Stage == 4)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("_____ Loading island: TEXTURE MAPS");
			C_SaveManager.m_Instance.WorldLoadMaps();
			Debug.Log("-----LoadIsland TEXTURE MAPS took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:加载村名中";
			this.m_Stage++;
		}
		else if (this.m_Stage == 5)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("_____ Loading island: VillageNamesLoad");
			C_SaveManager.m_Instance.VillageNamesLoad();
			Debug.Log("-----LoadIsland Village names took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:加载区域中";
			this.m_Stage++;
		}
		else if (this.m_Stage == 6)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("_____ Loading island: WorldLoadRegions");
			C_SaveManager.m_Instance.WorldLoadRegions();
			Debug.Log("-----LoadIsland REGIONS took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:加载区域完成";
			this.m_Stage++;
		}
		else if (this.m_Stage == 7)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("Loading island: RegionsEndInit");
			C_RegionManager.m_Instance.RegionsEndInit(false);
			Debug.Log("--------LoadIsland REGIONS Finalize took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:设置主题";
			this.m_Stage++;
		}
		else if (this.m_Stage == 8)
		{
			C_StopWatch.m_Instance.StartWatch();
			Debug.Log("_____ Loading island: Setting Themes");
			// Uses the template loaded in stage 1.
			C_IslandThemeManager.m_Instance.SetTheme(this.m_IslandTemplateData.m_WorldTheme);
			Debug.Log("-----Setting Themes  took " + C_StopWatch.m_Instance.StopWatch() + "ms");
			this.m_pCurtainLabel.Text = "下一步:制造大海";
			this.m_Stage++;
		}
		else if (this.m_Stage == 9)
		{
			Debug.Log("_____ Loading island: Making Sea");
			// The sea is made only for a non-negative level and only if none exists yet, centred
			// on the world: WorldSize 1024 puts it at x = z = 512, scaled 160 by 160.
			if (this.m_SeaLevel >= 0f && GameObject.Find("P_SeaWater") == null)
			{
				float centre = C_WorldGraph.m_Instance.m_WorldDefinition.WorldSize;
				centre /= 2f;
				GameObject sea = UnityEngine.Object.Instantiate(this.m_pSeaPrefab, new Vector3(centre, this.m_SeaLevel, centre), Quaternion.identity) as GameObject;
				sea.transform.localScale = new Vector3(160f, 1f, 160f);
				sea.name = "P_SeaWater";
			}
			this.m_pCurtainLabel.Text = "下一步:扫描星星";
			this.m_Stage++;
		}
		else if (this.m_Stage == 10)
		{
			// With a rebuild requested, the first frame starts the scan and later frames wait
			// until isScanning is false.
			if (this.m_ReBuildAstar)
			{
				if (!this.m_AskedForAStar)
				{
					Debug.Log("_____ Loading island: Scanning A Star");
					this.m_pAStar.GetComponent<AstarPath>().Scan();
					this.m_AskedForAStar = true;
				}
				else if (!this.m_pAStar.GetComponent<AstarPath>().isScanning)
				{
					this.m_pCurtainLabel.Text = "下一步:重建物品栏";
					this.m_Stage++;
				}
			}
			else
			{
				this.m_Stage++;
			}
		}
		else if (this.m_Stage == 11)
		{
			Debug.Log("_____ Loading island: Rebuilding Inventories");
			// Inventories and player data are restored after the A* step and before the player is
			// positioned.
			C_SaveManager.m_Instance.IslandInventoriesLoad();
			C_SaveManager.m_Instance.InventoryPlayerLoad(false, false);
			C_SaveManager.m_Instance.PlayerLoadData(false);
			C_ProgressManager.m_Instance.ReDropTeleportParts();
			this.m_pCurtainLabel.Text = "下一步:开始播放";
			this.m_Stage++;
		}
		else if (this.m_Stage == 12)
		{
			Debug.Log("_____ Loading island: Starting Player");
			GameObject player = GameObject.Find("P_PlayerSystem");
			player.GetComponent<C_FPSPlayer>().InitPosition(this.m_ArrivalPoint);
			player.GetComponent<C_CharacterHealth>().JogDisplay();
			player.GetComponent<C_CharacterVitality>().JogDisplay();
			C_SaveManager.m_Instance.PlayerSaveData();
			if (C_MenuGFXOptions.m_Instance != null)
			{
				C_MenuGFXOptions.m_Instance.LoadSettings();
				C_MenuGFXOptions.m_Instance.ApplySettings();
			}
			this.m_pCurtainLabel.Text = "下一步:添加演员";
			this.m_Stage++;
		}
		else if (this.m_Stage == 13)
		{
			C_SaveManager.m_Instance.ControlOptionsLoadData();
			C_SaveManager.m_Instance.GameOptionsDataLoad();
			C_SaveManager.m_Instance.AudioMixerDataLoad();
			// Game stats record indicator use whenever the option is on during a load.
			if (C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators)
			{
				C_BotIndicators.m_Instance.ShowSprites();
				C_GameStatsManager.m_Instance.m_GameStatsData.m_UsedIndicators = true;
			}
			else
			{
				C_BotIndicators.m_Instance.HideSprites();
			}
			Debug.Log("_____ Loading island: Starting NPCs WildLife");
			C_WildLifeManager.m_Instance.m_IsActive = true;
			C_NPCManager.m_Instance.m_IsActive = true;
			this.m_pCurtainLabel.Text = "Done!";
			this.m_Stage++;
		}
		else if (this.m_Stage == 14)
		{
			Debug.Log("_____ Loading island: Open Curtain");
			// Hides the curtain, sets the fader to opaque black and fades it to clear over 0.3
			// seconds.
			this.m_pCurtain.SetActive(false);
			this.m_Done = true;
			this.m_Stage = -1;
			C_ScreenFader.m_Instance.SetColor(new Color(0f, 0f, 0f, 1f));
			C_ScreenFader.m_Instance.StartFade(new Color(0f, 0f, 0f, 0f), 0.3f);
			Application.runInBackground = false;
		}
	}
}
