using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 25 (fragments and the end of the game) and 26 (voice-over and tips), through the game scene's setup.
public class ProgressTests
{
	/// <summary>
	/// One step is one frame at 30 frames a second, so a loop bound of n * 30 is n seconds (10 * 30
	/// = 300 steps is 10 s).
	/// </summary>
	const float kStep = 1f / 30f;

	// The game scene on a fresh save, its first frames run.
	static string StartGameScene()
	{
		string folder = StartTests.StartToGameScene();
		UnityHost.Exceptions.Clear();   // the other parts' start is their tests' business
		return folder;
	}

	// What island generation's first stages leave for its stage 13 (DropTeleportParts): the regions' names and the graph.
	static void BuildIslandGraph()
	{
		C_RegionManager.m_Instance.Init();
		C_RegionManager.m_Instance.BuildDictionary();
		C_WorldGraph.m_Instance.Init();
		C_WorldGraph.m_Instance.Regenerate();
	}

	/// <summary>
	/// One entry per child of the holder, in child order, so [0] is the first cache dropped. A
	/// child without a C_Inventory gives a null entry.
	/// </summary>
	internal static C_Inventory[] Caches()
	{
		Transform holder = C_ProgressManager.m_Instance.m_pTelePeiceHolder;
		return Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).GetComponent<C_Inventory>()).ToArray();
	}

	// The player takes a fragment out of a cache and drops it on the stone (as the inventory panels move it).
	internal static void ReturnFragment(C_Inventory cache)
	{
		// The cache must hold at least one item, or Items[0] throws. The caller filters for caches
		// that hold one.
		C_PickupItem item = cache.Items[0];
		C_Inventory stone = C_TeleportPeiceEater.m_Instance.GetComponent<C_Inventory>();
		// The stone has to take the item before the cache loses it. If AddItem refuses, the assert
		// stops the test before the fragment is removed or counted.
		Assert.True(stone.AddItem(item));
		cache.RemoveItem(item, false);
		C_TeleportPeiceEater.m_Instance.AddPeice(item);
	}

	internal static string ProgressXml()
	{
		// This reads whatever the last save left in the dynamic folder, and it throws if no
		// progress file has been written yet.
		return File.ReadAllText(C_SaveManager.m_Instance.m_SavePath.Dynamic + "/Progress.xml");
	}

	[Fact]
	public void FragmentsAreDroppedInCachesThatInteractOpens()
	{
		StartGameScene();
		// The seed is set before the graph is built, so the graph and the drop come out the same
		// on every run.
		UnityEngine.Random.seed = 25;
		BuildIslandGraph();

		C_ProgressManager.m_Instance.DropTeleportParts();

		C_Inventory[] caches = Caches();
		Assert.Equal(5, caches.Length);
		foreach (C_Inventory cache in caches)
		{
			Assert.Equal("P_TelePeiceHolderFull", cache.name);
			Assert.Single(cache.Items);
			Assert.StartsWith("TeleportPeice", cache.Items[0].ItemName);
		}
		// the first beside the island's middle, where the centre island's stone circle stands (none on this placeholder)
		Assert.Equal(C_WorldGraph.m_Instance.m_BoundarySize / 2f + 13f, caches[0].transform.position.x, 3);
		Assert.Equal(5, C_ProgressManager.m_Instance.m_Data.m_MaxNumTelePeices);
		Assert.Equal(5, C_ProgressManager.m_Instance.m_Data.m_CentrePeices);
		Assert.NotNull(caches[0].transform.Find("P_ToolTip(Clone)"));   // the first cache's tip
		// F at the first cache shows its tip; the next F closes the tip and opens the cache beside the player's inventory
		// until the F after that.
		Transform player = C_FPSPlayer.m_Instance.transform;
		// The player stands 1.5 m on the cache's -x side and 2 m up, then five frames let the
		// player settle.
		player.position = caches[0].transform.position + new Vector3(-1.5f, 2f, 0f);   // facing it from 1.5 m
		UnityHost.Run(5, kStep);
		float drop = player.Find("FPSCamera").position.y - caches[0].transform.position.y;
		// A yaw of 90° faces +x, towards the cache. The pitch looks down by atan2(drop, 1.5): a
		// drop of 1.5 m gives 45°.
		player.GetComponentInChildren<vp_FPSCamera>().Angle = new Vector2(90f, Mathf.Atan2(drop, 1.5f) * Mathf.Rad2Deg);
		UnityHost.Run(2, kStep);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(5, kStep);
		Assert.True(C_MenuTextReader.m_Instance.m_ShowMenu);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(5, kStep);
		Assert.False(C_MenuTextReader.m_Instance.m_ShowMenu);
		Assert.True(InventoryUiManager.m_Instance.ExternalInventoryPanel.gameObject.activeSelf);
		Input.PressKey(KeyCode.F);
		UnityHost.Run(5, kStep);
		Assert.False(InventoryUiManager.m_Instance.ExternalInventoryPanel.gameObject.activeSelf);
		// With some land cells made canals, dropped in every cell it may choose, none is in the sea or the canals (cut under
		// the sea level), where the player is in the water and can't open them.
		int[] wet = { C_RegionManager.m_Instance.FindType("Sea"), C_RegionManager.m_Instance.FindType("Canal"), C_RegionManager.m_Instance.FindType("IndCanal") };
		var cells = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList;
		// Every third cell that is not sea becomes a canal, with the two canal types alternating:
		// i = 0, 3, 6, 9 gives Canal, IndCanal, Canal, IndCanal.
		for (int i = 0; i < cells.Count; i += 3) if (cells[i].m_Type != wet[0]) cells[i].m_Type = wet[1 + i % 2];
		// Cells are matched on the exact x, z of their true centres, so this catches a cache set
		// at a wet cell's centre.
		Vector2[] wetCells = cells.Where(c => wet.Contains(c.m_Type)).Select(c => new Vector2(c.m_TrueCentre.X, c.m_TrueCentre.Y)).ToArray();
		// Both wanted counts are raised to the cell count so that every cell may be chosen.
		C_ProgressManager.m_Instance.m_DesiredPeciesOnCentreIsland = C_ProgressManager.m_Instance.m_DesiredPeciesPerIsland = cells.Count;
		C_ProgressManager.m_Instance.DropTeleportParts();
		Assert.DoesNotContain(Caches(), c => wetCells.Contains(new Vector2(c.transform.position.x, c.transform.position.z)));

		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void EachVoiceOverPlaysOnceOpensItsTipAndItsFlagIsSavedAndReadBack()
	{
		StartGameScene();
		C_VoiceOverManager vo = C_VoiceOverManager.m_Instance;
		C_MenuTextReader reader = C_MenuTextReader.m_Instance;
		bool male = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale;

		vo.TriggerEvent(VoEvents.m_FoundBoat);
		Assert.True(vo.m_pAudioSource.isPlaying);
		// The clip for an event sits at the event's value in the array that matches the player's
		// gender.
		Assert.Same((male ? vo.m_MaleClips : vo.m_FemaleClips)[(int)VoEvents.m_FoundBoat], vo.m_pAudioSource.clip);
		Assert.True(reader.m_ShowMenu);
		Assert.True(reader.m_pHolder.activeSelf);
		Assert.Equal("Tip text 3", reader.m_pTextField.Text);
		// While a tip shows, time is slowed almost to a stop rather than set to zero.
		Assert.Equal(0.0001f, Time.timeScale);

		// The event does not play again, nor toggle its tip.
		vo.StopVO();
		// StopVO runs first, so isPlaying being false shows that the second trigger started
		// nothing.
		vo.TriggerEvent(VoEvents.m_FoundBoat);
		Assert.False(vo.m_pAudioSource.isPlaying);
		Assert.True(reader.m_ShowMenu);
		// The tip stays open, so time is restored here by hand for the frames that follow.
		Time.timeScale = 1f;

		// This save comes before FoundFire is triggered, so the file holds FoundBoat but not
		// FoundFire.
		C_SaveManager.m_Instance.GameProgressSaveData();
		Assert.Contains("<m_VOFlags>", ProgressXml());

		// The manager persists through the next island load; the load reads the saved flags back (a later, unsaved one is gone).
		vo.TriggerEvent(VoEvents.m_FoundFire);
		vo.StopVO();
		Time.timeScale = 1f;
		Application.LoadLevel("_GameScene");
		UnityHost.Run(2, kStep);
		Assert.Same(vo, C_VoiceOverManager.m_Instance);
		// After the scene load the same manager still holds the unsaved flag. Only
		// GameProgressLoadData replaces the flags with the saved ones.
		Assert.True(vo.HasEventPlayed(VoEvents.m_FoundFire));
		C_SaveManager.m_Instance.GameProgressLoadData();
		Assert.True(vo.HasEventPlayed(VoEvents.m_FoundBoat));
		Assert.False(vo.HasEventPlayed(VoEvents.m_FoundFire));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ClosedTooltipsStayClosedUnderEachOfTheirNames()
	{
		StartGameScene();
		BuildIslandGraph();
		C_ProgressManager progress = C_ProgressManager.m_Instance;
		progress.DropTeleportParts();
		// Closing the body tip destroys the object by this name. It reads as null only after the
		// next frame, hence the Step.
		GameObject body = new GameObject("FirstBodyTooltip");

		// The inventory closes them by their "done" names when it opens a cache, a body or the stone.
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneTeleTip);
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneBodyTip);
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneStoneCircleTip);
		UnityHost.Step(kStep);
		// Each "done" name sets its matching tip flag: DoneTeleTip sets TeleCacheTip, DoneBodyTip
		// sets FirstBodysTip, DoneStoneCircleTip sets FragmentsTip.
		bool[] flags = progress.m_Data.m_TooltipFlags;
		Assert.True(flags[(int)ToolTipEvents.m_TeleCacheTip]);
		Assert.True(flags[(int)ToolTipEvents.m_FirstBodysTip]);
		Assert.True(flags[(int)ToolTipEvents.m_FragmentsTip]);
		Assert.True(body == null);

		// Saved, and read back on the next load: the caches come back without their tip.
		C_SaveManager.m_Instance.SaveIslandState();
		Application.LoadLevel("_GameScene");
		UnityHost.Run(2, kStep);
		C_SaveManager.m_Instance.GameProgressLoadData();
		// The saved flags are read before the caches are dropped again, so the caches come back
		// without their tips.
		C_ProgressManager.m_Instance.ReDropTeleportParts();
		Assert.Equal(5, Caches().Length);
		Assert.All(Caches(), c => Assert.Null(c.transform.Find("P_ToolTip(Clone)")));
		Assert.True(C_ProgressManager.m_Instance.m_Data.m_TooltipFlags[(int)ToolTipEvents.m_DoneTeleTip]);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ReadablesPlaquesReturnClipsAndTheHidingVoiceOver()
	{
		StartGameScene();
		C_VoiceOverManager vo = C_VoiceOverManager.m_Instance;
		C_MenuTextReader reader = C_MenuTextReader.m_Instance;

		// A monument's plaque is centred; asking again while it shows closes it. A letter opens its own text.
		C_MonumentNames monument = new GameObject("Monument").AddComponent<C_MonumentNames>();
		// One frame passes so the new component's Start runs before Perform.
		UnityHost.Step(kStep);
		monument.Perform();
		Assert.Equal("Plaque text " + monument.m_WhichYear, reader.m_pTextField.Text);
		Assert.Equal(0f, reader.m_pTextField.transform.localPosition.x);
		monument.Perform();
		Assert.False(reader.m_ShowMenu);
		C_Readable readable = new GameObject("Letter").AddComponent<C_Readable>();
		readable.m_WhichTextAsset = 7;
		readable.Use(new Ray(), C_FPSPlayer.m_Instance.gameObject);
		Assert.Equal("Letter text 7", reader.m_pTextField.Text);
		Assert.NotEqual(0f, reader.m_pTextField.transform.localPosition.x);

		// Returning a fragment says one of the four return lines, and never over another line.
		vo.ReturnFrag();
		// The clip is looked up in the male array first, then in the female one.
		int index = System.Array.IndexOf(vo.m_MaleClips, vo.m_pAudioSource.clip);
		if (index < 0) index = System.Array.IndexOf(vo.m_FemaleClips, vo.m_pAudioSource.clip);
		// The four return lines are the four event values counted up from ReturnToFrag1.
		Assert.InRange(index, (int)VoEvents.m_ReturnToFrag1, (int)VoEvents.m_ReturnToFrag1 + 3);
		AudioClip playing = vo.m_pAudioSource.clip;
		vo.ReturnFrag();
		Assert.Same(playing, vo.m_pAudioSource.clip);

		// Nada always plays again; having seen the huggary, the arm and the bots brings the hiding line 20 s later.
		vo.TriggerEvent(VoEvents.m_Nada);
		vo.TriggerEvent(VoEvents.m_Nada);
		Assert.True(vo.HasEventPlayed(VoEvents.m_Nada));
		vo.TriggerEvent(VoEvents.m_FoundHuggary);
		vo.TriggerEvent(VoEvents.m_FoundArm);
		vo.TriggerEvent(VoEvents.m_FoundBots);
		// 19 s then 2 s more, in half-second steps, straddle the 20 s delay.
		UnityHost.RunSeconds(19f, 0.5f);
		Assert.False(vo.HasEventPlayed(VoEvents.m_Hiding));
		UnityHost.RunSeconds(2f, 0.5f);
		Assert.True(vo.HasEventPlayed(VoEvents.m_Hiding));
		Assert.Empty(UnityHost.Exceptions);
	}
}

