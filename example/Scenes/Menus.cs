// The menus: in _MainMenu, beside the home screen, the world slots, delete confirm, class choice, not-compatible
// notice and the graphics, control and game options, each a menu object under the UI camera with its "Holder" and
// the EZ GUI controls wired to the menu's methods; in _GameScene the pause menu with its options, load, exit and dead
// menus; the _EndGame level with the end screen. List items (resolutions, key binds, volume sliders) are prefabs.
// What the menus act on and no other part of a scene holds is added last: the main menu's backdrop terrain and
// region manager (the graphics options set their detail and view distance), the master volume, the stats, the
// boat menu that the pause menu asks about.
using UnityEngine;

public static partial class SceneSetup
{
	// The starting professions offered by the class menu.
	static readonly string[] s_ClassNames = { "Labourer", "Poacher", "Clergyman", "Gentleman" };

	// ---- building blocks of the menus ----

	// A menu object under the UI camera: its script and the "Holder" that the script shows and hides.
	static GameObject MenuObject<T>(string name, GameObject uiCamera, out GameObject holder) where T : MonoBehaviour
	{
		GameObject menu = Obj(name, uiCamera, typeof(T));
		// Named "Holder" because lookups go by that name, as HomeScreenButtons does with
		// home.Find("Holder").
		holder = Obj("Holder", menu);
		return menu;
	}

	// A control wired to a method of the menu, as the EZ GUI inspector wires it.
	static T MenuControl<T>(string name, GameObject parent, MonoBehaviour target, string method, int tabIndex) where T : AutoSpriteControlBase
	{
		T control = Quad(name, parent).AddComponent<T>();
		control.scriptWithMethodToInvoke = target;
		// A null method is stored as an empty name; the greyed load button passes null.
		control.methodToInvoke = method ?? string.Empty;
		// Each menu keeps its own block of tab indices (home 1-8, world slots 100-112, graphics
		// from 200, controls from 300, game options from 400), so indices within one scene do not
		// repeat.
		control.ControllerTabIndex = tabIndex;
		return control;
	}

	static UIButton MenuButton(string name, GameObject parent, MonoBehaviour target, string method, int tabIndex)
	{
		UIButton button = MenuControl<UIButton>(name, parent, target, method, tabIndex);
		// The button shows its object name as its text, so "StartNewGame" reads exactly that.
		Text<SpriteText>("Text", button.gameObject).Text = name;
		return button;
	}

	// A slider with its knob, as EZ GUI builds it.
	static UISlider MenuSlider(string name, GameObject parent, MonoBehaviour target, string method, int tabIndex)
	{
		UISlider slider = MenuControl<UISlider>(name, parent, target, method, tabIndex);
		// The knob is a child of the slider, named after it, e.g. "Volume - Knob".
		Obj(name + " - Knob", slider.gameObject, typeof(UIScrollKnob));
		return slider;
	}

	static SpriteText MenuLabel(string name, GameObject parent)
	{
		return Quad(name, parent).AddComponent<SpriteText>();
	}

	// ---- _MainMenu ----

