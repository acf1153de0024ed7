// The game scene's progress parts: the stone that takes the fragments back (with its pie display), the fragment counts
// and the text reader that shows tips, letters, books and plaques; the progress manager (with the fragment caches it
// drops) and the voice-over manager, which live on the persistent "P_Persist" (SceneSetup.PersistPrefab); and the
// _EndCredits level that the last fragment leads to.
using UnityEngine;

public static partial class SceneSetup
{
	internal static readonly string[] s_FragmentNames = { "TeleportPeice4x4", "TeleportPeice2x2", "TeleportPeice1x2", "TeleportPeice1x1" };

	// The persistent managers, children of the P_Persist prefab: progress and voice-over.
	static void ProgressManagers(GameObject persist)
	{
		// The progress manager and what it instantiates; a full cache is guarded (the NPC manager sends squads to it).
		C_ProgressManager progress = Obj("P_ProgressManager", persist, typeof(C_ProgressManager)).GetComponent<C_ProgressManager>();
		// A cache's inventory is not the island's loot: the caches are saved with their contents on their own (TeleCaches).
		progress.m_pTeleportCacheFull = Prefab("P_TelePeiceHolderFull", go =>
		{
			go.AddComponent<C_Inventory>().m_RegisterLootToSave = false;
			C_InventoryFillerTeleBit filler = go.AddComponent<C_InventoryFillerTeleBit>();
			filler.m_PeiceArray = new C_PickupItem[s_FragmentNames.Length];
			for (int i = 0; i < s_FragmentNames.Length; i++) filler.m_PeiceArray[i] = ItemPrefab(s_FragmentNames[i]);   // Scenes/Inventory.cs
			go.AddComponent<BoxCollider>();
			go.AddComponent<C_GuardableItem>();
		});
		progress.m_pTeleportCacheEmpty = Prefab("P_TelePeiceHolderEmpty", go =>
		{
			go.AddComponent<C_Inventory>().m_RegisterLootToSave = false;
			go.AddComponent<BoxCollider>();
		});
		progress.m_pEndGameStone = Prefab("P_EndGameStone", ProgressEndGameStone);
		progress.m_pEndGameBurst = ProgressBurstPrefab("P_EndGameBurst");
		progress.m_pEndGameBurst1 = ProgressBurstPrefab("P_EndGameBurst1");
		progress.m_ToolTipPrefab = Prefab("P_ToolTip", ProgressToolTip);
		// No fragment is dropped where the player can't stand: in the water (there Interact is ignored) of the sea, the boats'
		// cells, the shore's wet edge, the lakes and the canals (cut under the sea level, C_WorldMaps).
		progress.m_BannedFragRegions = new[] { "Sea", "BoatN", "BoatS", "BoatE", "BoatW", "Shore", "Lake", "Canal", "IndCanal" };

		// The voice-over: one clip per event for each voice, the four "returned a fragment" clips last.
		GameObject vo = Obj("P_VoiceOverManager", persist, typeof(AudioSource), typeof(C_VoiceOverManager));
		C_VoiceOverManager voice = vo.GetComponent<C_VoiceOverManager>();
		voice.m_pAudioSource = vo.GetComponent<AudioSource>();
		int numClips = (int)VoEvents.m_ReturnToFrag1 + 4;
		voice.m_MaleClips = new AudioClip[numClips];
		voice.m_FemaleClips = new AudioClip[numClips];
		for (int i = 0; i < numClips; i++)
		{
			voice.m_MaleClips[i] = BlankClip("VoMale" + i, 1f);
			voice.m_FemaleClips[i] = BlankClip("VoFemale" + i, 1f);
		}
	}

