using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2 to 7: the home screen, the world slots, the graphics, control and game options, the pause, exit, death
// and end screens, each pressed through the controls that the scene wires to the menus.
public class MenusTests
{
	/// <summary>
	/// Every step the tests run is one frame of a thirtieth of a second, so 30 steps make one
	/// second of game time.
	/// </summary>
	const float Frame = 1f / 30f;

	/// <summary>
	/// Paths under the folder's SaveGames directory. For example, Saves(f, "世界1",
	/// "Dynamic_Content") gives f/SaveGames/世界1/Dynamic_Content.
	/// </summary>
	static string Saves(string folder, params string[] parts)
	{
		return Path.Combine(new[] { folder, "SaveGames" }.Concat(parts).ToArray());
	}

	/// <summary>
	/// A menu counts as shown when its own Holder child is active, whatever its parents are. A menu
	/// without a Holder child throws here.
	/// </summary>
	static bool Shown(MonoBehaviour menu)
	{
		return menu.transform.Find("Holder").gameObject.activeSelf;
	}

	/// <summary>
	/// Paths are relative to the Holder. The assert carries the path, so a renamed control fails by
	/// name instead of with a null reference.
	/// </summary>
	static T Control<T>(MonoBehaviour menu, string path) where T : Component
	{
		Transform t = menu.transform.Find("Holder/" + path);
		Assert.True(t != null, path);
		return t.GetComponent<T>();
	}

	// Presses a control of a shown menu, then runs a frame.
	static void Press(MonoBehaviour menu, string path)
	{
		// A hidden control must never be pressable, so pressing one fails the test. The frame
		// after the press lets the menu react.
		AutoSpriteControlBase control = Control<AutoSpriteControlBase>(menu, path);
		Assert.True(control.gameObject.activeInHierarchy, path + " is shown");
		control.Press();
		UnityHost.Step(Frame);
	}

	static void Slide(MonoBehaviour menu, string path, float value)
	{
		UISlider slider = Control<UISlider>(menu, path);
		Assert.True(slider.gameObject.activeInHierarchy, path + " is shown");
		slider.Value = value;
		UnityHost.Step(Frame);
	}

	/// <summary>
	/// A new folder for each test, so no save written by one test is seen by another.
	/// </summary>
	static string StartMenus()
	{
		string folder = StartTests.NewFolder();
		StartTests.StartToMainMenu(folder);
		return folder;
	}

