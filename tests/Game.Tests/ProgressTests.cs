using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 25 (fragments and the end of the game) and 26 (voice-over and tips), through the game scene's setup.
public class ProgressTests
{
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

	internal static C_Inventory[] Caches()
	{
		Transform holder = C_ProgressManager.m_Instance.m_pTelePeiceHolder;
		return Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).GetComponent<C_Inventory>()).ToArray();
	}

	// The player takes a fragment out of a cache and drops it on the stone (as the inventory panels move it).
	static void ReturnFragment(C_Inventory cache)
	{
		C_PickupItem item = cache.Items[0];
		C_Inventory stone = C_TeleportPeiceEater.m_Instance.GetComponent<C_Inventory>();
		Assert.True(stone.AddItem(item));
		cache.RemoveItem(item, false);
		C_TeleportPeiceEater.m_Instance.AddPeice(item);
	}

	static string ProgressXml()
	{
		return File.ReadAllText(C_SaveManager.m_Instance.m_SavePath.Dynamic + "/Progress.xml");
	}

	[Fact]
	public void FragmentsAreDroppedReturnedCountedSavedAndTheLastEndsTheGame()
	{
		StartGameScene();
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
		Vector3 stonePos = GameObject.Find("P_TelePeiceDeposit(Clone)").transform.position;
		Assert.Equal(stonePos.x + 13f, caches[0].transform.position.x, 3);
		Assert.Equal(5, C_ProgressManager.m_Instance.m_Data.m_MaxNumTelePeices);
		Assert.Equal(5, C_ProgressManager.m_Instance.m_Data.m_CentrePeices);
		Assert.NotNull(caches[0].transform.Find("P_ToolTip(Clone)"));   // the first cache's tip
		// F at the first cache shows its tip; the next F closes the tip and opens the cache beside the player's inventory
		// until the F after that.
		Transform player = C_FPSPlayer.m_Instance.transform;
		player.position = caches[0].transform.position + new Vector3(-1.5f, 2f, 0f);   // facing it from 1.5 m
		UnityHost.Run(5, kStep);
		float drop = player.Find("FPSCamera").position.y - caches[0].transform.position.y;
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
		// none in the sea, where the player can't open them
		int sea = C_RegionManager.m_Instance.FindType("Sea");
		Vector2[] seaCells = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Where(c => c.m_Type == sea).Select(c => new Vector2(c.m_TrueCentre.X, c.m_TrueCentre.Y)).ToArray();
		Assert.DoesNotContain(caches, c => seaCells.Contains(new Vector2(c.transform.position.x, c.transform.position.z)));

		// The stone's panel opens beside the player's; the stone's first tip closes it, and the stone stays.
		C_Inventory stone = C_TeleportPeiceEater.m_Instance.GetComponent<C_Inventory>();
		InventoryUiManager.m_Instance.ShowInventories(C_FPSPlayer.m_Instance.GetComponent<C_Inventory>(), stone);
		Assert.True(C_MenuTextReader.m_Instance.m_ShowMenu);
		Assert.False(InventoryUiManager.m_Instance.m_IsShowingPanels);
		C_MenuTextReader.m_Instance.CloseWindow();
		UnityHost.Run(2, kStep);
		Assert.True(stone != null);

		// One returned: the counts (each cache counted once), the pie on the stone, and the save from the stone.
		ReturnFragment(caches[0]);
		UnityHost.Run(2, kStep);
		C_TelePeicesDisplay counts = C_TelePeicesDisplay.m_Instance;
		Assert.Equal("1", counts.m_pReturned.Text);
		Assert.Equal("4", counts.m_pRemaining.Text);
		Assert.Equal("4", counts.m_pFragsC.Text);
		C_TeleportInvDisplay pie = Object.FindObjectOfType<C_TeleportInvDisplay>();
		Assert.Equal(1, pie.m_NumPeices);
		Assert.Equal(3, pie.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.True(pie.audio.isPlaying);
		InventoryUiManager.m_Instance.ExternalInventoryPanel.m_pSaveProgressButton.GetComponentsInChildren<UIButton>(true)[0].Press();   // the stone panel's save
		Assert.Contains("<m_NumReturned>1</m_NumReturned>", ProgressXml());
		Assert.Empty(UnityHost.Exceptions);

	}

	[Fact]
	public void TheLastFragmentPlaysTheEndingThenTheCreditsThenTheEndScreen()
	{
		StartGameScene();
		BuildIslandGraph();
		C_ProgressManager.m_Instance.DropTeleportParts();
		C_Inventory[] caches = Caches();
		// The last one plays the ending, then asks for the credits; the credits lead to the end screen.
		foreach (C_Inventory cache in caches) ReturnFragment(cache);
		Assert.True(C_ProgressManager.m_Instance.m_IsGoingToEndGame);
		Assert.True(C_VoiceOverManager.m_Instance.HasEventPlayed(VoEvents.m_CompletedGame));
		Assert.NotNull(C_EndGameStone.m_Instance);
		for (int i = 0; i < 40 * 30 && Application.loadedLevelName != "_EndCredits"; i++) UnityHost.Step(kStep);
		Assert.Equal("_EndCredits", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);

		UnityHost.Run(2, kStep);
		Object.FindObjectOfType<C_MenuCredits>().GetComponentInChildren<UIButton>().Press();
		UnityHost.Step(kStep);
		Assert.Equal("_EndGame", Application.loadedLevelName);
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
		Assert.Same((male ? vo.m_MaleClips : vo.m_FemaleClips)[(int)VoEvents.m_FoundBoat], vo.m_pAudioSource.clip);
		Assert.True(reader.m_ShowMenu);
		Assert.True(reader.m_pHolder.activeSelf);
		Assert.Equal("Tip text 3", reader.m_pTextField.Text);
		Assert.Equal(0.0001f, Time.timeScale);

		// The event does not play again, nor toggle its tip.
		vo.StopVO();
		vo.TriggerEvent(VoEvents.m_FoundBoat);
		Assert.False(vo.m_pAudioSource.isPlaying);
		Assert.True(reader.m_ShowMenu);
		Time.timeScale = 1f;

		C_SaveManager.m_Instance.GameProgressSaveData();
		Assert.Contains("<m_VOFlags>", ProgressXml());

		// The manager persists through the next island load; the load reads the saved flags back (a later, unsaved one is gone).
		vo.TriggerEvent(VoEvents.m_FoundFire);
		vo.StopVO();
		Time.timeScale = 1f;
		Application.LoadLevel("_GameScene");
		UnityHost.Run(2, kStep);
		Assert.Same(vo, C_VoiceOverManager.m_Instance);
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
		GameObject body = new GameObject("FirstBodyTooltip");

		// The inventory closes them by their "done" names when it opens a cache, a body or the stone.
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneTeleTip);
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneBodyTip);
		progress.CloseToolTipFlag(ToolTipEvents.m_DoneStoneCircleTip);
		UnityHost.Step(kStep);
		bool[] flags = progress.m_Data.m_TooltipFlags;
		Assert.True(flags[(int)ToolTipEvents.m_TeleCacheTip]);
		Assert.True(flags[(int)ToolTipEvents.m_FirstBodysTip]);
		Assert.True(flags[(int)ToolTipEvents.m_FragmentsTip]);
		Assert.True(body == null);
		Assert.Null(GameObject.Find("CircleTooltip"));

		// Saved, and read back on the next load: the caches come back without their tip.
		C_SaveManager.m_Instance.SaveIslandState();
		Application.LoadLevel("_GameScene");
		UnityHost.Run(2, kStep);
		C_SaveManager.m_Instance.GameProgressLoadData();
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
		int index = System.Array.IndexOf(vo.m_MaleClips, vo.m_pAudioSource.clip);
		if (index < 0) index = System.Array.IndexOf(vo.m_FemaleClips, vo.m_pAudioSource.clip);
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
		UnityHost.RunSeconds(19f, 0.5f);
		Assert.False(vo.HasEventPlayed(VoEvents.m_Hiding));
		UnityHost.RunSeconds(2f, 0.5f);
		Assert.True(vo.HasEventPlayed(VoEvents.m_Hiding));
		Assert.Empty(UnityHost.Exceptions);
	}
}