	static partial void BuildProgressParts()
	{
		// God hides the game's UI for the ending (and holds the cheats); the scene has one.
		bool hasGod = false;
		foreach (GameObject root in s_SceneRoots) if (root.GetComponent<God>() != null) hasGod = true;
		if (!hasGod) Obj("God", null, typeof(God));

		// The stone's panel (the inventory's loot panel, Scenes/Inventory.cs) saves the game from its SaveProgress button, by
		// the pie of the stone circle (which comes with the centre island's BaseCamp region: ProgressStoneCircle, below).
		C_TeleportInvDisplay pieDisplay = Prefab("P_StoneCircle", ProgressStoneCircle).GetComponentsInChildren<C_TeleportInvDisplay>(true)[0];
		foreach (InventoryPanelManager panel in s_UiCamera.GetComponentsInChildren<InventoryPanelManager>(true))
			if (panel.m_pSaveProgressButton != null)
			{
				UIButton save = panel.m_pSaveProgressButton.GetComponentsInChildren<UIButton>(true)[0];
				save.scriptWithMethodToInvoke = pieDisplay;
				save.methodToInvoke = "SaveQuickSave";
			}
		// In the game scene, the wisp: it tours spots about the island's middle (by the centre island's stone circle), then
		// circles the middle a while and rises away.
		if (s_PlayerSystem != null)
		{
			Vector3 middle = new Vector3(s_WorldSize / 2, 0f, s_WorldSize / 2);
			GameObject wispObj = Quad("P_Wisp", null);
			wispObj.transform.position = middle + new Vector3(0f, 10f, 0f);
			C_Wisp wisp = wispObj.AddComponent<C_Wisp>();
			wisp.m_WingL = Quad("WingL", wispObj).transform;
			wisp.m_WingR = Quad("WingR", wispObj).transform;
			wisp.m_TargetObject = wispObj;
			wisp.m_Destination = middle;
			wisp.m_NumVistSpots = 3;
			wisp.m_Speed = 8f;
			wisp.m_FlapSpeed = 5f;
		}

		// The fragment counts, on the map screen (Scenes/World.cs): they refresh as the map opens, and are woken with the scene
		// (the map hides them at its start) to be refreshed as fragments move.
		GameObject map = s_PlayerSystem != null ? s_UiCamera.transform.Find("P_MenuMapRead/Holder").gameObject : null;
		C_TelePeicesDisplay counts = Obj("P_TelePeicesDisplay", map, typeof(C_TelePeicesDisplay)).GetComponent<C_TelePeicesDisplay>();
		counts.m_pReturned = Text<SpriteText>("Returned", counts.gameObject);
		counts.m_pRemaining = Text<SpriteText>("Remaining", counts.gameObject);
		counts.m_pHeld = Text<SpriteText>("Held", counts.gameObject);
		counts.m_pLocal = Text<SpriteText>("Local", counts.gameObject);
		counts.m_pFragsN = Text<SpriteText>("FragsN", counts.gameObject);
		counts.m_pFragsS = Text<SpriteText>("FragsS", counts.gameObject);
		counts.m_pFragsW = Text<SpriteText>("FragsW", counts.gameObject);
		counts.m_pFragsE = Text<SpriteText>("FragsE", counts.gameObject);
		counts.m_pFragsC = Text<SpriteText>("FragsC", counts.gameObject);
		counts.m_pHighlightN = Quad("HighlightN", counts.gameObject).renderer;
		counts.m_pHighlightS = Quad("HighlightS", counts.gameObject).renderer;
		counts.m_pHighlightW = Quad("HighlightW", counts.gameObject).renderer;
		counts.m_pHighlightE = Quad("HighlightE", counts.gameObject).renderer;
		counts.m_pHighlightC = Quad("HighlightC", counts.gameObject).renderer;
		counts.m_CounterTextures = new Texture[10];
		for (int i = 0; i < 10; i++) counts.m_CounterTextures[i] = new Texture2D(4, 4) { name = "Counter" + i };
		if (s_PlayerSystem != null) counts.m_pPlayerInv = s_PlayerSystem.GetComponent<C_Inventory>();

		// The text reader: a framed window with a text field, over the game.
		GameObject readerObj = Obj("P_MenuTextReader", s_UiCamera, typeof(C_MenuTextReader));
		C_MenuTextReader reader = readerObj.GetComponent<C_MenuTextReader>();
		GameObject holder = Obj("Holder", readerObj);
		holder.AddComponent<C_MenuFrameSpawner>().m_pFrameMaker = ProgressFrameMaker();
		reader.m_pTextField = Text<SpriteText>("Text", holder);
		reader.m_pTextField.transform.localPosition = new Vector3(-4f, 3f, 0f);
		reader.m_TextAssetsLetters = ProgressTexts("Letter", 24);
		reader.m_TextAssetsBooks = ProgressTexts("Book", 24);
		reader.m_TextAssetsPlaques = ProgressTexts("Plaque", 5);
		reader.m_TextAssetsTips = ProgressTexts("Tip", 5);
	}