	// Job 2: each home button opens its menu and closes the home menu; the sex toggle flips the title and is saved.
	[Fact]
	public void HomeScreenButtonsOpenTheirMenus()
	{
		string folder = StartMenus();
		C_MenuHomeScreen home = C_MenuHomeScreen.m_Instance;

		Press(home, "Play");
		Assert.True(Shown(C_MenuSelectWorld.m_Instance));
		Assert.False(Shown(home));
		Press(C_MenuSelectWorld.m_Instance, "Back");
		Assert.True(Shown(home));

		Press(home, "GraphicsOptions");
		Assert.True(Shown(C_MenuGFXOptions.m_Instance));
		Assert.False(Shown(home));
		Press(C_MenuGFXOptions.m_Instance, "Back");

		Press(home, "ControlOptions");
		Assert.True(Shown(C_MenuControlOptions.m_Instance));
		Press(C_MenuControlOptions.m_Instance, "Back");

		Press(home, "GameOptions");
		Assert.True(Shown(C_MenuGameOptions.m_Instance));
		Press(C_MenuGameOptions.m_Instance, "Back");
		Assert.True(Shown(home));

		// The flag is read before the press, because the press must flip it both in the title
		// texture and in the saved file.
		bool wasMale = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale;
		Press(home, "SexToggle/Button");
		Assert.Equal(wasMale ? home.m_FemaleTexture : home.m_MaleTexture, home.m_pTitle.renderer.material.GetTexture("_MainTex"));
		// bool.ToString gives "True" or "False", while the XML holds "true" or "false".
		Assert.Contains("<m_IsMale>" + (!wasMale).ToString().ToLower(), File.ReadAllText(Saves(folder, "GameOptions.xml")));

		// Quit only raises the host's flag, so the home menu stays up for the next press.
		Press(home, "Quit");
		Assert.True(Application.quitRequested);
		Press(home, "StartNewGame");
		Assert.True(Shown(C_MenuGeneration.m_Instance));
		Assert.False(Shown(home));
		Assert.True(Directory.Exists(Saves(folder, "世界1")), "the new world is the first slot's");
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 2: Load Last Save is grey and does nothing until the current world has a save; then it loads that save.
	[Fact]
	public void LoadLastSaveIsGreyUntilTheWorldHasASave()
	{
		string folder = StartMenus();
		C_MenuHomeScreen home = C_MenuHomeScreen.m_Instance;
		// Starting up may already have asked for levels, so only the requests made by the presses
		// below are counted.
		Application.levelsRequested.Clear();
		Assert.False(home.m_pLoadLastSaveButton.activeInHierarchy);
		Press(home, "LoadLastSaveGrey/Button");
		Assert.True(Shown(home));
		Assert.Empty(Application.levelsRequested);

		// PlayerData at version 3 with a Progress file makes a world that can be loaded.
		WriteWorld(folder, "世界1", 3, true);
		// Going to the world menu and back shows the home menu again, and the button is expected
		// to match the new save by then.
		Press(home, "Play");
		Press(C_MenuSelectWorld.m_Instance, "Back");
		Assert.False(home.m_pLoadLastSaveButtonGrey.activeInHierarchy);
		Press(home, "LoadLastSave/Button");
		Assert.Equal(new[] { "_GameScene" }, Application.levelsRequested);
	}

	/// <summary>
	/// A world folder as the game saves it. Version 3 is treated as current and 2 as too old.
	/// Without progress, the slot has player data but no Progress.xml.
	/// </summary>
	static void WriteWorld(string folder, string world, int saveVersion, bool progress)
	{
		string dynamic = Saves(folder, world, "Dynamic_Content");
		Directory.CreateDirectory(dynamic);
		// The writer is disposed before any step runs, so the file is complete when the game reads
		// it.
		using (StreamWriter w = new StreamWriter(Path.Combine(dynamic, "PlayerData.xml")))
			new System.Xml.Serialization.XmlSerializer(typeof(C_PlayerData)).Serialize(w, new C_PlayerData { m_SaveVersion = saveVersion });
		if (progress) File.WriteAllText(Path.Combine(dynamic, "Progress.xml"), "<C_GameProgressData />");
	}

	// Job 3: the slots read "Empty", the save date or "File Error"; an old save leads to the not-compatible menu, a
	// confirmed delete removes only that slot, an empty slot leads to the class choice and the generation menu.
	[Fact]
	public void WorldSlotsLeadToClassChoiceNotCompatibleOrDelete()
	{
		string folder = StartMenus();
		// The slot setups are: world 2 is a save, world 3 is a folder with no files, world 4 is an
		// old version, and world 1 does not exist.
		WriteWorld(folder, "世界2", 3, true);
		Directory.CreateDirectory(Saves(folder, "世界3"));
		WriteWorld(folder, "世界4", 2, true);
		C_MenuSelectWorld slots = C_MenuSelectWorld.m_Instance;
		Press(C_MenuHomeScreen.m_Instance, "Play");

		Assert.Equal("世界1 : Empty", slots.m_pSlots[0].Text);
		// The expected date uses the default ToString of the same process, so the culture matches
		// the game's.
		Assert.Equal("世界2 : " + File.GetLastWriteTime(Saves(folder, "世界2", "Dynamic_Content", "Progress.xml")), slots.m_pSlots[1].Text);
		Assert.Equal("世界3 : File Error", slots.m_pSlots[2].Text);
		Assert.Equal("开始新游戏", slots.m_pDoneButton.Text);

		// Slot names count from one, while m_pSlots counts from zero.
		Press(slots, "Slot2/Button");
		Assert.Equal("继续游戏", slots.m_pDoneButton.Text);
		Press(slots, "Slot4/Button");
		Press(slots, "Continue");
		Assert.True(Shown(C_MenuWorldNotCompatible.m_Instance));
		Press(C_MenuWorldNotCompatible.m_Instance, "Back");

		// Only world 4's folder may go. World 2 must survive, and the slot must read Empty again
		// without leaving the menu.
		Press(slots, "Slot4/Button");
		Press(slots, "Delete");
		Assert.True(Shown(C_MenuDeleteConfirm.m_Instance));
		Press(C_MenuDeleteConfirm.m_Instance, "Yes");
		Assert.False(Directory.Exists(Saves(folder, "世界4")));
		Assert.True(Directory.Exists(Saves(folder, "世界2")));
		Assert.Equal("世界4 : Empty", slots.m_pSlots[3].Text);
		Assert.True(Shown(slots));

		Press(slots, "Slot1/Button");
		Press(slots, "Continue");
		Assert.True(Shown(C_MenuPickClass.m_Instance));
		// The poacher button is class 1, and the new world goes into the slot that was picked.
		Press(C_MenuPickClass.m_Instance, "Poacher");
		Assert.Equal(1, C_PlayerClassLoadOuts.m_Instance.m_WhichClassChosen);
		Assert.Equal("世界1", C_SaveManager.m_Instance.m_SavePath.WorldName);
		Assert.True(Shown(C_MenuGeneration.m_Instance));
		Assert.False(Shown(C_MenuPickClass.m_Instance));
		Assert.Empty(UnityHost.Exceptions);
	}

	// A slot whose player data can't be read is not the current version: the not-compatible menu, not a crash.
	[Fact]
	public void UnreadableSaveIsNotCompatible()
	{
		string folder = StartMenus();
		WriteWorld(folder, "世界1", 3, true);
		// The XML is cut short so it cannot be read. Continue with no slot picked acts on the
		// first slot.
		File.WriteAllText(Saves(folder, "世界1", "Dynamic_Content", "PlayerData.xml"), "<C_PlayerData><m_SaveVersion>");
		Press(C_MenuHomeScreen.m_Instance, "Play");
		Press(C_MenuSelectWorld.m_Instance, "Continue");
		Assert.True(Shown(C_MenuWorldNotCompatible.m_Instance));
	}

	/// <summary>
	/// Read through the save manager every time, so it follows the instance created by a later
	/// start.
	/// </summary>
	static C_GFXSettingsData GFX { get { return C_SaveManager.m_Instance.m_GFXSettingsData; } }

	// Job 4: a preset and the toggles are applied while the menu is open, a resolution button sets the screen,
	// the settings are saved on close and applied again at the next start.
	[Fact]
	public void GraphicsOptionsAppliedSavedAndLoadedAtStart()
	{
		string folder = StartMenus();
		C_MenuGFXOptions gfx = C_MenuGFXOptions.m_Instance;
		Light sun = GameObject.Find("P_SkyLighting/P_Light").light;
		// The saved defaults are applied at start: 1024 wide with soft shadows.
		Assert.Equal(1024, Screen.width);   // the saved defaults, applied at start
		Assert.Equal(LightShadows.Soft, sun.shadows);
		Press(C_MenuHomeScreen.m_Instance, "GraphicsOptions");

		Press(gfx, "Low");
		UnityHost.Step(Frame);
		Assert.Equal(2.0f, QualitySettings.lodBias);
		Assert.Equal(30.0f, Terrain.activeTerrain.detailObjectDistance);
		Assert.Equal(LightShadows.None, sun.shadows);
		Assert.False(Terrain.activeTerrain.castShadows);
		Assert.False(GameObject.Find("MainCamera").GetComponent<SSAOEffectDepthCutoff>().enabled);
		Assert.Equal(0.00948804f, RenderSettings.fogDensity);
		Press(gfx, "VSynch");
		Press(gfx, "LimitFps");
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(70, Application.targetFrameRate);
		// The button is pressed with no frame step, so the screen must change within the press
		// itself.
		C_ResolutionListButton res = Control<UIScrollList>(gfx, "ResolutionList").GetComponentsInChildren<C_ResolutionListButton>().Single(b => b.m_ID == 2);
		res.GetComponent<UIButton>().Press();
		Assert.Equal(1920, Screen.width);
		Press(gfx, "Back");
		Assert.True(Shown(C_MenuHomeScreen.m_Instance));
		string saved = File.ReadAllText(Saves(folder, "GFXsettings.xml"));
		// The Low preset is saved as a world distance of 160, and the settings are written only
		// when Back closes the menu.
		Assert.Contains("<m_WorldLODDistance>160</m_WorldLODDistance>", saved);
		Assert.Contains("<m_ResX>1920</m_ResX>", saved);

		// Starting again on the same folder reads back only what was saved to it.
		StartTests.StartToMainMenu(folder);
		Assert.Equal(2.0f, QualitySettings.lodBias);
		Assert.Equal(30.0f, Terrain.activeTerrain.detailObjectDistance);
		Assert.Equal(LightShadows.None, GameObject.Find("P_SkyLighting/P_Light").light.shadows);
		Assert.False(Terrain.activeTerrain.castShadows);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(70, Application.targetFrameRate);
		Assert.Equal(1920, Screen.width);
		Press(C_MenuHomeScreen.m_Instance, "GraphicsOptions");
		Assert.Equal(1, C_MenuGFXOptions.m_Instance.m_pToggleVSynch.StateNum);
		Assert.Equal(1, C_MenuGFXOptions.m_Instance.m_pToggleLimitFps.StateNum);
		Assert.Empty(UnityHost.Exceptions);
	}

	// The presets stay what the inspector set, whatever the sliders did after one was chosen.
	[Fact]
	public void PresetsKeepTheirValues()
	{
		StartMenus();
		C_MenuGFXOptions gfx = C_MenuGFXOptions.m_Instance;
		Press(C_MenuHomeScreen.m_Instance, "GraphicsOptions");
		Press(gfx, "High");
		Slide(gfx, "WorldDistance", 0.0f);
		Slide(gfx, "Shadows", 0.0f);
		// Sliding must never write into the High preset. Choosing Low and then High again brings
		// back 260 and shadow quality 1.
		Assert.Equal(160.0f, GFX.m_WorldLODDistance);
		Press(gfx, "Low");
		Press(gfx, "High");
		Assert.Equal(260.0f, GFX.m_WorldLODDistance);
		Assert.Equal(1.0f, GFX.m_ShadowQuality);
		Assert.Equal(LightShadows.Soft, GameObject.Find("P_SkyLighting/P_Light").light.shadows);
	}

	/// <summary>
	/// The action is found by its description. Single throws when no item or several items carry
	/// that text.
	/// </summary>
	static C_KeyBindListButton KeyBind(string action)
	{
		return C_MenuControlOptions.m_Instance.m_pKeyBindButtons
			.Single(item => item.transform.Find("Desc").GetComponent<SpriteText>().Text == action)
			.transform.Find("Button").GetComponent<C_KeyBindListButton>();
	}

	// Presses an action's key-bind button, then the key.
	static void Rebind(string action, KeyCode key)
	{
		// The bind button is pressed, then the key on the next frame. The eleven frames that
		// follow clear the ten-frame lock with one to spare.
		KeyBind(action).GetComponent<UIButton>().Press();
		UnityHost.Step(Frame);
		Input.PressKey(key);
		UnityHost.Step(Frame);
		// the menu takes no other press for ten frames after a bind
		UnityHost.Run(11, Frame);
	}

	// Job 5: sensitivity and acceleration saved on apply; a rebound key is saved and read back at the next start;
	// reset brings the defaults back.
	[Fact]
	public void ControlOptionsAndKeyBindsSavedAndReadBack()
	{
		string folder = StartMenus();
		C_MenuControlOptions controls = C_MenuControlOptions.m_Instance;
		Press(C_MenuHomeScreen.m_Instance, "ControlOptions");
		UnityHost.Step(Frame);

		// the list offers the keys to bind, not the zoom wheel, which is bound for both keyboard and controller
		Assert.DoesNotContain(controls.m_pKeyBindButtons, item => item.transform.Find("Desc").GetComponent<SpriteText>().Text == "放大/装备下一步");
		Rebind("Jump", KeyCode.J);
		Assert.Equal("J", cInput.GetText("Jump"));
		Assert.Equal("J", KeyBind("Jump").transform.parent.Find("Label").GetComponent<SpriteText>().Text);
		// Binds are stored one per line as the action, a tab, then the key.
		Assert.Contains("Jump\tJ", File.ReadAllText(Saves(folder, "KeyBinds3.txt")));
		// A slider value of 0.5 is saved as a sensitivity of 15.1.
		Slide(controls, "MouseSensX", 0.5f);
		Press(controls, "MouseAcceleration");
		Press(controls, "Apply");
		Assert.True(Shown(C_MenuHomeScreen.m_Instance));
		string saved = File.ReadAllText(Saves(folder, "ControlOptions.xml"));
		Assert.Contains("<MouseAcceleration>true</MouseAcceleration>", saved);
		Assert.Contains("<MouseSensitivityX>15.1</MouseSensitivityX>", saved);

		StartTests.StartToMainMenu(folder);
		Assert.Equal("J", cInput.GetText("Jump"));
		Assert.True(C_SaveManager.m_Instance.m_ControlSettingsData.MouseAcceleration);
		Press(C_MenuHomeScreen.m_Instance, "ControlOptions");
		UnityHost.Step(Frame);
		// The reset must restore Space both in cInput and in the file.
		Press(C_MenuControlOptions.m_Instance, "ResetKeys");
		Assert.Equal("Space", cInput.GetText("Jump"));
		Assert.Contains("Jump\tSpace", File.ReadAllText(Saves(folder, "KeyBinds3.txt")));
		Assert.Empty(UnityHost.Exceptions);
	}

	// A forbidden key (Escape) is refused; a key another action holds is taken from it, so no key does two things.
	[Fact]
	public void RebindRefusesForbiddenKeyAndLeavesNoDuplicate()
	{
		StartMenus();
		Press(C_MenuHomeScreen.m_Instance, "ControlOptions");
		UnityHost.Step(Frame);

		// Escape also leaves the control menu, which is why it is opened again from home below.
		Rebind("Jump", KeyCode.Escape);
		Assert.Equal("Space", cInput.GetText("Jump"));

		Press(C_MenuHomeScreen.m_Instance, "ControlOptions");
		UnityHost.Step(Frame);
		Rebind("Jump", KeyCode.W);
		Assert.Equal("W", cInput.GetText("Jump"));
		// W is taken from Forward, so no key is bound twice.
		Assert.NotEqual("W", cInput.GetText("Forward"));
	}

	// Job 6: master and layer volumes, FOV and indicators change, are saved on close and read back at the next start.
	[Fact]
	public void GameOptionsSavedAndLoadedAtStart()
	{
		string folder = StartMenus();
		C_MenuGameOptions options = C_MenuGameOptions.m_Instance;
		// Layer volumes live in static state that outlasts the test, so they are reset even when
		// an assert fails.
		try
		{
			Press(C_MenuHomeScreen.m_Instance, "GameOptions");
			Slide(options, "Volume", 0.3f);
			// The volume is compared to three decimal places.
			Assert.Equal(0.3f, AudioListener.volume, 3);
			Slide(options, "FOV", 0.4f);
			// A FOV slider value of 0.4 reads 70 degrees.
			Assert.Equal("视角FOV=70", options.m_pFOVText.Text);
			Press(options, "Indicators");
			Assert.True(C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators);
			Assert.Equal(1, options.m_pIndicatorToggle.StateNum);
			// The voice slider sits below this row rather than on it, so it is set directly
			// instead of through Slide.
			Transform voice = options.transform.Find("Holder/音量 - 语音");
			voice.GetComponentInChildren<UISlider>().Value = 0.25f;
			UnityHost.Step(Frame);
			Assert.Equal(0.25f, C_AudioLayerManager.GetLayerVolume("沃尔特斯先生"));
			Press(options, "Back");

			Assert.Contains("<FOV>70</FOV>", File.ReadAllText(Saves(folder, "ControlOptions.xml")));
			Assert.Contains("<m_UseIndicators>true</m_UseIndicators>", File.ReadAllText(Saves(folder, "GameOptions.xml")));
			Assert.True(File.Exists(Saves(folder, "MixerSettings.xml")));

			// The layers and the master volume are cleared before starting again, so the values
			// seen afterwards can only come from the saved files.
			C_AudioLayerManager.ResetLayers();
			AudioListener.volume = 1.0f;
			StartTests.StartToMainMenu(folder);
			Assert.Equal(0.25f, C_AudioLayerManager.GetLayerVolume("沃尔特斯先生"));
			Assert.Equal(0.3f, AudioListener.volume, 3);
			Assert.Equal(70.0f, C_SaveManager.m_Instance.m_ControlSettingsData.FOV);
			Assert.Empty(UnityHost.Exceptions);
		}
		finally
		{
			C_AudioLayerManager.ResetLayers();
		}
	}

	/// <summary>
	/// The game scene gets five frames to load, and its name is checked before any test relies on
	/// it.
	/// </summary>
	static string StartGameScene()
	{
		string folder = StartMenus();
		Application.LoadLevel("_GameScene");
		UnityHost.Run(5, Frame);
		Assert.Equal("_GameScene", Application.loadedLevelName);
		return folder;
	}

	// A key pressed for a frame, then let go for a frame.
	static void PressKey(KeyCode key)
	{
		Input.PressKey(key);
		UnityHost.Step(Frame);
		UnityHost.Step(Frame);
	}

	// Job 7: the Toggle Menu key pauses the game and opens the pause menu, and resumes it; the options return to the
	// pause menu; exit asks first, then goes back to the main menu.
	[Fact]
	public void PauseStopsTimeAndExitGoesToMainMenu()
	{
		StartGameScene();
		C_MenuEscape pause = C_MenuEscape.m_Instance;
		C_FPSPlayer player = GameObject.Find("P_PlayerSystem").GetComponent<C_FPSPlayer>();

		PressKey(KeyCode.Escape);
		Assert.True(Shown(pause));
		// A paused game has its time stopped and the player's controls disabled. Resuming restores
		// both.
		Assert.Equal(0.0f, Time.timeScale);
		Assert.False(player.enabled);
		PressKey(KeyCode.Escape);
		Assert.False(Shown(pause));
		Assert.Equal(1.0f, Time.timeScale);
		Assert.True(player.enabled);

		PressKey(KeyCode.Escape);
		Press(pause, "GraphicsOptions");
		Assert.True(Shown(C_MenuGFXOptions.m_Instance));
		Press(C_MenuGFXOptions.m_Instance, "Back");
		Assert.True(Shown(pause));

		Press(pause, "Quit");
		Assert.True(Shown(C_MenuExitConfirm.m_Instance));
		Press(C_MenuExitConfirm.m_Instance, "No");
		Assert.True(Shown(pause));
		Press(pause, "Quit");
		Press(C_MenuExitConfirm.m_Instance, "Yes");
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		// Leaving from the pause menu must restore the time scale, or the main menu would stay
		// frozen.
		Assert.Equal(1.0f, Time.timeScale);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 7: at zero health the dead menu opens with the stats and counts the death; its main menu button leaves.
	[Fact]
	public void DeathOpensDeadMenuAndCountsIt()
	{
		StartGameScene();
		C_SaveManager.m_Instance.GameStatsLoadData();   // as the island's load reads them
		GameObject.Find("P_PlayerSystem").GetComponent<C_CharacterHealth>().LoseHealth(1000.0f);
		// The wait is at most 300 frames, which is ten seconds, before the menu is expected.
		for (int i = 0; i < 300 && !C_MenuDead.m_Instance.m_ShowMenu; i++) UnityHost.Step(Frame);

		Assert.True(Shown(C_MenuDead.m_Instance));
		Assert.True(C_MenuDead.m_Instance.m_pStatsText.Text.Contains("死亡的时间:1"), C_MenuDead.m_Instance.m_pStatsText.Text);
		// The stats are read again from the file, which proves the death was saved and not only
		// counted in memory.
		C_SaveManager.m_Instance.GameStatsLoadData();
		Assert.Equal(1, C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied);
		// Escape must not open the pause menu over the dead menu.
		PressKey(KeyCode.Escape);
		Assert.False(Shown(C_MenuEscape.m_Instance));

		Press(C_MenuDead.m_Instance, "MainMenu");
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 7: reload from the dead menu goes back to the last save: the saved island is asked for again.
	[Fact]
	public void DeadMenuReloadGoesBackToLastSave()
	{
		StartGameScene();
		// The save holds West, and Middle is set afterwards, so only a reload from the save can
		// bring West back.
		C_ChangeIslands.m_Instance.m_ArrivalPoint = "West";
		C_SaveManager.m_Instance.SaveAutoSave();
		C_ChangeIslands.m_Instance.m_ArrivalPoint = "Middle";
		C_MenuDead.m_Instance.ActivateMenu();
		UnityHost.Step(Frame);
		Application.levelsRequested.Clear();

		Press(C_MenuDead.m_Instance, "Reload");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.Equal(new[] { "_GameScene" }, Application.levelsRequested);
		Assert.Equal("West", C_ChangeIslands.m_Instance.m_ArrivalPoint);
		Assert.Equal("Centre", C_ChangeIslands.m_Instance.m_CurrentIsland);
		Assert.Empty(UnityHost.Exceptions);
	}

	// The gamepad: the walk axis moves through the shown menu's controls, the controller's button presses the one reached.
	[Fact]
	public void ControllerMovesToAndPressesMenuControls()
	{
		StartMenus();
		// One step down from where the home menu starts is Play, which opens the world menu.
		PressKey(KeyCode.S);
		PressKey(KeyCode.JoystickButton0);
		Assert.True(Shown(C_MenuSelectWorld.m_Instance));
		Assert.False(Shown(C_MenuHomeScreen.m_Instance));
	}

	// Job 6 in the game: the field of view chosen is the camera's at once.
	[Fact]
	public void FieldOfViewChangesTheCamera()
	{
		StartGameScene();
		vp_FPSCamera camera = GameObject.Find("P_PlayerSystem/FPSCamera").GetComponent<vp_FPSCamera>();
		PressKey(KeyCode.Escape);
		Press(C_MenuEscape.m_Instance, "GameOptions");
		Slide(C_MenuGameOptions.m_Instance, "FOV", 0.4f);
		Assert.Equal(70.0f, camera.RenderingFieldOfView);
		Slide(C_MenuGameOptions.m_Instance, "FOV", 0.8f);
		Assert.Equal(90.0f, camera.RenderingFieldOfView);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 7: the end screen names the profession and shows the stats; its button goes back to the main menu.
	[Fact]
	public void EndScreenShowsStatsAndReturnsToMainMenu()
	{
		StartMenus();
		// Class 2 is set before the end scene loads, which names it as Clergyman.
		C_SaveManager.m_Instance.m_PlayerData.m_WhichClass = 2;
		Application.LoadLevel("_EndGame");
		UnityHost.Run(3, Frame);

		C_MenuEndGame end = C_MenuEndGame.m_Instance;
		Assert.True(Shown(end));
		Assert.StartsWith("Starting Profession : Clergyman", end.m_pStatsText.Text);
		Assert.Contains("潜行等级:皇室", end.m_pStatsText.Text);
		Press(end, "MainMenu");
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);
	}
}