	static partial void BuildMainMenuParts(GameObject uiCamera)
	{
		// The gamepad support moves through every menu control under the UI camera.
		uiCamera.AddComponent<C_GuiControllerSupport>().CurrentControlMarker = Prefab("ControlMarker", go => Quad("Marker", go));

		// The home screen menu and its Holder must already be under the UI camera;
		// HomeScreenButtons fails on a missing one.
		HomeScreenButtons(uiCamera);
		SelectWorldMenu(uiCamera);
		DeleteConfirmMenu(uiCamera);
		PickClassMenu(uiCamera);
		WorldNotCompatibleMenu(uiCamera);
		// True marks the main menu as the entry scene; the game scene builds the same menu with
		// false.
		GFXOptionsMenu(uiCamera, true);
		ControlOptionsMenu(uiCamera);
		GameOptionsMenu(uiCamera);
		// Uses s_ClassNames like PickClassMenu, so load-out i matches the button wired to
		// "PickClass" + i.
		PlayerClassLoadOuts();

		// What the world's part puts in the main menu (the generation menu and the managers it starts), then what the
		// graphics options apply their settings to when that part holds none: the island backdrop's terrain and the
		// region manager's view distance.
		BuildMainMenuWorldParts(uiCamera);
		// Checked only after the world part has run, so a terrain or region manager it placed
		// under a root is not doubled.
		if (!SceneHolds<Terrain>()) Obj("P_Terrain", null, typeof(Terrain));
		if (!SceneHolds<C_RegionManager>()) Obj("P_RegionManager", null, typeof(C_RegionManager));
		MenuManagers();

		// The menu's camera takes one of the backdrop's views at random.
		C_MainMenuCamPositioner positioner = Obj("P_MainMenuCamPositioner", null, typeof(C_MainMenuCamPositioner)).GetComponent<C_MainMenuCamPositioner>();
		// Find gives null when no root is named "MainCamera", leaving Cam unset.
		positioner.Cam = s_SceneRoots.Find(go => go.name == "MainCamera");
		positioner.CamPositions = new GameObject[3];
		for (int i = 0; i < positioner.CamPositions.Length; i++)
		{
			// The views sit 300 apart along x and are pitched 15 degrees down; i = 0, 1, 2 give x
			// 200, 500, 800 and yaw -30, 0, 30.
			GameObject view = positioner.CamPositions[i] = Obj("CamPosition" + i, positioner.gameObject);
			view.transform.position = new Vector3(200f + 300f * i, 60f, 150f);
			view.transform.rotation = Quaternion.Euler(15f, 30f * i - 30f, 0f);
		}
	}

	// The master volume on the listening camera (a root, or the player's), where no other part of the scene holds it.
	// (The stats that the game options mark are on the persistent P_Persist.)
	static void MenuManagers()
	{
		// Inactive objects count too, so a disabled volume anywhere under a root still stops a
		// second one.
		if (!SceneHolds<C_PlayerVolume>())
		{
			GameObject camera = s_SceneRoots.Find(go => go.name == "MainCamera");
			// The player's camera is used only when the player system is itself a root and no root
			// is named "MainCamera"; otherwise a new P_PlayerVolume root holds the volume.
			Transform playerCamera = s_PlayerSystem != null ? s_PlayerSystem.transform.Find("FPSCamera/MainCamera") : null;
			if (camera == null && playerCamera != null && s_SceneRoots.Contains(s_PlayerSystem)) camera = playerCamera.gameObject;
			(camera ?? Obj("P_PlayerVolume", null)).AddComponent<C_PlayerVolume>();
		}
	}

	// Scenes/World.cs may fill this: the main menu's world objects (C_MenuGeneration under the UI camera, C_ChangeIslands...).
	static partial void BuildMainMenuWorldParts(GameObject uiCamera);

	static bool SceneHolds<T>() where T : Component
	{
		// Searches only the scene roots and their children, inactive ones included.
		foreach (GameObject root in s_SceneRoots)
			if (root.GetComponentsInChildren<T>(true).Length > 0) return true;
		return false;
	}

	// The home screen's buttons, in its Holder (the lead builds the menu, its title and texts).
	static void HomeScreenButtons(GameObject uiCamera)
	{
		// P_MenuHomeScreen and its Holder must exist already; a missing one makes the next line
		// throw.
		Transform home = uiCamera.transform.Find("P_MenuHomeScreen");
		C_MenuHomeScreen menu = home.GetComponent<C_MenuHomeScreen>();
		GameObject holder = home.Find("Holder").gameObject;
		MenuButton("Play", holder, menu, "Play", 1);
		MenuButton("StartNewGame", holder, menu, "StartNewGame", 2);
		// These two buttons go on objects the menu already references, so those fields must be set
		// before this runs.
		MenuControl<UIButton>("Button", menu.m_pLoadLastSaveButton, menu, "LoadQuickSave", 3);
		MenuControl<UIButton>("Button", menu.m_pLoadLastSaveButtonGrey, menu, null, -1);		// greyed: does nothing
		MenuButton("GraphicsOptions", holder, menu, "ShowGraphicsOptions", 4);
		MenuButton("ControlOptions", holder, menu, "ShowControlOptions", 5);
		MenuButton("GameOptions", holder, menu, "ShowGameOptions", 6);
		// The sex toggle button sits on the text object itself rather than in the Holder.
		MenuControl<UIButton>("Button", menu.m_pTextSexToggle.gameObject, menu, "ToggleSex", 7);
		MenuButton("Quit", holder, menu, "QuitGame", 8);
	}

