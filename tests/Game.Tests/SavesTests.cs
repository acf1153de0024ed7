using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 13-15: loading an island of the made world, saving the game and reading it back, boat travel.
[Collection("World")]
public class SavesTests : IDisposable
{
	readonly WorldFixture w;

	public SavesTests(WorldFixture fixture)
	{
		w = fixture;
		SceneSetup.s_WorldSize = WorldFixture.kSize;
		// Save paths resolve under the fixture's world.
		C_SaveManager.m_Instance.m_SavePath.WorldName = WorldFixture.kWorld;
	}

	public void Dispose() { SceneSetup.s_WorldSize = 1024; }

	static GameObject Player { get { return GameObject.Find("P_PlayerSystem"); } }

	[Fact]
	public void Job13_LoadAutoSaveRebuildsTheIslandAndPlacesThePlayer()
	{
		// moving to an island in play saves the player there; the autosave then loads it back
		w.LoadSaved();
		C_ChangeIslands.m_Instance.MoveIslandTo("Centre", "Middle", true);
		w.RunLoad();
		// The recorded levels and exceptions are cleared so the asserts see only the second load.
		Application.levelsRequested.Clear();
		UnityHost.Exceptions.Clear();
		w.LoadSaved();

		Assert.Contains("_GameScene", Application.levelsRequested);
		Assert.Empty(WorldFixture.WorldExceptions(UnityHost.Exceptions));
		C_ChangeIslands change = C_ChangeIslands.m_Instance;
		Assert.True(change.m_Done);
		Assert.Equal("Middle", change.m_ArrivalPoint);
		// the terrain from the stored maps, the regions with their props
		byte[] bin = File.ReadAllBytes(Path.Combine(w.Static, change.m_CurrentIsland + "Maps.bin"));
		// The maps are 4-byte floats, kSize to a row, and the value at index 100 * kSize + 120 is
		// read. With kSize 256 the offset is (25600 + 120) * 4 = 102880 bytes.
		float stored = BitConverter.ToSingle(bin, (100 * WorldFixture.kSize + 120) * 4);
		// Terrain heights lie in 0..1, hence the clamp before the compare.
		Assert.Equal(Mathf.Clamp01(stored), Terrain.activeTerrain.terrainData.GetHeights(100, 120, 1, 1)[0, 0], 4);
		Assert.Equal(w.Islands[change.m_CurrentIsland].Types.Length, C_RegionManager.m_Instance.m_NumRegions);
		Assert.Contains(C_RegionManager.m_Instance.m_pC_RegionScripts, r => r.transform.childCount > 0);
		// the player stands on the ground at the island's middle
		Vector3 pos = Player.transform.position;
		float half = WorldFixture.kSize / 2f;
		// The arrival point is 4 m and 21 m short of the middle on x and z.
		Assert.Equal(new Vector2(half - 4, half - 21), new Vector2(pos.x, pos.z));
		Assert.InRange(pos.y - Terrain.activeTerrain.SampleHeight(pos), 2.5f, 3.5f);
		// Either manager may be absent. When present, it must be running.
		if (C_NPCManager.m_Instance != null) Assert.True(C_NPCManager.m_Instance.m_IsActive);
		if (C_WildLifeManager.m_Instance != null) Assert.True(C_WildLifeManager.m_Instance.m_IsActive);
	}

	[Fact]
	public void Job14_QuickSaveWritesEachFileAndLoadingReadsTheSameValues()
	{
		w.LoadSaved();
		GameObject player = Player;
		player.GetComponent<C_CharacterHealth>()._currentHealth = 42f;
		player.GetComponent<C_CharacterVitality>()._currentVitality = 33f;
		player.GetComponent<C_TrappedMonitor>().m_IsTrapped = false;
		C_SunManager.m_Instance.TIME = 18.5f;
		C_PlayerEquipmentController.m_Instance.m_SlotItems[0] = "Torch";
		C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[2] = new Vector3(10f, 4f, 20f);
		C_ProgressManager.m_Instance.m_Data.m_NumReturned = 2;
		string[] files = { "PlayerData.xml", "PlayerInv.xml", "CentreInv.xml", "Progress.xml", "CentreTeleCaches.xml", "GameStats.xml" };
		// The files are deleted first, so their existence afterwards shows that the quick save
		// wrote each one.
		foreach (string f in files) File.Delete(Path.Combine(w.Dynamic, f));

		C_MenuBoat.m_Instance.SaveQuickSave();
		foreach (string f in files) Assert.True(File.Exists(Path.Combine(w.Dynamic, f)), f);

		// These values are changed so the load has to overwrite them.
		player.GetComponent<C_CharacterHealth>()._currentHealth = 100f;
		C_ProgressManager.m_Instance.m_Data.m_NumReturned = 0;
		C_SunManager.m_Instance.TIME = 6f;
		C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[2] = Vector3.zero;
		w.LoadSaved();

		player = Player;
		Assert.Equal(42f, player.GetComponent<C_CharacterHealth>()._currentHealth);
		Assert.Equal(33f, player.GetComponent<C_CharacterVitality>()._currentVitality);
		Assert.Equal(18.5f, C_SaveManager.m_Instance.m_PlayerData.m_TimeOfDay, 1);
		Assert.Equal("Torch", C_PlayerEquipmentController.m_Instance.m_SlotItems[0]);
		Assert.Equal(new Vector3(10f, 4f, 20f), C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[2]);
		Assert.Equal(2, C_ProgressManager.m_Instance.m_Data.m_NumReturned);
	}

