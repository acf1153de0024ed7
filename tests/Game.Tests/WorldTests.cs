/*
 * Generates one world and checks it, shared by a whole test collection. WorldFixture drives a new
 * game from the main menu with a smaller size and a fixed seed. It steps frames until the game
 * scene is loaded, copies each island's graph, region, village and count values as that island's
 * regeneration ends, and collects the exceptions seen on the way. WorldTests gets that fixture
 * through xUnit and sets the small world size for each test, putting 1024 back in Dispose. It
 * reloads the saved Centre island whenever another scene or island is current. The tests compare
 * the copies with the files under Static_Content and Dynamic_Content and with live singletons;
 * rule tests that swap singleton state put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One new world made from the home menu, shared by the world and saves tests: a smaller island than the game's
// (C_WorldGraph's WorldSize is an inspector value), seeded, with each island's generation-time state kept as it ends.
public class WorldFixture
{
	/// <summary>
	/// Written to SceneSetup.s_WorldSize by the constructor, LoadSaved and the WorldTests
	/// constructor; the fixture's finally and WorldTests.Dispose put 1024 back.
	/// </summary>
	public const int kSize = 384;
	/// <summary>
	/// Set on UnityEngine.Random just before the new game starts, so generation draws the same
	/// sequence from that point on each run.
	/// </summary>
	public const int kSeed = 496;
	public const string kWorld = "世界1";
	public readonly string Folder;
	/// <summary>
	/// Keyed by island name and filled by Generate as each island finishes; a name seen twice keeps
	/// only the later copy.
	/// </summary>
	public readonly Dictionary<string, Island> Islands = new Dictionary<string, Island>();
	/// <summary>
	/// Exceptions from UnityHost are moved here at each island's snapshot and then cleared.
	/// LoadExceptions takes whatever is left after the loop, including anything thrown after the
	/// last snapshot.
	/// </summary>
	public readonly List<Exception> GenerationExceptions = new List<Exception>();
	public readonly List<Exception> LoadExceptions = new List<Exception>();
	/// <summary>
	/// Item names in the player's inventory once the game scene is up; Job8 compares them with the
	/// default equipment.
	/// </summary>
	public readonly List<string> NewPlayerItems = new List<string>();

	/// <summary>
	/// Values copied from the singletons at one island's end. Types, Neighbours and Centres are
	/// indexed by cell, in the graph's cell-list order. A Types value indexes RegionNames, which
	/// follows the region prefab list.
	/// </summary>
	public class Island
	{
		public int[] Types;
		public List<int>[] Neighbours;
		public string[] RegionNames;
		public List<string> Villages;
		/// <summary>
		/// Holders is the region manager's child count; WallUnits and CombinedFiles are the prop
		/// tools' counters; Containers and LootItems come from the save manager's island
		/// inventories at snapshot time.
		/// </summary>
		public int Holders, WallUnits, CombinedFiles, Containers, LootItems;
		public int VillageType, VillageIndustrialType, SeaType, ShoreType;
		public Vector2[] Centres;
		public float Boundary;
	}

	/// <summary>
	/// The finally puts the world size back even when generation throws, so a failed fixture does
	/// not leave the small size for other tests.
	/// </summary>
	public WorldFixture()
	{
		Folder = StartTests.NewFolder();
		SceneSetup.s_WorldSize = kSize;
		try { Generate(); }
		finally { SceneSetup.s_WorldSize = 1024; }
	}

	/// <summary>
	/// The order matters: main menu, world name, seed, new game, one biome change, then generation.
	/// The loop then steps at most 20000 frames and does not fail by itself if it never breaks;
	/// Job8's checks would fail instead.
	/// </summary>
	void Generate()
	{
		StartTests.StartToMainMenu(Folder);
		C_SaveManager.m_Instance.m_SavePath.WorldName = kWorld;
		UnityEngine.Random.seed = kSeed;
		C_MenuHomeScreen.m_Instance.StartNewGame();
		C_MenuGeneration.m_Instance.ChangeBiomeEast();   // East cycles to the next biome
		C_MenuGeneration.m_Instance.GenerateNewWorld();
		C_ChangeIslands change = C_ChangeIslands.m_Instance;
		string island = null;
		for (int i = 0; i < 20000; i++)
		{
			// Latched only while regenerating past stage 0, before the step. The check after the
			// step compares against that latched name, so a snapshot is taken on the first step
			// after which the current island differs or regeneration has stopped.
			if (change.m_IsRegenerating && change.m_Stage > 0) island = change.m_CurrentIsland;
			UnityHost.Step(1f / 30f);
			if (island != null && (change.m_CurrentIsland != island || !change.m_IsRegenerating))
			{
				Islands[island] = Snapshot();
				island = null;
				GenerationExceptions.AddRange(UnityHost.Exceptions);
				UnityHost.Exceptions.Clear();
			}
			// Presses Escape on each step that sees stage 14 during regeneration.
			if (change.m_IsRegenerating && change.m_Stage == 14) Input.PressKey(KeyCode.Escape);
			// Ends only when regeneration is over, the change is done, the stage is -1 and the
			// game scene is the loaded level.
			if (!change.m_IsRegenerating && change.m_Done && change.m_Stage == -1 && Application.loadedLevelName == "_GameScene") break;
		}
		LoadExceptions.AddRange(UnityHost.Exceptions);
		// GameObject.Find returns null when no such object exists, and the GetComponent call on it
		// would then throw inside the fixture.
		foreach (C_PickupItem item in GameObject.Find("P_PlayerSystem").GetComponent<C_Inventory>().Items) NewPlayerItems.Add(item.ItemName);
	}

	/// <summary>
	/// Reads the current graph and managers. ToArray and new List copy the values, so regenerating
	/// the next island does not change a stored snapshot.
	/// </summary>
	static Island Snapshot()
	{
		C_WorldGraphData graph = C_WorldGraph.m_Instance.m_Data;
		C_RegionManager rm = C_RegionManager.m_Instance;
		Island s = new Island();
		s.Types = graph.m_C_VoronoiCellList.Select(c => c.m_Type).ToArray();
		s.Neighbours = graph.m_C_VoronoiCellList.Select(c => new List<int>(c.m_Neighbours)).ToArray();
		s.Centres = graph.m_C_VoronoiCellList.Select(c => new Vector2(c.m_CentrePoint.X, c.m_CentrePoint.Y)).ToArray();
		s.RegionNames = rm.m_pRegionPrefabs.Select(p => p.GetComponent<C_RegionBase>().m_Data.m_RegionName).ToArray();
		// Kept as "id title / subtitle". Job8 rebuilds the same format from the XML, and Job12
		// cuts the title back out of it.
		s.Villages = C_VillageNameGen.m_Instance.m_VillageNames.Select(v => v.m_RegionID + " " + v.m_Title + " / " + v.m_SubTitle).ToList();
		s.Holders = rm.transform.childCount;
		s.WallUnits = C_WorldPropTools.m_Instance.m_NumWallUnits;
		s.CombinedFiles = C_WorldPropTools.m_Instance.m_NumCombinedFiles;
		s.Containers = C_SaveManager.m_Instance.m_pIslandInventories.Count;
		s.LootItems = C_SaveManager.m_Instance.m_pIslandInventories.Sum(inv => inv.Items.Count);
		s.VillageType = rm.m_VillageType;
		s.VillageIndustrialType = rm.m_VillageIndustrialType;
		// FindType gives an index into the region prefab list, the same index space as Types.
		s.SeaType = rm.FindType("Sea");
		s.ShoreType = rm.FindType("Shore");
		s.Boundary = C_WorldGraph.m_Instance.m_BoundarySize;
		return s;
	}

	/// <summary>
	/// XmlSerializer over a read-only stream closed by the using. A missing file or a mismatched
	/// type throws, and the test fails there.
	/// </summary>
	public static T Xml<T>(string path)
	{
		using (FileStream f = File.OpenRead(path)) return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(f);
	}

	/// <summary>
	/// Both folders sit under SaveGames and the kWorld name inside the fixture's folder; island
	/// files are named with the island first, such as "Centre" + "Graph.xml".
	/// </summary>
	public string Static { get { return Path.Combine(Folder, "SaveGames", kWorld, "Static_Content"); } }
	public string Dynamic { get { return Path.Combine(Folder, "SaveGames", kWorld, "Dynamic_Content"); } }

	// Loads an island of the made world into a fresh game scene, as the saved game asks (the autosave's island).
	public void LoadSaved()
	{
		// The size is set again because WorldTests.Dispose resets it to 1024 after each test.
		SceneSetup.s_WorldSize = kSize;
		C_SaveManager.m_Instance.LoadAutoSave(true);
		RunLoad();
	}

	// The saved island without its bots, and none spawned: roaming squads shoot what they meet, and the creatures that
	// hear it go to look.
	public void LoadSavedWithoutBots()
	{
		LoadSaved();
		// Disabling the manager stops new spawns. Object.Destroy takes effect at the end of the
		// frame, so the bots still exist until the next step.
		C_NPCManager.m_Instance.enabled = false;
		foreach (C_BotAICore bot in UnityEngine.Object.FindObjectsOfType<C_BotAICore>()) UnityEngine.Object.Destroy(bot.gameObject);
	}

	public void RunLoad()
	{
		C_ChangeIslands change = C_ChangeIslands.m_Instance;
		// The i > 2 term forces at least three steps before flags left from an earlier load can
		// end the loop. For example, if the scene is already loaded and done, exactly three steps
		// run. The loop gives up after 200 steps without failing.
		for (int i = 0; i < 200 && !(change.m_Done && change.m_Stage == -1 && Application.loadedLevelName == "_GameScene" && i > 2); i++)
			UnityHost.Step(1f / 30f);
	}

	// Exceptions thrown by the world and save code (other areas' scripts run in the same frames).
	public static IEnumerable<Exception> WorldExceptions(IEnumerable<Exception> all)
	{
		// A plain substring match on the stack trace, so "C_Region" also takes C_RegionManager and
		// C_RegionBase, and "C_World" takes C_WorldGraph, C_WorldMaps and C_WorldPropTools. An
		// exception with a null stack trace is left out.
		string[] ours = { "C_ChangeIslands", "C_SaveManager", "C_Region", "C_World", "C_MenuGeneration", "C_VillageNameGen", "C_IslandMaps", "C_MenuMapRead", "C_MenuBoat", "C_BoatTravel", "C_InventoryFiller" };
		return all.Where(e => ours.Any(o => (e.StackTrace ?? "").Contains(o)));
	}
}

/// <summary>
/// xUnit makes one WorldFixture for every class in the "World" collection and runs that
/// collection's tests one after another.
/// </summary>
[CollectionDefinition("World")]
public class WorldCollection : ICollectionFixture<WorldFixture> { }

// Jobs 8-12, 16, 17: the new world, its graph, maps and terrain, regions, names and signs, maps, loot.
[Collection("World")]
public class WorldTests : IDisposable
{
	static readonly string[] s_Islands = { "North", "South", "East", "West", "Centre" };
	readonly WorldFixture w;

	/// <summary>
	/// Runs before each test; state left by earlier tests stays unless the scene or island differs
	/// from Centre.
	/// </summary>
	public WorldTests(WorldFixture fixture)
	{
		w = fixture;
		SceneSetup.s_WorldSize = WorldFixture.kSize;
		if (Application.loadedLevelName != "_GameScene" || C_ChangeIslands.m_Instance.m_CurrentIsland != "Centre") w.LoadSaved();
	}

	public void Dispose() { SceneSetup.s_WorldSize = 1024; }

	[Fact]
	public void Job8_NewWorldStoresFiveIslandsAndLoadsTheFirst()
	{
		Assert.Empty(w.GenerationExceptions);
		Assert.Empty(WorldFixture.WorldExceptions(w.LoadExceptions));
		Assert.Equal(s_Islands.OrderBy(s => s), w.Islands.Keys.OrderBy(s => s));
		foreach (string island in s_Islands)
		{
			foreach (string file in new[] { "Template.xml", "Graph.xml", "Maps.bin", "Regions.xml", "VillageNames.xml", "Map.png" })
				Assert.True(File.Exists(Path.Combine(w.Static, island + file)), island + file);
			// Each island also gets its own folder of region mesh files beside the island-prefixed
			// files.
			Assert.NotEmpty(Directory.GetFiles(Path.Combine(w.Static, island), "Region*_Mat*_Mesh"));
			// read back as stored: the graph's cells and the village names equal the generated ones
			C_WorldGraphData graph = WorldFixture.Xml<C_WorldGraphData>(Path.Combine(w.Static, island + "Graph.xml"));
			Assert.Equal(w.Islands[island].Types, graph.m_C_VoronoiCellList.Select(c => c.m_Type).ToArray());
			List<C_VillageName> names = WorldFixture.Xml<List<C_VillageName>>(Path.Combine(w.Static, island + "VillageNames.xml"));
			Assert.Equal(w.Islands[island].Villages, names.Select(v => v.m_RegionID + " " + v.m_Title + " / " + v.m_SubTitle).ToList());
			C_RegionData[] regions = WorldFixture.Xml<C_RegionData[]>(Path.Combine(w.Static, island + "Regions.xml"));
			// One stored region per graph cell.
			Assert.Equal(w.Islands[island].Types.Length, regions.Length);
		}
		Assert.Equal("_GameScene", Application.loadedLevelName);
		Assert.Equal("Centre", C_ChangeIslands.m_Instance.m_CurrentIsland);
		Assert.True(File.Exists(Path.Combine(w.Dynamic, "PlayerData.xml")));
		Assert.True(File.Exists(Path.Combine(w.Dynamic, "Progress.xml")));
		// the new player starts with the default equipment
		Assert.Equal(C_PlayerEquipmentController.m_Instance.m_DefaultEquipment.Select(i => i.ItemName).OrderBy(n => n), w.NewPlayerItems.OrderBy(n => n));
	}

	[Fact]
	public void Job9_GraphHasSeaRingShoreBoatsAndTheBiomesRegions()
	{
		foreach (string island in s_Islands)
		{
			WorldFixture.Island s = w.Islands[island];
			for (int i = 0; i < s.Types.Length; i++)
			{
				Vector2 c = s.Centres[i];
				// The distance to the nearest side of the square from 0 to Boundary. For example,
				// with Boundary 384, a centre at (5, 200) gives min(5, 200, 379, 184) = 5, which
				// is under 10, so that cell must be sea or a boat.
				float edge = Mathf.Min(Mathf.Min(c.x, c.y), Mathf.Min(s.Boundary - c.x, s.Boundary - c.y));
				string name = s.RegionNames[s.Types[i]];
				if (edge < 10f) Assert.True(name == "Sea" || name.StartsWith("Boat"), island + " cell " + i + " at the edge is " + name);
				// Every shore cell must touch at least one sea or boat cell.
				if (s.Types[i] == s.ShoreType) Assert.Contains(s.Neighbours[i], n => s.Types[n] == s.SeaType || s.RegionNames[s.Types[n]].StartsWith("Boat"));
			}
			// the sea beyond the coastline: a star of 2 to 6 waves, one for the whole island
			float half = s.Boundary / 2f;
			// Range(2, 5) tries 2 to 6 waves; one count must fit all cells. Each land cell lies
			// within half - half/5 * (sin(angle * waves) + 1) of the centre, a radius between 3/5
			// of half and half. With half 192 that is 115.2 to 192.
			Assert.Contains(Enumerable.Range(2, 5), waves => Enumerable.Range(0, s.Types.Length).All(i =>
				Vector2.Distance(s.Centres[i], new Vector2(half, half)) <= half - half / 5f * (Mathf.Sin(Mathf.Atan2(half - s.Centres[i].x, half - s.Centres[i].y) * waves) + 1f)
				|| s.Types[i] == s.SeaType || s.RegionNames[s.Types[i]].StartsWith("Boat")));
			int boats = s.Types.Count(t => s.RegionNames[t].StartsWith("Boat"));
			// Four boat cells on Centre and exactly one on each other island.
			Assert.Equal(island == "Centre" ? 4 : 1, boats);
		}
		// These three islands each need at least one cell that is not sea, shore or boat.
		Assert.All(new[] { "Centre", "North", "West" }, island => Assert.Contains(w.Islands[island].Types,
			t => t != w.Islands[island].SeaType && t != w.Islands[island].ShoreType && !w.Islands[island].RegionNames[t].StartsWith("Boat")));
		// the biomes' special regions: the rural Centre's base camp and churches, villages, industrial canals
		WorldFixture.Island centre = w.Islands["Centre"];
		Assert.Contains(centre.Types, t => centre.RegionNames[t] == "BaseCamp");
		Assert.Contains(centre.Types, t => centre.RegionNames[t] == "Church");
		Assert.Contains(w.Islands.Values, s => s.Types.Any(t => t == s.VillageType));
		Assert.Contains(w.Islands.Values, s => s.Types.Any(t => s.RegionNames[t] == "IndCanal"));
	}

	[Fact]
	public void Job10_TerrainTakesTheStoredHeightSplatAndDetailMaps()
	{
		C_WorldMaps maps = C_WorldMaps.m_Instance;
		TerrainData data = Terrain.activeTerrain.terrainData;
		float[,] heights = data.GetHeights(0, 0, maps.m_Dim, maps.m_Dim);
		byte[] bin = File.ReadAllBytes(Path.Combine(w.Static, "CentreMaps.bin"));
		// The file holds three float arrays of m_Dim * m_Dim values each, 4 bytes a float. The
		// first array is the height map, read here at x * m_Dim + y.
		int n = maps.m_Dim * maps.m_Dim;
		Assert.Equal(3 * n * 4, bin.Length);
		for (int k = 0; k < 50; k++)
		{
			// Fifty spread samples. For example, with an m_Dim of 256, k = 3 gives x 111 and y 273
			// % 256 = 17.
			int x = (k * 37) % maps.m_Dim, y = (k * 91) % maps.m_Dim;
			float stored = BitConverter.ToSingle(bin, (x * maps.m_Dim + y) * 4);
			Assert.Equal(stored, maps.m_Data.m_HeightArray.Read(x, y));
			// The terrain is indexed [y, x] and holds heights clamped to 0..1, compared to 4
			// decimal places.
			Assert.Equal(Mathf.Clamp01(stored), heights[y, x], 4);
		}
		// each cell's centre lies in its own region; the ground there carries its splat layer
		WorldFixture.Island s = w.Islands["Centre"];
		float[,,] splats = data.GetAlphamaps(0, 0, data.alphamapWidth, data.alphamapHeight);
		for (int i = 0; i < s.Types.Length; i++)
		{
			int x = (int)s.Centres[i].x, y = (int)s.Centres[i].y;
			// Truncated centres outside the map are skipped.
			if (x < 0 || y < 0 || x >= maps.m_Dim || y >= maps.m_Dim) continue;
			Assert.Equal(i, (int)maps.m_Data.m_RegionArray.Read(x, y));
			int layer = (int)maps.m_Data.m_SplatArray.Read(x, y);
			// The cell's splat layer must carry the full weight at its centre.
			Assert.Equal(1f, splats[y, x, layer]);
		}
		int detailed = 0;
		for (int layer = 0; layer < data.detailPrototypes.Length; layer++)
			foreach (int d in data.GetDetailLayer(0, 0, data.detailWidth, data.detailHeight, layer)) if (d > 0) detailed++;
		Assert.True(detailed > 0);
	}

	[Fact]
	public void Job11_EveryCellIsARegionHolderWithItsPropsWallsAndCombinedMeshes()
	{
		foreach (string island in s_Islands)
		{
			WorldFixture.Island s = w.Islands[island];
			Assert.Equal(s.Types.Length, s.Holders);
			// The island folder must hold exactly as many files as the prop tools counted.
			Assert.Equal(Directory.GetFiles(Path.Combine(w.Static, island)).Length, s.CombinedFiles);
		}
		Assert.Contains(w.Islands.Values, s => s.WallUnits > 0);
		// the loaded island: each holder is its cell's region type, rebuilt with its props and combined meshes
		C_RegionManager rm = C_RegionManager.m_Instance;
		WorldFixture.Island centre = w.Islands["Centre"];
		Assert.Equal(centre.Types.Length, rm.m_NumRegions);
		int combined = 0, props = 0;
		// The loaded region scripts follow the cell order, so index i matches Types[i].
		for (int i = 0; i < rm.m_NumRegions; i++)
		{
			C_RegionBase region = rm.m_pC_RegionScripts[i];
			Assert.Equal(centre.RegionNames[centre.Types[i]], region.m_Data.m_RegionName);
			Assert.Equal(SceneSetupTypes(region.m_Data.m_RegionName), region.GetType());
			// Each slot flagged in m_HasCombine needs a "Combined_Mat" + slot child with vertices.
			for (int slot = 0; slot < region.m_Data.m_HasCombine.Length; slot++)
			{
				if (!region.m_Data.m_HasCombine[slot]) continue;
				Transform mesh = region.transform.Find("Combined_Mat" + slot);
				Assert.NotNull(mesh);
				Assert.True(mesh.GetComponent<MeshFilter>().mesh.vertexCount > 0);
				combined++;
			}
			props += region.m_Data.m_NumProps;
		}
		Assert.True(combined > 0);
		Assert.True(props > 0);
	}

	/// <summary>
	/// The exact C_RegionBase subclass on the named type's prefab; the GetType equality in Job11
	/// rejects subclasses.
	/// </summary>
	static Type SceneSetupTypes(string regionName)
	{
		return C_RegionManager.m_Instance.m_pRegionPrefabs[C_RegionManager.m_Instance.FindType(regionName)].GetComponent<C_RegionBase>().GetType();
	}

	[Fact]
	public void Job12_VillagesAreNamedAndTheirSignsShowTheNames()
	{
		foreach (WorldFixture.Island s in w.Islands.Values)
		{
			// Every village or industrial-village cell has exactly one name entry.
			int villages = s.Types.Count(t => t == s.VillageType || t == s.VillageIndustrialType);
			Assert.Equal(villages, s.Villages.Count);
			// The title is cut out between the first space and the slash, trailing space included.
			// For example, "7 Oakton / Upper" gives "Oakton ", and the titles must all differ.
			Assert.Equal(s.Villages.Count, s.Villages.Select(v => v.Substring(v.IndexOf(' ') + 1).Split('/')[0]).Distinct().Count());
		}
		Assert.Contains(w.Islands.Values, s => s.Villages.Count > 0);
		// Two frames pass before the signs are read.
		UnityHost.Run(2, 1f / 30f);
		C_VillageSign[] signs = UnityEngine.Object.FindObjectsOfType<C_VillageSign>();
		foreach (C_VillageSign sign in signs)
		{
			int id = sign.transform.parent.GetComponent<C_RegionBase>().m_Data.m_RegionID;
			int which = C_VillageNameGen.m_Instance.FindByID(id);
			// Signs whose region has no name entry are skipped.
			if (which < 0) continue;
			Assert.Equal(C_VillageNameGen.m_Instance.m_VillageNames[which].m_Title, sign.transform.Find("Title").GetComponent<SpriteText>().Text);
		}
		// finger posts and plaques make up their texts when placed
		GameObject post = (GameObject)UnityEngine.Object.Instantiate(C_RegionManager.m_Instance.m_pRegionPrefabs[0].GetComponent<C_RegionBase>().m_pPropPrefabs[48]);
		GameObject plaque = (GameObject)UnityEngine.Object.Instantiate(C_RegionManager.m_Instance.m_pRegionPrefabs[0].GetComponent<C_RegionBase>().m_pPropPrefabs[47]);
		// One frame lets the placed post and plaque set their texts.
		UnityHost.Run(1, 1f / 30f);
		Assert.Contains(" ", post.GetComponent<C_FingerPost>().m_pTitle.Text);
		Assert.Equal(post.GetComponent<C_FingerPost>().m_pTitle.Text, post.GetComponent<C_FingerPost>().m_pTitle2.Text);
		string[] years = plaque.GetComponent<C_BluePlaque>().m_pTitleDate.Text.Split(" - ");
		// The plaque date reads "a - b"; b - a must lie from 14 to 110.
		Assert.InRange(int.Parse(years[1]) - int.Parse(years[0]), 14, 110);
	}

	[Fact]
	public void Job16_MapImageIsWrittenShownAndMarkersAreKept()
	{
		foreach (string island in s_Islands)
		{
			// LoadImage replaces the 2 x 2 texture with the PNG's size.
			Texture2D png = new Texture2D(2, 2);
			Assert.True(png.LoadImage(File.ReadAllBytes(Path.Combine(w.Static, island + "Map.png"))));
			Assert.Equal(512, png.width);
		}
		w.LoadSaved();
		UnityHost.Run(2, 1f / 30f);
		C_MenuMapRead map = C_MenuMapRead.m_Instance;
		Assert.True(map.m_HasMap);
		Assert.Equal("Centre Island", map.m_pIslandName.Text);
		Assert.Same(map.m_MapImage, map.m_pMapRenderer.material.mainTexture);

		// the map key opens it (the player's map item), with each island's count of full caches
		Input.PressKey(KeyCode.M);
		UnityHost.Step(1f / 30f);
		Assert.True(map.m_pHolder.activeSelf);
		C_GameProgressData progress = C_ProgressManager.m_Instance.m_Data;
		C_TelePeicesDisplay counts = C_TelePeicesDisplay.m_Instance;
		// The Centre count is the number of caches from ProgressTests.Caches holding at least one
		// item; the other four come from the progress data.
		Assert.Equal(ProgressTests.Caches().Count(c => c.Items.Count > 0).ToString(), counts.m_pFragsC.Text);
		Assert.Equal(new[] { progress.m_NorthPeices, progress.m_SouthPeices, progress.m_EastPeices, progress.m_WestPeices }.Select(n => n.ToString()),
			new[] { counts.m_pFragsN.Text, counts.m_pFragsS.Text, counts.m_pFragsE.Text, counts.m_pFragsW.Text });
		map.m_pSelectMarkerHolder.transform.position = new Vector3(1f, 2f, 0f);
		map.AddBookMark(1);
		// With the holder at (1, 2, 0), bookmark 1 lands at index 4 * 3 + 1 = 13 as (614.4, 4,
		// 716.8), that is x 1/10 * 1024 + 512 and z 2/10 * 1024 + 512.
		Vector3 marker = C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[4 * 3 + 1];
		Assert.Equal(new Vector3(1f / 10f * 1024f + 512f, 4f, 2f / 10f * 1024f + 512f), marker);
		// A save then a load must keep marker 13.
		C_SaveManager.m_Instance.PlayerSaveData();
		C_SaveManager.m_Instance.PlayerLoadData(false);
		Assert.Equal(marker, C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[13]);
		// With m_ShowRemoveMarker 1, ClearMarker zeroes index 13.
		map.m_ShowRemoveMarker = 1;
		map.ClearMarker();
		Assert.Equal(Vector3.zero, C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[13]);
		map.CloseWindow();
	}

	[Fact]
	public void Job17_ContainersAreFilledFromTheLootTableAndSavedWithTheIsland()
	{
		Assert.Contains(w.Islands.Values, s => s.Containers > 0 && s.LootItems > 0);
		foreach (string island in new[] { "South", "East", "West" })   // (not saved again by the saves tests)
		{
			WorldFixture.Island s = w.Islands[island];
			// Islands without containers have nothing to check.
			if (s.Containers == 0) continue;
			C_InventoryData[] saved = WorldFixture.Xml<C_InventoryData[]>(Path.Combine(w.Dynamic, island + "Inv.xml"));
			Assert.Equal(s.Containers, saved.Length);
			Assert.Equal(s.LootItems, saved.Sum(inv => inv.m_PickupItemList.Count));
		}
		// the loaded island's containers (registered as its props are rebuilt) take the stored contents by their
		// place in the list: where a stored one stands at the same place, its items are the loaded one's
		C_InventoryData[] centre = WorldFixture.Xml<C_InventoryData[]>(Path.Combine(w.Dynamic, "CentreInv.xml"));
		List<C_Inventory> loaded = C_SaveManager.m_Instance.m_pIslandInventories;
		Assert.True(loaded.Count >= 2);
		int same = 0;
		// Only pairs at the same index with the same inventory name are compared, up to the
		// shorter list; at least two must match.
		for (int i = 0; i < Math.Min(loaded.Count, centre.Length); i++)
		{
			if (centre[i].m_InventoryName != loaded[i].m_InventoryName) continue;
			Assert.Equal(centre[i].m_PickupItemList, loaded[i].Items.Select(item => item.ItemName).ToList());
			same++;
		}
		Assert.True(same > 1);
	}

	// ---- rules ----

	[Fact]
	public void GraphCellsAreMutualNeighboursEdgesHaveNoDirectionAndASeedGivesOneGraph()
	{
		foreach (WorldFixture.Island s in w.Islands.Values)
			for (int i = 0; i < s.Types.Length; i++)
			{
				// No cell is its own neighbour, and each neighbour lists the cell back.
				Assert.DoesNotContain(i, s.Neighbours[i]);
				Assert.All(s.Neighbours[i], n => Assert.Contains(i, s.Neighbours[n]));
			}
		// An edge equals its reverse, so edge order is ignored.
		Assert.True(new C_Edge(3, 7).Equals(new C_Edge(7, 3)));
		Assert.False(new C_Edge(3, 7).Equals(new C_Edge(3, 8)));

		C_WorldGraph graph = C_WorldGraph.m_Instance;
		C_WorldGraphData kept = graph.m_Data;
		// Two runs from seed 2 must give the same cell types and x positions. The finally puts
		// back the loaded island's graph data for the tests after this one.
		try
		{
			int[][] made = new int[2][];
			float[][] xs = new float[2][];
			for (int run = 0; run < 2; run++)
			{
				UnityEngine.Random.seed = 2;
				C_RegionManager.m_Instance.LoadRarities();   // as the island's generation does before its graph
				graph.Init();
				graph.m_Data.m_IslandName = "Centre";
				graph.Regenerate();
				made[run] = graph.m_Data.m_C_VoronoiCellList.Select(c => c.m_Type).ToArray();
				xs[run] = graph.m_Data.m_C_VoronoiCellList.Select(c => c.m_CentrePoint.X).ToArray();
			}
			Assert.Equal(made[0], made[1]);
			Assert.Equal(xs[0], xs[1]);
			Assert.True(made[0].Length > 20);
			// the terrain's coastline is the cells': no sea cell wholly raised
			C_WorldGraphData d = graph.m_Data;
			// No sea cell may have all its corners above height 0.05.
			Assert.DoesNotContain(d.m_C_VoronoiCellList, c => c.m_Type == C_RegionManager.m_Instance.FindType("Sea") && c.m_CornerIndexes.All(i => d.m_VoronoiCornerList[i].Height > 0.05f));
		}
		finally { graph.m_Data = kept; }
	}

	[Fact]
	public void RegionTypesArePickedByRarityAndRoadSidesOnlyFromRoadRegions()
	{
		C_RegionManager rm = C_RegionManager.m_Instance;
		C_IslandTemplateData template = C_ChangeIslands.m_Instance.m_IslandTemplateData;
		try
		{
			// Only three types get a nonzero rarity, weights 1, 3 and 4 out of 8. Of 8000 draws,
			// about 1000 and 3000 are expected; the ranges allow 150 and 250 either side. The sum
			// check requires every draw to land on one of the three.
			C_IslandTemplateData test = new C_IslandTemplateData { m_Rarity = new int[rm.m_pRegionPrefabs.Length] };
			int hedged = rm.FindType("HedgedField"), walled = rm.FindType("WalledField"), hill = rm.FindType("Hill");
			test.m_Rarity[hedged] = 1;
			test.m_Rarity[walled] = 3;
			test.m_Rarity[hill] = 4;
			C_ChangeIslands.m_Instance.m_IslandTemplateData = test;
			rm.LoadRarities();
			UnityEngine.Random.seed = 7;
			int[] counts = new int[rm.m_pRegionPrefabs.Length];
			for (int i = 0; i < 8000; i++) counts[rm.PickType()]++;
			Assert.Equal(8000, counts[hedged] + counts[walled] + counts[hill]);
			Assert.InRange(counts[hedged], 850, 1150);
			Assert.InRange(counts[walled], 2750, 3250);
			// beside roads: only the types that can line a road (the hill cannot)
			// (the first road-lining type at or after the drawn one: a hill's draw falls to the next that can)
			for (int i = 0; i < 200; i++) Assert.True(rm.m_pRegionPrefabs[rm.PickMinorType(1)].GetComponent<C_RegionSettings>().m_CanLineRoads);
			Assert.Contains(rm.PickMinorType(2), new[] { rm.FindType("Copse"), rm.FindType("DecidForest"), rm.FindType("Rocks"), rm.FindType("Foundations") });
		}
		finally
		{
			// Puts back the island's template and rebuilds the rarities from it.
			C_ChangeIslands.m_Instance.m_IslandTemplateData = template;
			rm.LoadRarities();
		}
	}

	[Fact]
	public void WallsAreLaidInUnitsWithGatesAndOnlyOnTheIsland()
	{
		C_WorldPropTools tools = C_WorldPropTools.m_Instance;
		// A 20-long run gives 5 units. The 40-long run from x -20 also gives 5, the count its part
		// from x 0 to 20 would give. The last call gives none.
		Assert.Equal(5, tools.DropWallSection(new Vector3(10, 0, 10), new Vector3(30, 0, 10), 0f, null, 0, false));
		Assert.Equal(4, tools.DropWallSection(new Vector3(10, 0, 10), new Vector3(30, 0, 10), 0.5f, null, 0, true));
		Assert.Equal(5, tools.DropWallSection(new Vector3(-20, 0, 10), new Vector3(20, 0, 10), 0f, null, 1, false));
		Assert.Equal(0, tools.DropWallSection(new Vector3(10, 0, 10), new Vector3(30, 0, 10), 0f, null, 13, false));
		// From the origin toward (6, 0, 8), which is 10 away, a length of 5 gives the midpoint (3,
		// 0, 4). A length of 20 exceeds the distance, so B comes back.
		Assert.Equal(new Vector3(3, 0, 4), tools.ShrinkAtoB(Vector3.zero, new Vector3(6, 0, 8), 5f));
		Assert.Equal(new Vector3(6, 0, 8), tools.ShrinkAtoB(Vector3.zero, new Vector3(6, 0, 8), 20f));
		// a prop's ground point: none outside the island
		C_RegionBase region = C_RegionManager.m_Instance.m_pC_RegionScripts[0];
		// Off the island, below x 0 or past kSize in z, the ground point comes back as (0, -99,
		// 0).
		Assert.Equal(new Vector3(0, -99, 0), region.DropPointToground(new Vector3(-5, 0, 10)));
		Assert.Equal(new Vector3(0, -99, 0), region.DropPointToground(new Vector3(10, 0, WorldFixture.kSize + 1)));
		Vector3 ground = region.DropPointToground(new Vector3(100, 0, 120));
		// Inside, it must match the terrain's sampled height to 2 decimal places.
		Assert.Equal(Terrain.activeTerrain.SampleHeight(new Vector3(100, 0, 120)), ground.y, 2);
	}

	[Fact]
	public void ALootTableDrawsBetweenItsTiersMinimaAndMaxima()
	{
		GameObject house = C_RegionManager.m_Instance.m_pRegionPrefabs[C_RegionManager.m_Instance.FindType("Village")].GetComponent<C_RegionBase>().m_pPropPrefabs[12];
		C_LootTable table = house.transform.Find("V_LootDoor").GetComponent<C_InventoryFiller>().m_pLootTable;
		string[] all = table.m_Tier1Items.Concat(table.m_Tier2Items).Concat(table.m_Tier3Items).Concat(table.m_Tier4Items).Select(i => i.ItemName).ToArray();
		// The item count lies between the sum of the tier minima and the sum of the maxima.
		int min = table.m_Tier1MinPicked + table.m_Tier2MinPicked + table.m_Tier3MinPicked + table.m_Tier4MinPicked;
		int max = table.m_Tier1MaxPicked + table.m_Tier2MaxPicked + table.m_Tier3MaxPicked + table.m_Tier4MaxPicked;
		for (int k = 0; k < 10; k++)
		{
			GameObject box = new GameObject("Box", typeof(C_Inventory), typeof(C_InventoryFiller));
			box.GetComponent<C_InventoryFiller>().m_pLootTable = table;
			box.GetComponent<C_InventoryFiller>().DoFill();
			C_Inventory inv = box.GetComponent<C_Inventory>();
			Assert.InRange(inv.Items.Count, min, max);
			Assert.All(inv.Items, item => Assert.Contains(item.ItemName, all));
			// Each box is destroyed after its check.
			UnityEngine.Object.Destroy(box);
		}
	}

	[Fact]
	public void CombinedMeshFilesAndLayerVolumesAreWrittenAndReadBack()
	{
		string dir = Path.Combine(w.Static, "Centre");
		string mesh = Directory.GetFiles(dir, "Region*_Mat*_Mesh").First();
		Mesh read = MeshSerializer.ReadMesh(File.ReadAllBytes(mesh));
		// The collider file shares the mesh file's name with "_Collider" in place of "_Mesh".
		Mesh collider = MeshSerializer.ReadMesh(File.ReadAllBytes(mesh.Replace("_Mesh", "_Collider")));
		// 8 vertices and 12 triangles per box. For example, 16 vertices need 24 triangles, a
		// triangles array of 72.
		Assert.True(read.vertexCount > 0 && read.vertexCount % 8 == 0);   // whole placeholder boxes
		Assert.Equal(read.vertexCount, collider.vertexCount);
		Assert.Equal(read.triangles.Length / 3, read.vertexCount / 8 * 12);

		string mixer = Path.Combine(w.Folder, "Mixer.xml");
		C_AudioLayerManager.SetLayerVolume("玩家系统", 0.3f);
		C_AudioLayerManager.SaveLayers(mixer);
		// The volume is set to 1 before loading, so the 0.3 read back can only come from the file;
		// the last line resets it for later tests.
		C_AudioLayerManager.SetLayerVolume("玩家系统", 1f);
		C_AudioLayerManager.LoadLayers(mixer);
		Assert.Equal(0.3f, C_AudioLayerManager.GetLayerVolume("玩家系统"), 3);
		C_AudioLayerManager.SetLayerVolume("玩家系统", 1f);
	}
}