	static void SelectWorldMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuSelectWorld menu = MenuObject<C_MenuSelectWorld>("P_MenuSelectWorld", uiCamera, out holder).GetComponent<C_MenuSelectWorld>();
		menu.m_pSlots = new SpriteText[5];
		for (int i = 0; i < 5; i++)
		{
			menu.m_pSlots[i] = MenuLabel("Slot" + (i + 1), holder);
			// Method names count from 1 while tabs count from 100: slot index 0 calls
			// "SelectWorld1" with tab 100.
			MenuControl<UIButton>("Button", menu.m_pSlots[i].gameObject, menu, "SelectWorld" + (i + 1), 100 + i);
		}
		menu.m_pGreyContinue = Quad("ContinueGrey", holder);
		menu.m_pActiveContinue = MenuControl<UIButton>("Continue", holder, menu, "Done", 110).gameObject;
		// The continue button's text is a label child of the active continue button.
		menu.m_pDoneButton = MenuLabel("Label", menu.m_pActiveContinue);
		menu.m_pGreyDelete = Quad("DeleteGrey", holder);
		menu.m_pActiveDelete = MenuButton("Delete", holder, menu, "DeleteWorld", 111).gameObject;
		MenuButton("Back", holder, menu, "CloseWindowAndReturn", 112);
	}

	static void DeleteConfirmMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuDeleteConfirm menu = MenuObject<C_MenuDeleteConfirm>("P_MenuDeleteConfirm", uiCamera, out holder).GetComponent<C_MenuDeleteConfirm>();
		MenuLabel("Question", holder).Text = "删除这个世界?";
		MenuButton("Yes", holder, menu, "DeleteConfirm", 120);
		// "No" returns through Resume, not CloseWindowAndReturn.
		MenuButton("No", holder, menu, "Resume", 121);
	}

	static void PickClassMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuPickClass menu = MenuObject<C_MenuPickClass>("P_MenuPickClass", uiCamera, out holder).GetComponent<C_MenuPickClass>();
		for (int i = 0; i < s_ClassNames.Length; i++)
		{
			// Method names count from 0 here: the first profession calls "PickClass0" with tab
			// 130. Back keeps 139, so more than nine names would reach its index.
			MenuButton(s_ClassNames[i], holder, menu, "PickClass" + i, 130 + i);
		}
		MenuButton("Back", holder, menu, "CloseWindowAndReturn", 139);
	}

	static void WorldNotCompatibleMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuWorldNotCompatible menu = MenuObject<C_MenuWorldNotCompatible>("P_MenuWorldNotCompatible", uiCamera, out holder).GetComponent<C_MenuWorldNotCompatible>();
		MenuLabel("Notice", holder).Text = "此世界来自旧版本";
		MenuButton("Back", holder, menu, "CloseWindowAndReturn", 140);
	}

	// The professions: the class menu picks one, the island generation stores it, the end screen names it.
	static void PlayerClassLoadOuts()
	{
		C_PlayerClassLoadOuts loadOuts = Obj("P_PlayerClassLoadOuts", null, typeof(C_PlayerClassLoadOuts)).GetComponent<C_PlayerClassLoadOuts>();
		// Sized from s_ClassNames so each load-out index matches its class button.
		loadOuts.m_ClassLoadOuts = new C_ClassLoadout[s_ClassNames.Length];
		for (int i = 0; i < s_ClassNames.Length; i++)
		{
			loadOuts.m_ClassLoadOuts[i] = new C_ClassLoadout { m_ClassName = s_ClassNames[i] };
		}
	}

	// The graphics presets, as set in the menu's inspector.
	static C_GFXSettingsData GFXPreset(float quality, float worldDistance, float detailDistance, float detailDensity)
	{
		// One quality value drives shadows, water and post-processing alike.
		return new C_GFXSettingsData
		{
			m_ShadowQuality = quality, m_WaterQuality = quality, m_PPQuality = quality,
			m_WorldLODDistance = worldDistance, m_TerrainDetailDistance = detailDistance, m_TerrainDetailDensity = detailDensity
		};
	}

	static void GFXOptionsMenu(GameObject uiCamera, bool entryScene)
	{
		GameObject holder;
		C_MenuGFXOptions menu = MenuObject<C_MenuGFXOptions>("P_MenuGFXOptions", uiCamera, out holder).GetComponent<C_MenuGFXOptions>();
		menu.m_pHolder = holder;
		menu.m_EntryScene = entryScene;
		// Low, for example: quality 0, world LOD distance 160, detail distance 30, detail density
		// 0.4.
		menu.m_SettingsLow = GFXPreset(0.0f, 160.0f, 30.0f, 0.4f);
		menu.m_SettingsMid = GFXPreset(0.4f, 210.0f, 110.0f, 0.7f);
		menu.m_SettingsHigh = GFXPreset(1.0f, 260.0f, 180.0f, 1.15f);
		menu.m_HifiWaterMaterial = new Material(Shader.Find("Diffuse")) { name = "WaterHiFi" };
		menu.m_LowfiWaterMaterial = new Material(Shader.Find("Diffuse")) { name = "WaterLowFi" };
		menu.m_pListItemPrefab = Prefab("ResolutionListItem", item =>
		{
			item.AddComponent<UIListItemContainer>();
			Quad("Button", item).AddComponent<UIButton>();
			// The resolution button script shares the "Button" object with its UIButton.
			item.transform.Find("Button").gameObject.AddComponent<C_ResolutionListButton>();
			Quad("Label", item).AddComponent<SpriteText>();
		});

		// The graphics controls take tabs 200 to 213 in the order built here.
		int tab = 200;
		// These sliders are wired to no menu method, unlike the control options sliders.
		menu.m_pWorldDistSlider = MenuSlider("WorldDistance", holder, null, null, tab++);
		menu.m_pWorldDistLabel = MenuLabel("WorldDistanceLabel", holder);
		menu.m_pDetailDistSlider = MenuSlider("DetailDistance", holder, null, null, tab++);
		menu.m_pDetailDistLabel = MenuLabel("DetailDistanceLabel", holder);
		menu.m_pDetailDensitySlider = MenuSlider("DetailDensity", holder, null, null, tab++);
		menu.m_pDetailDensityLabel = MenuLabel("DetailDensityLabel", holder);
		menu.m_pShadowSlider = MenuSlider("Shadows", holder, null, null, tab++);
		menu.m_pShadowLabel = MenuLabel("ShadowsLabel", holder);
		menu.m_pWaterSlider = MenuSlider("Water", holder, null, null, tab++);
		menu.m_pWaterLabel = MenuLabel("WaterLabel", holder);
		menu.m_pPPSlider = MenuSlider("PostProcessing", holder, null, null, tab++);
		menu.m_pPPLabel = MenuLabel("PostProcessingLabel", holder);
		menu.m_pBrightnessSlider = MenuSlider("Brightness", holder, null, null, tab++);
		menu.m_pBrightnessLabel = MenuLabel("BrightnessLabel", holder);
		menu.m_pToggleVSynch = MenuControl<UIStateToggleBtn>("VSynch", holder, menu, "ToggleVSynch", tab++);
		menu.m_pToggleFullScreen = MenuControl<UIStateToggleBtn>("FullScreen", holder, menu, "ToggleFullScreen", tab++);
		menu.m_pToggleLimitFps = MenuControl<UIStateToggleBtn>("LimitFps", holder, menu, "ToggleFpsLimit", tab++);
		MenuButton("Low", holder, menu, "Low", tab++);
		MenuButton("Mid", holder, menu, "Mid", tab++);
		MenuButton("High", holder, menu, "High", tab++);
		MenuButton("Back", holder, menu, "CloseWindowAndReturn", tab++);
		// Found by name when the menu starts; the resolution buttons are added to it.
		Obj("ResolutionList", holder, typeof(UIScrollList));
	}

	static void ControlOptionsMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuControlOptions menu = MenuObject<C_MenuControlOptions>("P_MenuControlOptions", uiCamera, out holder).GetComponent<C_MenuControlOptions>();
		menu.m_pListItemPrefab = Prefab("KeyBindListItem", item =>
		{
			item.AddComponent<UIListItemContainer>();
			GameObject button = Quad("Button", item);
			button.AddComponent<UIButton>();
			C_KeyBindListButton bind = button.AddComponent<C_KeyBindListButton>();
			// The description text is a sibling of the button, held by the bind script.
			bind.m_pSpriteText = Quad("Desc", item).AddComponent<SpriteText>();
			Quad("Label", item).AddComponent<SpriteText>();
		});

		// The control options take tabs 300 to 312.
		int tab = 300;
		menu.m_pToggleMouseInvert = MenuControl<UIStateToggleBtn>("MouseInvert", holder, menu, "ToggleMouseInvert", tab++);
		menu.m_pToggleMouseAcceleration = MenuControl<UIStateToggleBtn>("MouseAcceleration", holder, menu, "ToggleMouseAcceleration", tab++);
		menu.m_pToggleHoldToCrouch = MenuControl<UIStateToggleBtn>("HoldToCrouch", holder, menu, "ToggleCrouch", tab++);
		menu.m_pToggleHoldToRun = MenuControl<UIStateToggleBtn>("HoldToRun", holder, menu, "ToggleRun", tab++);
		menu.m_pToggleEnableController = MenuControl<UIStateToggleBtn>("EnableController", holder, menu, "ToggleEnableController", tab++);
		menu.m_pToggleEnableTrackIr = MenuControl<UIStateToggleBtn>("EnableTrackIr", holder, menu, "ToggleEnableTrackIr", tab++);
		menu.m_pMouseSensX = MenuSlider("MouseSensX", holder, menu, "ReadMouseXSlider", tab++);
		menu.m_pMouseSensY = MenuSlider("MouseSensY", holder, menu, "ReadMouseYSlider", tab++);
		menu.m_pTrackIrSens = MenuSlider("TrackIrSens", holder, menu, "ReadTrackIrSlider", tab++);
		// The keyboard/controller switch: its label is the text on the button's parent.
		SpriteText bindingsFor = MenuLabel("BindingsFor", holder);
		bindingsFor.Text = "Keyboard";
		menu.m_pToggleController = MenuControl<UIButton>("Button", bindingsFor.gameObject, menu, "ToggleController", tab++);
		MenuButton("ResetKeys", holder, menu, "ResetKeys", tab++);
		MenuButton("Apply", holder, menu, "SaveSettings", tab++);
		MenuButton("Back", holder, menu, "CloseWindowAndReturn", tab++);
		menu.m_pKeysList = Obj("KeysList", holder, typeof(UIScrollList));
	}

	static void GameOptionsMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuGameOptions menu = MenuObject<C_MenuGameOptions>("P_MenuGameOptions", uiCamera, out holder).GetComponent<C_MenuGameOptions>();
		menu.VolumeLayerSliderPrefab = Prefab("VolumeLayerSlider", item =>
		{
			// The layer slider script sits on a "LayerSlider" child, not on the prefab's root.
			GameObject layer = Obj("LayerSlider", item, typeof(C_VolumeLayerSlider));
			Obj("Knob", Quad("Slider", layer).AddComponent<UISlider>().gameObject, typeof(UIScrollKnob));
			Quad("Label", layer).AddComponent<SpriteText>();
		});

		int tab = 400;
		menu.m_pVolumeSlider = MenuSlider("Volume", holder, menu, "VolumeChange", tab++);
		menu.m_pFOV = MenuSlider("FOV", holder, menu, "FOVChange", tab++);
		menu.m_pFOVText = MenuLabel("FOVLabel", holder);
		menu.m_pIndicatorToggle = MenuControl<UIStateToggleBtn>("Indicators", holder, menu, "ToggleIndicators", tab++);
		// Back here calls Resume, unlike CloseWindowAndReturn in the other options menus.
		MenuButton("Back", holder, menu, "Resume", tab++);
	}

	// ---- _GameScene ----

	// The pause menu (Toggle Menu key) and the menus it opens, the load, exit and dead menus, under the UI camera.
	static partial void BuildGameMenuParts()
	{
		// s_UiCamera must already be set before the game scene's menus are built.
		GameObject uiCamera = s_UiCamera;
		C_GuiControllerSupport controllerSupport = uiCamera.GetComponent<C_GuiControllerSupport>();
		// Reuses a controller support already on the camera, so there is only one.
		if (controllerSupport == null) controllerSupport = uiCamera.AddComponent<C_GuiControllerSupport>();
		// The marker prefab is set again even on a reused support.
		controllerSupport.CurrentControlMarker = Prefab("ControlMarker", go => Quad("Marker", go));
		C_UIMenuToggler toggler = uiCamera.GetComponent<C_UIMenuToggler>();
		// Only wired when the camera already has a toggler.
		if (toggler != null) toggler.m_GuiControllerSupport = controllerSupport;

		// The escape menu gets the controller support set up just above.
		EscapeMenu(uiCamera, controllerSupport);
		LoadMenu(uiCamera);
		ExitConfirmMenu(uiCamera);
		DeadMenu(uiCamera);
		// False: not the entry scene, unlike the main menu's copy.
		GFXOptionsMenu(uiCamera, false);
		ControlOptionsMenu(uiCamera);
		GameOptionsMenu(uiCamera);
		MenuManagers();
		// The pause menu stays shut while the boat menu is open: the boat's own part holds it, or else this one.
		if (!SceneHolds<C_MenuBoat>()) BoatMenu(uiCamera);
	}

	static void BoatMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuBoat menu = MenuObject<C_MenuBoat>("P_MenuBoat", uiCamera, out holder).GetComponent<C_MenuBoat>();
		// The take-boat button carries its SpriteText on itself, not on a "Text" child as
		// MenuButton does.
		MenuControl<UIButton>("1_Take Boat", holder, menu, "TakeBoat", 40).gameObject.AddComponent<SpriteText>();
		MenuButton("Stay", holder, menu, "CloseWindow", 41);
	}

	static void EscapeMenu(GameObject uiCamera, C_GuiControllerSupport controllerSupport)
	{
		GameObject holder;
		C_MenuEscape menu = MenuObject<C_MenuEscape>("P_MenuEscape", uiCamera, out holder).GetComponent<C_MenuEscape>();
		menu.m_pControllerSupport = controllerSupport;
		MenuButton("Resume", holder, menu, "CloseWindow", 1);
		MenuButton("LoadLastSave", holder, menu, "ShowLoadMenu", 2);
		MenuButton("GraphicsOptions", holder, menu, "ShowGraphicsOptions", 3);
		MenuButton("ControlOptions", holder, menu, "ShowControlOptions", 4);
		MenuButton("GameOptions", holder, menu, "ShowGameOptions", 5);
		MenuButton("Quit", holder, menu, "QuitGame", 6);
	}

	static void LoadMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuLoad menu = MenuObject<C_MenuLoad>("P_MenuLoad", uiCamera, out holder).GetComponent<C_MenuLoad>();
		MenuButton("Reload", holder, menu, "Reload", 10);
		MenuButton("Back", holder, menu, "Resume", 11);
	}

	static void ExitConfirmMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuExitConfirm menu = MenuObject<C_MenuExitConfirm>("P_MenuExitConfirm", uiCamera, out holder).GetComponent<C_MenuExitConfirm>();
		MenuButton("Yes", holder, menu, "QuitGame", 20);
		MenuButton("No", holder, menu, "Resume", 21);
	}

	static void DeadMenu(GameObject uiCamera)
	{
		GameObject holder;
		C_MenuDead menu = MenuObject<C_MenuDead>("P_MenuDead", uiCamera, out holder).GetComponent<C_MenuDead>();
		menu.m_pStatsText = MenuLabel("Stats", holder);
		MenuButton("Reload", holder, menu, "Reload", 30);
		MenuButton("MainMenu", holder, menu, "MainMenu", 31);
	}

	// ---- _EndGame ----

	// The end screen: the game's stats over the last view, and the way back to the main menu.
	static partial void BuildEndGameParts()
	{
		MainCamera();
		ScreenFader();
		// Created fresh here, whereas the game scene reads s_UiCamera as already set.
		GameObject uiCamera = s_UiCamera = Obj("UiCamera", null, typeof(Camera));
		GameObject holder;
		C_MenuEndGame menu = MenuObject<C_MenuEndGame>("P_MenuEndGame", uiCamera, out holder).GetComponent<C_MenuEndGame>();
		menu.m_pStatsText = MenuLabel("Stats", holder);
		MenuButton("MainMenu", holder, menu, "MainMenu", 1);
		PlayerClassLoadOuts();
		// (the stats it shows and the voice-over it stops on leaving are on the persistent P_Persist)
	}
}
