// The start: plays Unity's part. Starts at the game's intro, runs frames, and prints what came of it.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	const float kStep = 1f / 30f;

	public static int Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "SaveData");
		Directory.CreateDirectory(folder);
		SceneSetup.Start(folder);
		Console.WriteLine("Data folder: " + folder);

		// The intro fades in, pauses and fades out, then asks for the main menu.
		for (int i = 0; i < 600 && Application.loadedLevelName != "_MainMenu"; i++) UnityHost.Step(kStep);
		Console.WriteLine("Level: " + Application.loadedLevelName + " after " + Time.time.ToString("F1") + "s");
		UnityHost.Run(3, kStep);

		string saves = Path.Combine(folder, "SaveGames");
		Console.WriteLine("Save folder: " + saves);
		foreach (string file in Directory.GetFiles(saves)) Console.WriteLine("  " + Path.GetFileName(file));
		C_MenuHomeScreen home = C_MenuHomeScreen.m_Instance;
		bool shown = home != null && home.m_pHolder != null && home.m_pHolder.activeSelf;
		Console.WriteLine("Home menu shown: " + shown + ", title: " + (home != null ? home.m_pTextSexToggle.Text : "-")
			+ (C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale ? " (male)" : " (female)"));
		if (!shown) return 1;

		// A new game: New Game opens the world generation menu for the world named as the first save slot names it; the
		// islands' biomes are set (North cycled once), then Generate makes the five islands, one stage a frame.
		// The islands' side in metres: the game's is 1024 (minutes of generation here); 512 keeps the run short.
		SceneSetup.s_WorldSize = args.Length > 1 ? int.Parse(args[1]) : 512;
		const int seed = 20260;
		const string world = "世界1";   // the first save slot
		C_SaveManager.m_Instance.m_SavePath.WorldName = world;
		UnityEngine.Random.seed = seed;
		home.StartNewGame();
		C_MenuGeneration gen = C_MenuGeneration.m_Instance;
		gen.ChangeBiomeNorth();
		Console.WriteLine("New world \"" + world + "\", seed " + seed + ": Centre " + gen.m_pCentreBiome.Text + ", North " + gen.m_pNorthBiome.Text
			+ ", South " + gen.m_pSouthBiome.Text + ", East " + gen.m_pEastBiome.Text + ", West " + gen.m_pWestBiome.Text);
		gen.GenerateNewWorld();
		C_ChangeIslands change = C_ChangeIslands.m_Instance;
		string island = null;
		var watch = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < 40000; i++)
		{
			if (change.m_IsRegenerating && change.m_Stage > 0) island = change.m_CurrentIsland;
			UnityHost.Step(kStep);
			if (island != null && (change.m_CurrentIsland != island || !change.m_IsRegenerating))
			{
				PrintIsland(island);
				island = null;
			}
			if (change.m_IsRegenerating && change.m_Stage == 14) Input.PressKey(KeyCode.Escape);   // skip the intro
			if (!change.m_IsRegenerating && change.m_Done && change.m_Stage == -1 && Application.loadedLevelName == "_GameScene") break;
		}
		Console.WriteLine("World made and island loaded after " + Time.frameCount + " frames, " + (watch.ElapsedMilliseconds / 1000f).ToString("F1") + "s");
		PrintLoadedIsland();
		PlayIsland();
		foreach (string e in UnityHost.Errors) Console.WriteLine("Logged error: " + e.Split('\n')[0]);
		foreach (Exception e in UnityHost.Exceptions) Console.WriteLine("Exception: " + e.GetType().Name + " " + (e.StackTrace ?? "").Trim().Split('\n')[0]);
		return Application.loadedLevelName == "_GameScene" ? 0 : 1;
	}

	// An island just made, from the generation scene's objects: its cells by region type, its villages, its files.
	static void PrintIsland(string island)
	{
		Console.WriteLine("Island " + island + ":");
		var counts = new System.Collections.Generic.SortedDictionary<string, int>();
		foreach (C_VoronoiCell cell in C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList)
		{
			string type = C_RegionManager.m_Instance.m_pRegionPrefabs[cell.m_Type].GetComponent<C_RegionBase>().m_Data.m_RegionName;
			counts[type] = counts.TryGetValue(type, out int n) ? n + 1 : 1;
		}
		Console.Write("  " + C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count + " cells:");
		foreach (var kv in counts) Console.Write(" " + kv.Key + " " + kv.Value);
		Console.WriteLine();
		Console.Write("  villages:");
		foreach (C_VillageName v in C_VillageNameGen.m_Instance.m_VillageNames) Console.Write(" \"" + v.m_Title + "\" (" + v.m_SubTitle + ")");
		Console.WriteLine();
		C_SavePath path = C_SaveManager.m_Instance.m_SavePath;
		string[] own = Directory.GetFiles(path.Static, island + "*");
		string[] meshes = Directory.GetFiles(Path.Combine(path.Static, island));
		Console.Write("  files:");
		foreach (string f in own) Console.Write(" " + Path.GetFileName(f));
		Console.WriteLine(" + " + meshes.Length + " combined mesh files in " + island + "/");
	}

	// Play on the island: the NPC manager, started at the load's stage 13, spawns the stage's bots away from the player as
	// time passes. The player puts the first equippable item of the class's kit on slot 1 (as dropping it there does), takes
	// it in hand with the slot key and walks forward a little; then the player's and the bots' state.
	static void PlayIsland()
	{
		const float seconds = 6f;
		float end = Time.time + seconds;
		C_Inventory kit = C_FPSPlayer.m_Instance.GetComponent<C_Inventory>();
		Console.WriteLine("Player's inventory: " + string.Join(", ", kit.Items.ConvertAll(i => i.ItemName)));
		C_PickupItem tool = kit.Items.Find(i => i.IsEquippable);
		if (tool != null) C_PlayerEquipmentController.m_Instance.AssignItemToSlot(tool, 0);
		Input.PressKey(KeyCode.Alpha1);
		Input.SetKey(KeyCode.W, true);
		for (int frame = 1; Time.time < end; frame++)
		{
			UnityHost.Step(kStep);
			if (frame == 60) Input.SetKey(KeyCode.W, false);
			if (frame % 60 == 0)
				Console.WriteLine("  t+" + (frame * kStep).ToString("F0") + "s: " + UnityEngine.Object.FindObjectsOfType<C_BotAICore>().Length + " bots, "
					+ UnityEngine.Object.FindObjectsOfType<AI_HunterSquad>().Length + " squads");
		}

		C_FPSPlayer player = C_FPSPlayer.m_Instance;
		C_PlayerEquipmentController equipment = C_PlayerEquipmentController.m_Instance;
		Console.WriteLine("After " + seconds + "s of play: player at " + player.transform.position
			+ ", health " + player.GetComponent<C_CharacterHealth>().CurrentHealth
			+ ", vitality " + player.GetComponent<C_CharacterVitality>().CurrentVitality
			+ ", equipped " + (equipment._equippedItem != null ? equipment._equippedItem.name : "-")
			+ " (slot " + (equipment.m_ActiveEquipSlot + 1) + ": " + string.Join(", ", equipment.m_SlotItems) + ")");
		C_BotAICore[] bots = UnityEngine.Object.FindObjectsOfType<C_BotAICore>();
		Console.WriteLine(bots.Length + " bots:");
		foreach (C_BotAICore bot in bots)
		{
			C_Character character = bot.GetComponent<C_Character>();
			Console.WriteLine("  " + bot.name + ": faction " + (character != null ? character.m_Faction.ToString() : "-") + ", state "
				+ (string.IsNullOrEmpty(bot.m_CurrentStateName) ? "-" : bot.m_CurrentStateName) + ", at " + bot.transform.position
				+ ", " + Vector3.Distance(bot.transform.position, player.transform.position).ToString("F0") + " m from the player");
		}
	}

	// The island loaded into the game scene: where the player stands and what was rebuilt from the files.
	static void PrintLoadedIsland()
	{
		Console.WriteLine("Level: " + Application.loadedLevelName + ", island " + C_ChangeIslands.m_Instance.m_CurrentIsland
			+ ", arrival " + C_ChangeIslands.m_Instance.m_ArrivalPoint);
		GameObject player = GameObject.Find("P_PlayerSystem");
		if (player != null) Console.WriteLine("Player at " + player.transform.position + ", ground " + Terrain.activeTerrain.SampleHeight(player.transform.position).ToString("F1"));
		int props = 0, combined = 0;
		foreach (C_RegionBase region in C_RegionManager.m_Instance.m_pC_RegionScripts)
		{
			props += region.m_Data.m_NumProps;
			foreach (Transform child in region.transform) if (child.name.StartsWith("Combined_Mat")) combined++;
		}
		Console.WriteLine("Rebuilt: " + C_RegionManager.m_Instance.m_NumRegions + " regions, " + props + " props, " + combined + " combined meshes, "
			+ C_SaveManager.m_Instance.m_pIslandInventories.Count + " containers, " + C_VillageNameGen.m_Instance.m_VillageNames.Count + " village names");
	}
}