	static partial void BuildEndCreditsParts()
	{
		// The credits roll over the stone, the camera shaking as it lights up; then the end screen.
		GameObject cam = MainCamera();
		cam.AddComponent<C_EndGameCamShake>();
		ScreenFader();
		GameObject stone = Obj("P_EndGameStone", null);
		ProgressEndGameStone(stone);
		stone.transform.position = new Vector3(0f, 0f, 10f);

		GameObject credits = Obj("P_MenuCredits", null, typeof(C_MenuCredits));
		// The credits' text rolls up the screen.
		C_CubemOve roll = Text<SpriteText>("CreditsText", credits).gameObject.AddComponent<C_CubemOve>();
		roll.transform.localPosition = new Vector3(0f, -6f, 10f);
		roll.Mover = Vector3.up;
		roll.speed = 0.5f;
		UIButton next = Obj("Button-Continue", credits, typeof(UIButton)).GetComponent<UIButton>();
		next.scriptWithMethodToInvoke = credits.GetComponent<C_MenuCredits>();
		next.methodToInvoke = "GoToEndGameScreen";
	}

	// ---- placeholders ----

	// The stone circle where fragments are returned: the BaseCamp region's own (its ambient object, Scenes/World.cs), which
	// the region lays at its centre on the ground as the island loads, so it stands at the centre island's middle. The
	// stone's pie shows the fragments, turned to the player. It stays when emptied.
	static void ProgressStoneCircle(GameObject circle)
	{
		circle.AddComponent<AudioSource>().clip = BlankClip("StoneCircleAmbient", 4f);
		GameObject stone = Obj("P_TelePeiceDeposit(Clone)", circle, typeof(C_Inventory), typeof(C_TeleportPeiceEater), typeof(BoxCollider));
		stone.GetComponent<C_Inventory>().m_DestroyOnEmpty = false;
		stone.GetComponent<C_Inventory>().m_RegisterLootToSave = false;   // not the island's loot (the generation scene has no stone)
		stone.GetComponent<BoxCollider>().size = new Vector3(3f, 4f, 3f);   // the stones, set 2 m into the ground
		GameObject pie = Quad("P_TeleportInvDisplay", stone);
		pie.transform.localPosition = new Vector3(0f, 3f, 0f);
		pie.AddComponent<AudioSource>().clip = BlankClip("FragmentReturned", 1f);
		pie.AddComponent<C_FaceCamera>();
		C_TeleportInvDisplay pieDisplay = pie.AddComponent<C_TeleportInvDisplay>();
		pieDisplay.m_pParticles = Obj("Particles", pie, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		pieDisplay.m_pFadePeiceMat = Quad("FadePeice", pie);
		pieDisplay.m_pBGTiles = Quad("BGTiles", pie).renderer;
		GameObject circleTip = Obj("CircleTooltip", circle);
		ProgressToolTip(circleTip);
		circleTip.transform.localPosition = new Vector3(0f, 4f, 0f);
	}

	static void ProgressEndGameStone(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		C_EndGameStone stone = go.AddComponent<C_EndGameStone>();
		stone.m_pLight = Obj("Light", go, typeof(Light)).GetComponent<Light>();
		stone.m_pParticles = new ParticleSystem[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject p = Quad("Particles" + i, go);
			stone.m_pParticles[i] = p.AddComponent<ParticleSystem>();
		}
	}

	// An in-world tooltip: a bouncing label that faces the camera.
	static void ProgressToolTip(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		go.AddComponent<SpriteText>();
		go.AddComponent<C_InWorldToolTip>().m_Color = Color.white;
	}

	static GameObject ProgressBurstPrefab(string name)
	{
		return Prefab(name, go =>
		{
			go.AddComponent<ParticleSystem>();
			go.AddComponent<KillMe>().TimeTilDeath = 5f;
		});
	}

	internal static GameObject ProgressFrameMaker()
	{
		return Prefab("P_MenuFrameMaker", go =>
		{
			C_MenuFrameBuilder frame = go.AddComponent<C_MenuFrameBuilder>();
			frame.m_pMenuTitle = Obj("Title", go, typeof(SpriteText));
		});
	}

	static TextAsset[] ProgressTexts(string kind, int count)
	{
		TextAsset[] texts = new TextAsset[count];
		for (int i = 0; i < count; i++) texts[i] = new TextAsset(kind + " text " + i) { name = kind + " " + i };
		return texts;
	}
}