// Job 25 on the made world: the stone circle that the centre island's BaseCamp region lays at its middle, the fragments
// the player returns to it, and the ending.
[Collection("World")]
public class ProgressOnIslandTests : IDisposable
{
	const float kStep = 1f / 30f;
	readonly WorldFixture w;

	public ProgressOnIslandTests(WorldFixture fixture)
	{
		w = fixture;
		SceneSetup.s_WorldSize = WorldFixture.kSize;
	}

	/// <summary>
	/// The size goes back to the 1024 that other tests expect.
	/// </summary>
	public void Dispose() { SceneSetup.s_WorldSize = 1024; }

	[Fact]
	public void Job25_ThePlayerWalksToTheStoneReturnsFragmentsAndTheLastEndsTheGame()
	{
		w.LoadSavedWithoutBots();   // no squads about the middle to shoot the player during the ending
		// The stone circle stands on the ground at the middle of the BaseCamp region, the island's middle.
		Vector3 stone = C_TeleportPeiceEater.m_Instance.transform.position;
		Vector3 middle = C_RegionManager.m_Instance.ReturnRegionsOfType("BaseCamp")[0].m_Data.m_Centre;
		Assert.Equal(middle, stone);
		Assert.Equal(Terrain.activeTerrain.SampleHeight(stone), stone.y, 1);

		// The player walks to it from 6 m off and opens it with Interact: its first opening closes the circle's tip.
		GameObject player = C_FPSPlayer.m_Instance.gameObject;
		vp_FPSCamera view = player.GetComponentInChildren<vp_FPSCamera>();
		// This is the horizontal offset to the stone, with y set to zero.
		Func<Vector3> toStone = () => Vector3.Scale(stone - player.transform.position, new Vector3(1, 0, 1));
		Vector3 start = stone - toStone().normalized * 6f;
		player.transform.position = new Vector3(start.x, Terrain.activeTerrain.SampleHeight(start) + 1.2f, start.z);
		Input.SetKey(KeyCode.W, true);
		// The walk lasts at most 300 frames (10 s) and stops within 2.5 m of the stone.
		for (int i = 0; i < 10 * 30 && toStone().magnitude > 2.5f; i++)
		{
			view.Angle = new Vector2(Quaternion.LookRotation(toStone()).eulerAngles.y, 0f);
			UnityHost.Step(kStep);
		}
		Input.SetKey(KeyCode.W, false);
		UnityHost.Run(5, kStep);
		Vector3 eye = view.transform.position;   // looking at the stone's middle
		// The pitch aims 1 m above the stone's base.
		view.Angle = new Vector2(view.Angle.x, Mathf.Atan2(eye.y - stone.y - 1f, toStone().magnitude) * Mathf.Rad2Deg);
		UnityHost.Step(kStep);
		Assert.NotNull(GameObject.Find("CircleTooltip"));
		Input.PressKey(KeyCode.F);
		UnityHost.Run(5, kStep);
		Assert.True(C_ProgressManager.m_Instance.m_Data.m_TooltipFlags[(int)ToolTipEvents.m_DoneStoneCircleTip]);
		Assert.True(C_VoiceOverManager.m_Instance.HasEventPlayed(VoEvents.m_FoundCircle));
		Input.PressKey(KeyCode.F);   // the next closes the tip and opens the stone beside the player's inventory
		UnityHost.Run(5, kStep);
		Assert.False(C_MenuTextReader.m_Instance.m_ShowMenu);
		Assert.Null(GameObject.Find("CircleTooltip"));
		Assert.True(InventoryUiManager.m_Instance.ExternalInventoryPanel.m_IsTeleportEater);
		Assert.True(InventoryUiManager.m_Instance.ExternalInventoryPanel.gameObject.activeSelf);

		// One returned (the map never opened): the counts, the pie on the stone, and the save from the stone's panel.
		C_ProgressManager progress = C_ProgressManager.m_Instance;
		int returned = progress.m_Data.m_NumReturned;
		// Both fragments below come from here, so at least two caches must still hold one.
		C_Inventory[] full = ProgressTests.Caches().Where(c => c.Items.Count > 0).ToArray();
		ProgressTests.ReturnFragment(full[0]);
		UnityHost.Run(2, kStep);
		C_TelePeicesDisplay counts = C_TelePeicesDisplay.m_Instance;
		Assert.Equal((returned + 1).ToString(), counts.m_pReturned.Text);
		Assert.Equal((full.Length - 1).ToString(), counts.m_pFragsC.Text);
		Assert.Equal(returned + 1, UnityEngine.Object.FindObjectOfType<C_TeleportInvDisplay>().m_NumPeices);
		InventoryUiManager.m_Instance.ExternalInventoryPanel.m_pSaveProgressButton.GetComponentsInChildren<UIButton>(true)[0].Press();
		Assert.Contains("<m_NumReturned>" + (returned + 1) + "</m_NumReturned>", ProgressTests.ProgressXml());

		// The last (the other islands' returned before): the ending camera circles the stone above its ground, then the
		// credits, then the end screen.
		progress.m_Data.m_NumReturned = progress.m_Data.m_MaxNumTelePeices - 1;
		ProgressTests.ReturnFragment(full[1]);
		Assert.True(progress.m_IsGoingToEndGame);
		Assert.True(C_VoiceOverManager.m_Instance.HasEventPlayed(VoEvents.m_CompletedGame));
		Assert.NotNull(C_EndGameStone.m_Instance);
		Transform cam = progress.m_pPlayerCam.transform;
		float lowest = float.MaxValue;
		// The walk waits up to 40 s for the credits. The camera is destroyed with the scene, hence
		// the null check.
		for (int i = 0; i < 40 * 30 && Application.loadedLevelName != "_EndCredits"; i++)
		{
			UnityHost.Step(kStep);
			if (cam != null) lowest = Mathf.Min(lowest, cam.position.y);
		}
		// The ending camera never dips below 1 m or rises past 20 m above the stone.
		Assert.InRange(lowest, stone.y + 1f, stone.y + 20f);
		Assert.Equal("_EndCredits", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);
		UnityHost.Run(2, kStep);
		UnityEngine.Object.FindObjectOfType<C_MenuCredits>().GetComponentInChildren<UIButton>().Press();
		UnityHost.Step(kStep);
		Assert.Equal("_EndGame", Application.loadedLevelName);
	}
}