	[Fact]
	public void Job15_TheBoatTakesThePlayerToTheNeighbouringIsland()
	{
		w.LoadSaved();
		UnityHost.Run(2, 1f / 30f);
		C_BoatTravel boat = UnityEngine.Object.FindObjectsOfType<C_BoatTravel>().First(b => b.m_DirectionToTravel == "North");
		// on the deck, out of the water, facing the boarding point: the first Interact shows the boat's tip until the next
		// press; the press after opens the boat menu, and one more closes it for good
		Vector3 outwards = boat.transform.parent.parent.forward;
		Player.transform.position = boat.transform.position - outwards * 2.5f;
		Player.GetComponentInChildren<vp_FPSCamera>().Angle = new Vector2(Quaternion.LookRotation(outwards).eulerAngles.y, 0f);
		// The flag is cleared so the first press shows the boat's tip.
		C_VoiceOverManager.m_Instance.m_EventFlags[(int)VoEvents.m_FoundBoat] = false;
		UnityHost.Run(5, 1f / 30f);
		Assert.False(C_UnderWaterMonitor.m_Instance.m_IsInWater);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(5, 1f / 30f);
		Assert.True(C_MenuTextReader.m_Instance.m_ShowMenu);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(2, 1f / 30f);
		Assert.False(C_MenuTextReader.m_Instance.m_ShowMenu);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(2, 1f / 30f);
		Assert.True(C_MenuBoat.m_Instance.m_ShowMenu);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(2, 1f / 30f);
		Assert.False(C_MenuBoat.m_Instance.m_ShowMenu);

		// refused while bleeding, with a notification
		Player.GetComponent<C_BleedMonitor>().m_IsBleeding = true;
		C_MenuBoat.m_Instance.TakeBoat();
		Assert.Equal("Centre", C_ChangeIslands.m_Instance.m_CurrentIsland);
		// The stage stays at -1 because no travel starts.
		Assert.Equal(-1, C_ChangeIslands.m_Instance.m_Stage);
		Player.GetComponent<C_BleedMonitor>().m_IsBleeding = false;

		// The file is deleted so its return shows that TakeBoat saves before travelling.
		File.Delete(Path.Combine(w.Dynamic, "PlayerData.xml"));
		C_MenuBoat.m_Instance.TakeBoat();
		Assert.True(File.Exists(Path.Combine(w.Dynamic, "PlayerData.xml")));
		w.RunLoad();
		Assert.Equal("_GameScene", Application.loadedLevelName);
		Assert.Equal("North", C_ChangeIslands.m_Instance.m_CurrentIsland);
		Assert.Equal("South", C_ChangeIslands.m_Instance.m_ArrivalPoint);
		Assert.Equal(w.Islands["North"].Types.Length, C_RegionManager.m_Instance.m_NumRegions);
		C_SaveManager.m_Instance.PlayerSaveData();
		Assert.Equal("North", WorldFixture.Xml<C_PlayerData>(Path.Combine(w.Dynamic, "PlayerData.xml")).m_CurrentIsland);
		// and back: the Centre is the North island's southern neighbour
		C_ChangeIslands.m_Instance.TravelSouth();
		w.RunLoad();
		Assert.Equal("Centre", C_ChangeIslands.m_Instance.m_CurrentIsland);
		Assert.Equal("North", C_ChangeIslands.m_Instance.m_ArrivalPoint);
	}

