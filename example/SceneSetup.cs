// The host's part of Unity: builds each scene's objects as the game's scenes hold them (the objects and
// components that the scripts find or require, their inspector values, blank placeholders for art and prefabs).
// Scenes themselves are not written; when a script asks for a level, its objects are built here.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneSetup
{
	public const string Intro = "_Intro";
	static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
	static List<GameObject> s_SceneRoots;
	// Objects that several areas' parts use, set by the part that builds them.
	internal static GameObject s_PlayerSystem;   // "P_PlayerSystem" (Scenes/Player.cs)
	internal static GameObject s_UiCamera;       // "UiCamera", the root of the menus and HUD

	/// <summary>A new play session in the data folder, starting at the intro scene.</summary>
	public static void Start(string dataFolder)
	{
		UnityHost.Reset(dataFolder);
		s_Prefabs.Clear();
		LayerMask.s_LayerNames[8] = "gui";
		UnityHost.LevelLoader = Load;
		Load(Intro);
	}

	/// <summary>Builds a level's objects; Unity then wakes them all.</summary>
	public static void Load(string level)
	{
		s_SceneRoots = new List<GameObject>();
		switch (level)
		{
			case Intro: BuildIntro(); break;
			case "_MainMenu": BuildMainMenu(); break;
			case "_WorldGenOffline": BuildWorldGenScene(); break;
			case "_GameScene": BuildGameScene(); break;
			case "_EndCredits": BuildEndCredits(); break;
			case "_EndGame": BuildEndGame(); break;
			default: throw new ArgumentException("No scene setup for level " + level);
		}
		// Unity loads the whole scene, then sends Awake and OnEnable: the roots were built inactive.
		foreach (GameObject go in s_SceneRoots) go.SetActive(true);
		s_SceneRoots = null;
	}

	// ---- building blocks ----

	// A scene root (built inactive, woken with the scene), or a child of parent.
	internal static GameObject Obj(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		else if (s_SceneRoots != null) { go.SetActive(false); s_SceneRoots.Add(go); }
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A placeholder for art: a renderer with a blank material.
	internal static GameObject Quad(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.renderer.material = new Material(Shader.Find("Diffuse"));
		return go;
	}

	// Blank art: a named material, and a silent clip of the given length.
	internal static Material BlankMaterial(string name)
	{
		return new Material(Shader.Find("Diffuse")) { name = name };
	}

	internal static AudioClip BlankClip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
	}

	internal static T Text<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	// Prefabs are assets: made once per session, outside the scene.
	internal static GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject go;
		if (s_Prefabs.TryGetValue(name, out go) && go != null) return go;
		List<GameObject> roots = s_SceneRoots;
		s_SceneRoots = null;
		go = UnityHost.CreatePrefab(name);
		build(go);
		s_SceneRoots = roots;
		s_Prefabs[name] = go;
		return go;
	}

	// "P_Persist": the save manager (it keeps its object through the loads, DontDestroyOnLoad) with the item prefabs it
	// saves and loads by name, and the managers whose data the island changer reads in before it asks for a level and a
	// new world resets from the main menu: progress, voice-over, stats.
	internal static GameObject PersistPrefab()
	{
		return Prefab("P_Persist", go =>
		{
			go.AddComponent<C_SaveManager>().m_PickupItems = AllItemPrefabs();   // Scenes/Inventory.cs
			ProgressManagers(go);                                               // Scenes/Progress.cs
			Obj("P_GameStats", go, typeof(C_GameStatsManager)).GetComponent<C_GameStatsManager>().m_GameStatsData = new C_GameStatsData();
		});
	}

	internal static GameObject MainCamera()
	{
		GameObject cam = Obj("MainCamera", null, typeof(Camera), typeof(SSAOEffectDepthCutoff));
		cam.tag = "MainCamera";
		return cam;
	}

	internal static void ScreenFader()
	{
		Quad("P_ScreenFader", null).AddComponent<C_ScreenFader>();
	}

	// ---- scenes ----

	static void BuildIntro()
	{
		MainCamera();
		ScreenFader();
		GameObject persist = (GameObject)UnityEngine.Object.Instantiate(PersistPrefab());
		persist.name = "P_Persist";
		Obj("P_Intro", null, typeof(C_IntroScene));
	}

	static void BuildMainMenu()
	{
		MainCamera();
		ScreenFader();
		Obj("P_PersistChecker", null, typeof(C_PersistChecker)).GetComponent<C_PersistChecker>().m_pPersist = PersistPrefab();

		GameObject sky = Obj("P_SkyLighting", null, typeof(Light), typeof(C_SunManager));
		Obj("P_Light", sky, typeof(Light));
		Obj("P_SkyMoonSun", null);

		GameObject ui = s_UiCamera = Obj("UiCamera", null, typeof(Camera), typeof(C_UIMenuToggler));
		ui.GetComponent<C_UIMenuToggler>().m_MainMenu = true;

		GameObject home = Obj("P_MenuHomeScreen", ui, typeof(C_MenuHomeScreen));
		GameObject holder = Obj("Holder", home);
		C_MenuHomeScreen homeScreen = home.GetComponent<C_MenuHomeScreen>();
		homeScreen.m_pTitle = Quad("Title", holder);
		homeScreen.m_MaleTexture = new Texture2D(4, 4) { name = "TitleMale" };
		homeScreen.m_FemaleTexture = new Texture2D(4, 4) { name = "TitleFemale" };
		homeScreen.m_pTextSexToggle = Text<SpriteText>("SexToggle", holder);
		homeScreen.m_pTextDebugToggle = Text<SpriteText>("DebugToggle", holder);
		homeScreen.m_pLoadLastSaveButton = Obj("LoadLastSave", holder);
		homeScreen.m_pLoadLastSaveButtonGrey = Obj("LoadLastSaveGrey", holder);
		BuildMainMenuParts(ui);
	}

	// The other scenes, each composed from the parts that the areas' files below build.
	static void BuildWorldGenScene()
	{
		BuildWorldGenParts();
	}

	// The player's camera is the scene's main camera (P_PlayerSystem/FPSCamera/MainCamera): the player comes before the
	// sky, which puts its sun shafts on it.
	static void BuildGameScene()
	{
		ScreenFader();
		s_UiCamera = Obj("UiCamera", null, typeof(Camera), typeof(C_UIMenuToggler), typeof(Vignetting), typeof(SepiaToneEffect));
		BuildWorldParts();
		BuildPlayerParts();
		BuildSkyParts();
		BuildHudParts();
		BuildInventoryParts();
		BuildProgressParts();
		BuildBotParts();
		BuildGameMenuParts();
	}

	static void BuildEndCredits() { BuildEndCreditsParts(); }
	static void BuildEndGame() { BuildEndGameParts(); }

	// Each area fills its parts in its own file (Scenes/*.cs).
	static partial void BuildMainMenuParts(GameObject uiCamera);   // Scenes/Menus.cs: the other menus
	static partial void BuildGameMenuParts();                      // Scenes/Menus.cs: pause, exit, dead, end menus
	static partial void BuildEndCreditsParts();                    // Scenes/Progress.cs
	static partial void BuildEndGameParts();                       // Scenes/Menus.cs
	static partial void BuildWorldGenParts();                      // Scenes/World.cs
	static partial void BuildWorldParts();                         // Scenes/World.cs: managers, terrain, island
	static partial void BuildPlayerParts();                        // Scenes/Player.cs: P_PlayerSystem with the main camera
	static partial void BuildSkyParts();                           // Scenes/Sky.cs
	static partial void BuildHudParts();                           // Scenes/Player.cs: the HUD
	static partial void BuildInventoryParts();                     // Scenes/Inventory.cs
	static partial void BuildProgressParts();                      // Scenes/Progress.cs
	static partial void BuildBotParts();                           // Scenes/Bots.cs
}
