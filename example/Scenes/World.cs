// The world: the island changer and the world generation menu in the main menu, the generation scene
// (_WorldGenOffline: graph, maps, terrain, region manager with every region prefab, prop tools, village names,
// the managers the last stages call) and the game scene's world (the same managers, the terrain with its layers,
// "P_AStar"). With no generated world loaded, the game scene's terrain is a flat placeholder above the sea.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneSetup
{
	// C_WorldGraph.m_WorldDefinition.WorldSize (an inspector value): the island's side in metres. Tests may set a
	// smaller one before they start a session; the terrain and the maps follow it.
	public static int s_WorldSize = 1024;
	internal const float kWorldHeight = 100.0f;      // the terrain's height range (TerrainData.size.y)
	internal const float kSeaLevel = 3.0f;           // C_ChangeIslands.m_SeaLevel
	internal const float kFlatGround = 0.05f;        // the placeholder terrain's height (5 m, above the sea)

	// The region prefabs C_RegionManager holds, in its order (the templates' rarities index them).
	internal static readonly string[] s_RegionNames =
	{
		"Empty", "Sea", "Shore", "HedgedField", "Road", "Village", "WalledField", "DecidForest", "Church", "BaseCamp",
		"Copse", "FencedField", "VillageIndustrial", "PostField", "VillageRuined", "Pool", "Canal", "IndCanal", "IndCanalSide", "Forest",
		"Hill", "Foundations", "Keep", "HillCliff", "SoloBuilding", "ForestCamp", "LookOutTower", "Lake", "SentryTower", "BoatN",
		"Pylon", "Rocks", "BoatS", "BoatE", "SlagHeap", "JunkPile", "SoloSmall", "BoatW", "EarthWork", "WalledHayBale",
		"Orchard",
	};

	static readonly Type[] s_RegionScripts =
	{
		typeof(C_RegionEmpty), typeof(C_RegionSea), typeof(C_RegionShore), typeof(C_RegionHedgedField), typeof(C_RegionRoad),
		typeof(C_RegionVillage), typeof(C_RegionWalledField), typeof(C_RegionForest), typeof(C_RegionSoloBuilding), typeof(C_RegionEmpty),
		typeof(C_RegionForest), typeof(C_RegionFencedField), typeof(C_RegionVillage), typeof(C_RegionPostField), typeof(C_RegionVillage),
		typeof(C_RegionPool), typeof(C_RegionIndCanal), typeof(C_RegionIndCanal), typeof(C_RegionIndCanalSide), typeof(C_RegionPineForest),
		typeof(C_RegionHill), typeof(C_RegionFoundations), typeof(C_RegionKeep), typeof(C_RegionHillCliff), typeof(C_RegionSoloBuilding),
		typeof(C_RegionForestCamp), typeof(C_RegionLookOutTower), typeof(C_RegionLake), typeof(C_RegionSentryTower), typeof(C_RegionBoat),
		typeof(C_RegionPylon), typeof(C_RegionRocks), typeof(C_RegionBoat), typeof(C_RegionBoat), typeof(C_RegionSlagHeap),
		typeof(C_RegionJunkPile), typeof(C_RegionSoloSmall), typeof(C_RegionBoat), typeof(C_RegionEarthWork), typeof(C_RegionWalledField),
		typeof(C_RegionForest),
	};

	static readonly string[] s_RoadSideRegions = { "HedgedField", "WalledField", "DecidForest", "FencedField", "PostField", "Foundations", "SoloBuilding", "SoloSmall", "Copse", "Orchard", "Rocks" };
	// The fields (what the creatures' "field" and "farm" mean: their region types, Scenes/Creatures.cs).
	internal static readonly string[] s_FieldRegions = { "HedgedField", "WalledField", "FencedField", "PostField" };
	static readonly string[] s_LevelRegions = { "Village", "VillageIndustrial", "VillageRuined", "Church", "BaseCamp", "Keep", "SoloBuilding", "SoloSmall", "Foundations", "EarthWork", "Pool" };

	// The materials a region combines its props and walls by (slot order), and each wall type's material.
	static readonly string[] s_CombineMaterials = { "M_WallShader", "M_Hedge1", "M_Fence", "M_Posts", "M_IndustrialWall" };
	static readonly int[] s_WallMaterialSlot = { 0, 1, 2, 0, 4, 3, 4, 0, 0, 0, 0, 0, 0 };
	const int kNumProps = 50;

	static Mesh s_WorldCube;
	static Material[] s_WorldMaterials;

	// ---- the main menu ----

	// The island changer (kept through the loads) with its loading curtain, the region manager, the world generation
	// menu, and the checker that makes the map objects. (The progress and stats managers that a new world resets are on
	// the persistent P_Persist.)
	static partial void BuildMainMenuWorldParts(GameObject uiCamera)
	{
		if (C_ChangeIslands.m_Instance == null) ChangeIslandsObject();
		RegionManager();   // the generation menu's default rarities index its prefabs

		GameObject gen = Obj("P_MenuGeneration", uiCamera, typeof(C_MenuGeneration));
		GameObject holder = Obj("Holder", gen);
		C_MenuGeneration menu = gen.GetComponent<C_MenuGeneration>();
		menu.m_pWhichWorldLabel = Text<SpriteText>("WhichWorld", holder);
		menu.m_pCentreBiome = Text<SpriteText>("CentreBiome", holder);
		menu.m_pNorthBiome = Text<SpriteText>("NorthBiome", holder);
		menu.m_pSouthBiome = Text<SpriteText>("SouthBiome", holder);
		menu.m_pWestBiome = Text<SpriteText>("WestBiome", holder);
		menu.m_pEastBiome = Text<SpriteText>("EastBiome", holder);

		C_IslandMapChecker checker = Obj("P_IslandMapChecker", null, typeof(C_IslandMapChecker)).GetComponent<C_IslandMapChecker>();
		checker.m_pIslandMapHolder = Prefab("P_IslandMapHolder", go => go.AddComponent<C_IslandMaps>());
		checker.m_pIslandMapImage = Prefab("m_pIslandMapImage", go =>
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().material = BlankMaterial("M_IslandMap");
			go.AddComponent<C_IslandMapImage>();
		});
	}

	// "P_ChangeIslands": C_ChangeIslands (DontDestroyOnLoad), its cheat menu and the stage timer.
	static GameObject ChangeIslandsObject()
	{
		GameObject go = Obj("P_ChangeIslands", null, typeof(C_ChangeIslands), typeof(C_CheatMenu), typeof(C_StopWatch));
		C_ChangeIslands change = go.GetComponent<C_ChangeIslands>();
		change.m_SeaLevel = kSeaLevel;
		change.m_pSeaPrefab = Prefab("P_SeaWater", sea =>
		{
			sea.AddComponent<MeshFilter>();
			sea.AddComponent<MeshRenderer>().material = BlankMaterial("M_Sea");
			sea.AddComponent<Water>();
		});
		change.m_ReBuildAstar = true;
		GameObject curtain = Quad("Curtain", go);
		change.m_pCurtain = curtain;
		change.m_pCurtainLabel = Text<SpriteText>("Label", curtain);
		change.m_pCurtainName = Text<SpriteText>("Name", curtain);
		change.m_pGameTipRenderer = Quad("GameTip", curtain).renderer;
		change.m_pGameTips = new Texture2D[] { new Texture2D(4, 4) { name = "Tip1" }, new Texture2D(4, 4) { name = "Tip2" } };
		change.m_pIntroSlides = new Texture2D[] { new Texture2D(4, 4) { name = "Slide1" } };
		curtain.SetActive(false);
		GameObject cheats = Obj("CheatMenu", go);
		go.GetComponent<C_CheatMenu>().m_pHolder = cheats;
		cheats.SetActive(false);
		return go;
	}

	// ---- the generation scene ----

	static partial void BuildWorldGenParts()
	{
		MainCamera();
		s_UiCamera = Obj("UiCamera", null, typeof(Camera), typeof(Vignetting), typeof(SepiaToneEffect));
		WorldManagers();
		// The intro shown after the last island (C_ChangeIslands stage 13/14).
		GameObject movie = Quad("P_IntroMovie", null);
		movie.AddComponent<AudioSource>();
		C_IntroMovie intro = movie.AddComponent<C_IntroMovie>();
		intro.m_pSlides = new Texture2D[] { new Texture2D(4, 4) { name = "Intro1" }, new Texture2D(4, 4) { name = "Intro2" } };
		movie.renderer.enabled = false;
		// The text reader of the first speech's tip (the progress, voice-over and stats managers are on the persistent
		// P_Persist).
		BuildProgressParts();
		// (not the map screen's fragment counter: it counts the player's, and no player is made here)
		foreach (GameObject root in s_SceneRoots.ToArray())
			if (root.name == "P_TelePeicesDisplay") { s_SceneRoots.Remove(root); UnityEngine.Object.DestroyImmediate(root); }
	}

	// ---- the game scene ----

	static partial void BuildWorldParts()
	{
		// A game scene opened without the main menu still has its island changer.
		if (C_ChangeIslands.m_Instance == null) ChangeIslandsObject();
		WorldManagers();
		MapReadMenu();
	}

	// The map screen (the Map item opens it): the island's map image, the player's icon and three markers.
	static void MapReadMenu()
	{
		GameObject go = Obj("P_MenuMapRead", s_UiCamera, typeof(C_MenuMapRead));
		C_MenuMapRead map = go.GetComponent<C_MenuMapRead>();
		GameObject holder = Obj("Holder", go);
		holder.AddComponent<C_MenuFrameSpawner>().m_pFrameMaker = ProgressFrameMaker();
		map.m_pMapRenderer = Quad("Map", holder).renderer;
		map.m_pMapPlayerIcon = Quad("PlayerIcon", holder);
		map.m_pMapMarkerIcon = Prefab("P_MapMarker", marker =>
		{
			marker.AddComponent<MeshFilter>();
			marker.AddComponent<MeshRenderer>().material = BlankMaterial("M_MapMarker");
			marker.AddComponent<UIStateToggleBtn>();
		});
		map.m_pSelectMarkerHolder = Obj("SelectMarker", holder);
		foreach (string select in new[] { "Select1", "Select2", "Select3" })
		{
			UIButton button = Obj(select, map.m_pSelectMarkerHolder, typeof(UIButton)).GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = map;
			button.methodToInvoke = select;
		}
		map.m_pRemoveMarkerHolder = Obj("RemoveMarker", holder);
		UIButton clear = Obj("Clear", map.m_pRemoveMarkerHolder, typeof(UIButton)).GetComponent<UIButton>();
		clear.scriptWithMethodToInvoke = map;
		clear.methodToInvoke = "ClearMarker";
		map.m_pIslandName = Text<SpriteText>("IslandName", holder);
		map.m_pMapInfo = Text<SpriteText>("MapInfo", holder);
	}

	// The managers both scenes hold: graph, maps, terrain, regions, prop tools, village names, theme, A*.
	static void WorldManagers()
	{
		int size = s_WorldSize;
		GameObject graph = Obj("P_WorldGraph", null, typeof(C_WorldGraph));
		C_WorldGraph g = graph.GetComponent<C_WorldGraph>();
		g.m_WorldDefinition = new S_WorldDefinition { WorldSize = size, CellSize = 36, RegionWobble = 20 };
		g.m_MakeIsland = true;
		g.m_MarkShore = true;
		g.m_BoundarySize = size;

		Obj("P_WorldMaps", null, typeof(C_WorldMaps));
		WorldTerrainObject(size);

		RegionManager();

		C_WorldPropTools tools = Obj("P_WorldPropTools", null, typeof(C_WorldPropTools)).GetComponent<C_WorldPropTools>();
		tools.m_pWallPrefabs = WallPrefabs();

		Obj("P_VillageNameGen", null, typeof(C_VillageNameGen));
		Obj("P_IslandThemeManager", null, typeof(C_IslandThemeManager));
		// A*'s grid: 2 m nodes, walkable above the sea, blocked by props and houses (Default), the combined
		// props (10, the terrain's layer: the terrain itself never blocks) and the combined walls (21); no steps
		// steeper than the bots climb.
		AstarPath astar = Obj("P_AStar", null, typeof(AstarPath)).GetComponent<AstarPath>();
		astar.nodeSize = 2.0f;
		astar.minWalkableHeight = kSeaLevel;
		astar.obstacleLayers = (1 << 0) | (1 << 10) | (1 << 21);
		astar.maxClimb = 2.0f;			// the bots' 45° slope limit over a node's 2 m (tan 45° x 2 m)
	}

	static void RegionManager()
	{
		GameObject regions = Obj("P_RegionManager", null, typeof(C_RegionManager));
		C_RegionManager rm = regions.GetComponent<C_RegionManager>();
		rm.m_pRegionPrefabs = RegionPrefabs();
		rm.m_pRegionHolders = new GameObject[0];
		rm.m_pC_RegionScripts = new C_RegionBase[0];
		rm.m_ViewDistance = 300.0f;
		rm.m_PathNodeYOffset = 1.0f;
	}

	// "P_Terrain": the terrain (7 splat layers, 8 detail layers) flat above the sea until an island is loaded.
	static void WorldTerrainObject(int size)
	{
		GameObject go = Obj("P_Terrain", null, typeof(Terrain), typeof(TerrainCollider), typeof(C_WorldTerrain));
		TerrainData data = new TerrainData();
		data.heightmapResolution = size + 1;
		data.size = new Vector3(size, kWorldHeight, size);
		data.alphamapResolution = size;
		SplatPrototype[] splats = new SplatPrototype[7];
		for (int i = 0; i < splats.Length; i++) splats[i] = new SplatPrototype { texture = new Texture2D(4, 4) { name = "Splat" + i } };
		data.splatPrototypes = splats;
		DetailPrototype[] details = new DetailPrototype[8];
		for (int i = 0; i < details.Length; i++) details[i] = new DetailPrototype { prototypeTexture = new Texture2D(4, 4) { name = "Detail" + i } };
		data.detailPrototypes = details;
		int res = data.heightmapResolution;
		float[,] flat = new float[res, res];
		for (int y = 0; y < res; y++) for (int x = 0; x < res; x++) flat[y, x] = kFlatGround;
		data.SetHeights(0, 0, flat);
		go.GetComponent<Terrain>().terrainData = data;
		go.layer = 10;
	}

	// ---- prefabs ----

	static Mesh WorldCube()
	{
		if (s_WorldCube != null) return s_WorldCube;
		Mesh m = new Mesh();
		m.name = "Cube";
		m.vertices = new Vector3[]
		{
			new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(-0.5f, 0, 0.5f),
			new Vector3(-0.5f, 1, -0.5f), new Vector3(0.5f, 1, -0.5f), new Vector3(0.5f, 1, 0.5f), new Vector3(-0.5f, 1, 0.5f),
		};
		m.uv = new Vector2[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up, Vector2.zero, Vector2.right, Vector2.one, Vector2.up };
		m.triangles = new int[]
		{
			0, 1, 2, 0, 2, 3, 4, 6, 5, 4, 7, 6, 0, 5, 1, 0, 4, 5, 1, 6, 2, 1, 5, 6, 2, 7, 3, 2, 6, 7, 3, 4, 0, 3, 7, 4,
		};
		m.RecalculateNormals();
		m.RecalculateBounds();
		return s_WorldCube = m;
	}

	static Material[] CombineMaterials()
	{
		if (s_WorldMaterials != null) return s_WorldMaterials;
		s_WorldMaterials = new Material[s_CombineMaterials.Length];
		for (int i = 0; i < s_WorldMaterials.Length; i++) s_WorldMaterials[i] = BlankMaterial(s_CombineMaterials[i]);
		return s_WorldMaterials;
	}

	// A placeholder model: a unit box with its renderer and mesh collider.
	static void Model(GameObject go, Material material)
	{
		go.AddComponent<MeshFilter>().sharedMesh = WorldCube();
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		go.AddComponent<MeshCollider>().sharedMesh = WorldCube();
	}

	// C_WorldPropTools.m_pWallPrefabs: wall types 0-12, one wall unit each.
	static GameObject[] WallPrefabs()
	{
		Material[] mats = CombineMaterials();
		GameObject[] walls = new GameObject[13];
		for (int i = 0; i < walls.Length; i++)
		{
			int type = i;
			walls[i] = Prefab("P_Wall" + i, go =>
			{
				Model(go, mats[s_WallMaterialSlot[type]]);
				go.transform.localScale = new Vector3(0.5f, 1.5f, 4.0f);
			});
		}
		return walls;
	}

	// The props the regions draw from (by index, as the region scripts ask): the village sign at 49, a finger post,
	// a plaque, a chimney and a monument before it, the rest plain models.
	// Building regions (villages, canal sides, solo buildings) hold houses at 0-19 with their loot containers; the
	// other regions' props at those places are plain (their props are combined into the region's meshes).
	static readonly string[] s_BuildingRegions = { "Village", "VillageIndustrial", "VillageRuined", "IndCanalSide", "SoloBuilding", "SoloSmall" };

	static GameObject[] PropPrefabs(bool buildings)
	{
		Material[] mats = CombineMaterials();
		GameObject[] props = new GameObject[kNumProps];
		for (int i = 0; i < kNumProps; i++)
		{
			int n = i;
			bool house = buildings && n < 20;
			props[i] = Prefab((house ? "P_House" : "P_Prop") + i, go =>
			{
				Model(go, mats[n % mats.Length]);
				C_VillageObject plot = go.AddComponent<C_VillageObject>();
				plot.m_DimX = 4.0f;
				plot.m_DimZ = 4.0f;
				C_SoloBuildingSize solo = go.AddComponent<C_SoloBuildingSize>();
				solo.m_MinSize = 8.0f;
				solo.m_GardenType = n % 3;
				solo.m_FireOffset = new Vector3(3.0f, 0.0f, 0.0f);
				BuildPropParts(go, n);
				if (house) LootDoor(go);
			});
		}
		return props;
	}

	static void BuildPropParts(GameObject go, int n)
	{
		if (n == 49)
		{
			go.AddComponent<C_VillageSign>();
			Text<SpriteText>("Title", go);
			Text<SpriteText>("Subtitle", go);
		}
		else if (n == 48)
		{
			C_FingerPost post = go.AddComponent<C_FingerPost>();
			post.m_pTitle = Text<SpriteText>("Title", go);
			post.m_pTitle2 = Text<SpriteText>("Title2", go);
		}
		else if (n == 47)
		{
			C_BluePlaque plaque = go.AddComponent<C_BluePlaque>();
			plaque.m_pTitle = Text<SpriteText>("Title", go);
			plaque.m_pTitleDate = Text<SpriteText>("Date", go);
			plaque.m_pTitleHonour = Text<SpriteText>("Honour", go);
		}
		else if (n == 46)
		{
			C_IndChimney chimney = go.AddComponent<C_IndChimney>();
			chimney.m_pParticles = Obj("Smoke", go, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		}
		else if (n == 45)
		{
			go.AddComponent<C_MonumentNames>();
		}
	}

	// The boat a boat region lays (the hull 2 m into the sea floor, facing out to sea): its deck, a gangway 40 m in to the
	// shore with its top half a metre over the sea, has at its end the "Boarding" point with C_BoatTravel (three levels
	// below the region), which a player who walked out on the deck reaches with Interact, out of the water.
	static GameObject BoatPrefab()
	{
		return Prefab("P_Boat", go =>
		{
			Model(go, CombineMaterials()[0]);
			GameObject deck = Obj("Deck", go, typeof(BoxCollider));
			deck.transform.localPosition = new Vector3(0f, 4f, -20f);
			deck.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 40f);
			GameObject boarding = Obj("Boarding", deck, typeof(BoxCollider), typeof(C_BoatTravel));
			boarding.transform.localPosition = new Vector3(0f, 2f, 19f);
			boarding.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 2f);
		});
	}

	// The board the foundations put up beside their middle (their prop 0): it names the lost building and tells its story.
	static GameObject InfoBoardPrefab()
	{
		return Prefab("P_InfoBoard", go =>
		{
			Model(go, CombineMaterials()[0]);
			C_InfoBoard board = go.AddComponent<C_InfoBoard>();
			board.m_pTitle = Text<SpriteText>("Title", go);
			board.m_pInfo = Text<SpriteText>("Info", go);
		});
	}

	// A house's loot container: an inventory filled from its loot table when the island is made.
	static void LootDoor(GameObject house)
	{
		GameObject door = Obj("V_LootDoor", house, typeof(BoxCollider), typeof(C_Inventory), typeof(C_InventoryFiller));
		door.GetComponent<C_InventoryFiller>().m_pLootTable = LootTable();
	}

	static C_LootTable LootTable()
	{
		GameObject go = Prefab("P_LootTable", t =>
		{
			C_LootTable table = t.AddComponent<C_LootTable>();
			// the items are the inventory's prefabs (Scenes/Inventory.cs), saved and found again by name
			table.m_InitialItems = new C_PickupItem[0];
			table.m_Tier1MinPicked = 1; table.m_Tier1MaxPicked = 3;
			table.m_Tier1Items = new[] { ItemPrefab("Bread"), ItemPrefab("Matches"), ItemPrefab("Bandages"), ItemPrefab("Stone") };
			table.m_Tier2MinPicked = 0; table.m_Tier2MaxPicked = 2;
			table.m_Tier2Items = new[] { ItemPrefab("Whisky"), ItemPrefab("Medicine"), ItemPrefab("Bottle") };
			table.m_Tier3MinPicked = 0; table.m_Tier3MaxPicked = 1;
			table.m_Tier3Items = new[] { ItemPrefab("Map"), ItemPrefab("Letter"), ItemPrefab("Torch") };
			table.m_Tier4MinPicked = 0; table.m_Tier4MaxPicked = 1;
			table.m_Tier4Items = new[] { ItemPrefab("RifleAmmo"), ItemPrefab("Pliers") };
		});
		return go.GetComponent<C_LootTable>();
	}

	// Every region prefab: its settings, its region script with its props and combine materials.
	static GameObject[] RegionPrefabs()
	{
		GameObject[] prefabs = new GameObject[s_RegionNames.Length];
		for (int i = 0; i < prefabs.Length; i++)
		{
			int n = i;
			prefabs[i] = Prefab("P_Region" + s_RegionNames[i], go =>
			{
				string name = s_RegionNames[n];
				C_RegionSettings settings = go.AddComponent<C_RegionSettings>();
				settings.m_Rarity = 0;
				settings.m_CanLineRoads = Array.IndexOf(s_RoadSideRegions, name) >= 0;
				settings.m_LevelGround = Array.IndexOf(s_LevelRegions, name) >= 0;
				settings.m_HasCrop = name == "HedgedField" ? 1 : name == "WalledField" ? 2 : name == "FencedField" ? 3 : 0;
				settings.m_RelativeSize = name == "BaseCamp" || name == "Keep" ? 2.0f : name == "Village" ? 1.5f : 1.0f;
				settings.m_DebugColor = new Color((n * 37 % 255) / 255f, (n * 91 % 255) / 255f, (n * 53 % 255) / 255f, 1f);
				C_RegionBase region = (C_RegionBase)go.AddComponent(s_RegionScripts[n]);
				region.m_Data = new C_RegionData { m_RegionName = name };
				region.m_pPropPrefabs = PropPrefabs(Array.IndexOf(s_BuildingRegions, name) >= 0);
				if (region is C_RegionBoat)
				{
					region.m_pPropPrefabs = (GameObject[])region.m_pPropPrefabs.Clone();
					region.m_pPropPrefabs[0] = BoatPrefab();
				}
				if (name == "Foundations")
				{
					region.m_pPropPrefabs = (GameObject[])region.m_pPropPrefabs.Clone();
					region.m_pPropPrefabs[0] = InfoBoardPrefab();
				}
				if (name == "PostField") region.m_pAmbientSound = FieldAmbientPrefab();   // with a raven (Scenes/Creatures.cs)
				if (name == "BaseCamp") region.m_pAmbientSound = Prefab("P_StoneCircle", ProgressStoneCircle);   // Scenes/Progress.cs
				region.m_MaterialsToCombine = CombineMaterials();
				C_RegionVillage village = region as C_RegionVillage;
				if (village != null) village.m_DropSigns = true;
			});
		}
		return prefabs;
	}
}