	// Job 30 on the loaded island: a squad that finds no region to spawn in is dropped at the NPC manager, onto the island.
	[Fact]
	public void SquadsWithNoRegionDropOntoTheIsland()
	{
		w.LoadSaved();
		C_NPCManager npc = C_NPCManager.m_Instance;
		// With both lists empty, no region qualifies for a squad.
		npc.m_RegionTypesToSpawnSquadIn.Clear();
		npc.m_ValidSquadSpawnRegions.Clear();
		npc.m_IsActive = true;
		UnityHost.RunSeconds(npc.m_RespawnInterval + 3f, 1f / 30f);
		Vector3 at = npc.transform.position;
		// Only squads within 15 m of the manager, measured horizontally, are counted.
		C_BotAICore[] hunters = npc.GetComponentsInChildren<AI_HunterSquad>().Where(s => new Vector2(s.transform.position.x - at.x, s.transform.position.z - at.z).magnitude < 15f)
			.SelectMany(s => s.GetComponentsInChildren<C_BotAICore>()).ToArray();   // (not the guards, dropped at what they guard)
		Assert.NotEmpty(hunters);
		foreach (C_BotAICore hunter in hunters)
		{
			float ground = Terrain.activeTerrain.SampleHeight(hunter.transform.position);
			// The ground must be above the sea, and the bot no more than 1 m below it.
			Assert.True(ground > C_ChangeIslands.m_Instance.m_SeaLevel && hunter.transform.position.y > ground - 1f, hunter.transform.position.ToString());
		}
		// The island is reloaded so later tests don't meet the forced squads.
		w.LoadSaved();
	}

	// ---- rules ----

	[Fact]
	public void SaveVersionAndSlotReadings()
	{
		C_SaveManager save = C_SaveManager.m_Instance;
		string root = Path.Combine(w.Folder, "SaveGames");
		Directory.CreateDirectory(Path.Combine(root, "Slot9", "Dynamic_Content"));
		string data = Path.Combine(root, "Slot9", "Dynamic_Content", "PlayerData.xml");

		// a world folder without its progress file reads as a file error; with it, the file's date
		Assert.Equal("这里没世界", save.LastWorldAccessTime("Slot9"));
		File.WriteAllText(Path.Combine(root, "Slot9", "Dynamic_Content", "Progress.xml"), "<x/>");
		// The result is compared in the local format that DateTime.ToString gives.
		File.SetLastWriteTime(Path.Combine(root, "Slot9", "Dynamic_Content", "Progress.xml"), new DateTime(2024, 3, 5, 14, 7, 0));
		Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 0).ToString(), save.LastWorldAccessTime("Slot9"));
		Assert.False(save.DoesWorldExist("Slot8"));

		// the save version: the current one passes, an older one or no player data does not
		Assert.False(save.IsWorldCurrentVersion("Slot9"));
		File.WriteAllText(data, File.ReadAllText(Path.Combine(w.Dynamic, "PlayerData.xml")));
		Assert.True(save.IsWorldCurrentVersion("Slot9"));
		// The fixture's player file carries version 3. Version 2 counts as older.
		File.WriteAllText(data, File.ReadAllText(data).Replace("<m_SaveVersion>3<", "<m_SaveVersion>2<"));
		Assert.False(save.IsWorldCurrentVersion("Slot9"));
		// a corrupt player file is not a current world (the slot menu goes on)
		File.WriteAllText(data, "<C_PlayerData><m_SaveVersion>3");
		Assert.False(save.IsWorldCurrentVersion("Slot9"));
	}

	[Fact]
	public void BoatDirectionIsItsSideOfTheIsland()
	{
		GameObject go = new GameObject("Boat");
		C_RegionBoat boat = go.AddComponent<C_RegionBoat>();
		// A named boat region takes its direction from its name.
		foreach (var named in new[] { ("BoatN", "North"), ("BoatS", "South"), ("BoatE", "East"), ("BoatW", "West") })
		{
			boat.m_Data = new C_RegionData { m_RegionName = named.Item1 };
			Assert.Equal(named.Item2, boat.GetDirection());
		}
		// unnamed: the side it lies on from the island's middle
		float half = C_WorldGraph.m_Instance.m_BoundarySize / 2f;
		// The larger offset decides the side: +50 on x beats -10 on z for East, and -60 on z beats
		// +5 on x for South.
		boat.m_Data = new C_RegionData { m_RegionName = "Boat", m_Centre = new Vector3(half + 50f, 0f, half - 10f) };
		Assert.Equal("East", boat.GetDirection());
		boat.m_Data.m_Centre = new Vector3(half + 5f, 0f, half - 60f);
		Assert.Equal("South", boat.GetDirection());
		// the boats' travel table: from the Centre each way, back only towards the Centre
		C_ChangeIslands change = C_ChangeIslands.m_Instance;
		string was = change.m_CurrentIsland;
		change.m_CurrentIsland = "West";
		// Going west from the West island does nothing: the island stays the same and the stage
		// stays at -1.
		change.TravelWest();
		Assert.Equal("West", change.m_CurrentIsland);
		Assert.Equal(-1, change.m_Stage);
		// The island is restored for the other tests in the collection.
		change.m_CurrentIsland = was;
		UnityEngine.Object.Destroy(go);
	}
}
