// The game scene's player: "P_PlayerSystem" (the UFPS motor and camera, health, vitality, the survival monitors,
// the equipment controller with its "NoWeapon" hands, its character) and the HUD beside the UI camera, with the objects the
// player's scripts find by name ("crosshair", "Indicator-*", "PlayerHud", "FPSCamera", "MainCamera", "WeaponCamera").
// The view: "FPSCamera" (the UFPS look) holds the scene's main camera "MainCamera" (the image effects, the under-water
// view, the TrackIR head look), which holds "WeaponCamera" (the screen effects, the binoculars' vignette).
using UnityEngine;
using TrackIRUnity;

public static partial class SceneSetup
{
	// The UFPS weapons shown in the hands, named as the equipment controller and C_FPSPlayer look them up.
	static readonly string[] s_PlayerFPSWeaponNames = { "equip_b_1rifle", "equip_c_2shotgun", "equip_i_8revolver", "equip_p_15blunderbuss" };

	// A HUD label: an EZ GUI text with the renderer its colour is set on.
	static SpriteText HudLabel(string name, GameObject parent)
	{
		return Quad(name, parent).AddComponent<SpriteText>();
	}

	static partial void BuildPlayerParts()
	{
		// The camera is made first: its UFPS look runs before the player's LateUpdate, which rolls it for the lean
		// (the order Unity's script execution order gives them in the game).
		GameObject fpsCamera = Obj("FPSCamera", null, typeof(Camera), typeof(vp_FPSCamera), typeof(AudioSource),
			typeof(AudioChorusFilter));
		GameObject player = s_PlayerSystem = Obj("P_PlayerSystem", null,
			typeof(CharacterController), typeof(vp_FPSController), typeof(C_FPSPlayer), typeof(AudioSource),
			typeof(C_CharacterHealth), typeof(C_CharacterVitality), typeof(C_BleedMonitor), typeof(C_StarvingMonitor),
			typeof(C_TrappedMonitor), typeof(C_WastedMonitor), typeof(C_UnderWaterMonitor), typeof(C_Swimming),
			typeof(C_DamageEffects), typeof(C_DeathMonitor), typeof(C_PlayerFootSteps), typeof(C_PlayerStealthMonitor),
			typeof(C_PlayerEquipmentController), typeof(C_Character));
		player.tag = "Player";
		player.GetComponent<C_Character>().m_Faction = C_Character.EnumFaction.Player;   // what the bots see and the traps catch
		player.transform.position = new Vector3(0.0f, 50.0f, 0.0f);

		// The view: the UFPS camera; in it the main camera with the underwater fog and vignette; in that the weapon
		// camera with the screen effects.
		fpsCamera.transform.parent = player.transform;
		fpsCamera.transform.localPosition = new Vector3(0.0f, 0.6f, 0.0f);
		fpsCamera.GetComponent<AudioChorusFilter>().enabled = false;
		// The TrackIR head look turns the main camera inside the UFPS camera's look.
		GameObject mainCamera = Obj("MainCamera", fpsCamera, typeof(Camera), typeof(SSAOEffectDepthCutoff), typeof(Vignetting), typeof(C_UnderWaterFX),
			typeof(FreeLookHandler), typeof(C_TrackIRCamera));
		mainCamera.tag = "MainCamera";
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.GetComponent<Vignetting>().enabled = false;
		mainCamera.GetComponent<C_UnderWaterFX>().m_UnderWaterFogColor = new Color(0.1f, 0.25f, 0.3f, 1.0f);
		GameObject weaponCamera = Obj("WeaponCamera", mainCamera, typeof(Camera), typeof(C_Dream), typeof(C_Wiggle), typeof(GrayscaleEffect),
			typeof(C_InjuryToCamFX), typeof(Vignetting));
		weaponCamera.transform.localPosition = Vector3.zero;
		weaponCamera.GetComponent<C_Dream>().enabled = false;
		weaponCamera.GetComponent<C_Wiggle>().enabled = false;
		weaponCamera.GetComponent<Vignetting>().enabled = false;
		foreach (string weaponName in s_PlayerFPSWeaponNames)
		{
			GameObject weapon = Obj(weaponName, fpsCamera, typeof(vp_FPSWeapon), typeof(vp_FPSShooter));
			weapon.SetActive(false);
		}

		// The hands: held when no slot is chosen.
		Obj(C_PlayerEquipmentController.NO_WEAPON, player, typeof(C_EquippableItem));

		C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
		C_FPSPlayer fpsPlayer = player.GetComponent<C_FPSPlayer>();
		fpsPlayer.m_CrouchEyeHeight = 0.3f;
		player.GetComponent<C_StarvingMonitor>().m_pCharacterVitality = player.GetComponent<C_CharacterVitality>();
		player.GetComponent<C_TrappedMonitor>().m_pvp_FPSCamera = fpsCamera.GetComponent<vp_FPSCamera>();
		player.GetComponent<C_DamageEffects>().FPSCamera = fpsCamera;
		player.GetComponent<C_UnderWaterMonitor>().m_pCamera = fpsCamera.transform;
		player.GetComponent<C_Swimming>().FPSCamera = fpsCamera;

		C_DeathMonitor death = player.GetComponent<C_DeathMonitor>();
		death.CharacterHealth = health;
		death.m_pvp_FPSController = player.GetComponent<vp_FPSController>();
		death.m_pC_FPSPlayer = fpsPlayer;
		death.m_pPlayerEquipmentController = player.GetComponent<C_PlayerEquipmentController>();
		death.m_pvp_FPSCamera = fpsCamera.GetComponent<vp_FPSCamera>();
		death.m_pCam = fpsCamera;
		death.m_pAudioSource = fpsCamera.GetComponent<AudioSource>();
		death.m_pAudioSource.clip = BlankClip("HeartBeat", 0.1f);
		death.m_DeathTrumpet = BlankClip("DeathTrumpet", 0.1f);

		C_InjuryToCamFX injury = weaponCamera.GetComponent<C_InjuryToCamFX>();
		injury.CharacterHealth = health;
		injury.m_pGrayscaleEffect = weaponCamera.GetComponent<GrayscaleEffect>();
		injury.m_pC_FPSPlayer = fpsPlayer;

		mainCamera.GetComponent<C_TrackIRCamera>().leanablePlayer = fpsPlayer;

		// Footsteps: grass, rock, sand, mud ... and under water (8); walking plays 0-4, running 5-9.
		C_PlayerFootSteps steps = player.GetComponent<C_PlayerFootSteps>();
		steps.m_AudioArrays = new C_AudioArray[9];
		for (int i = 0; i < steps.m_AudioArrays.Length; i++)
		{
			steps.m_AudioArrays[i] = new C_AudioArray { m_Clips = new AudioClip[10] };
			for (int j = 0; j < 10; j++) steps.m_AudioArrays[i].m_Clips[j] = BlankClip("Step" + i + "_" + j, 0.1f);
		}

		C_PlayerStealthMonitor stealth = player.GetComponent<C_PlayerStealthMonitor>();
		stealth.m_MovingVisibilty = 10.0f;
		stealth.m_RunningVisibilty = 20.0f;
		stealth.m_CrouchModifier = 1.5f;
		stealth.m_CrouchAddValue = 10.0f;
		stealth.m_TooHighForCover = 2.0f;
		stealth.m_DetailCoverLevel = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
	}

	static partial void BuildHudParts()
	{
		GameObject player = s_PlayerSystem;
		GameObject fpsCamera = player.transform.Find("FPSCamera").gameObject;

		// The HUD sits beside the UI camera (it finds "UiCamera" among its parent's children).
		GameObject ui = Obj("P_UI", null);
		s_UiCamera.transform.parent = ui.transform;

		GameObject hud = Obj("PlayerHud", ui, typeof(C_HudUiManager));
		C_HudUiManager manager = hud.GetComponent<C_HudUiManager>();
		manager.PlayerFacingTransform = fpsCamera.transform;
		manager.HealthLabel = HudLabel("HealthLabel", hud);
		manager.VitalityLabel = HudLabel("VitalityLabel", hud);
		manager.LoadedLabel = HudLabel("LoadedLabel", hud);
		manager.AmmoInBagLabel = HudLabel("AmmoInBagLabel", hud);
		manager.m_pErrorLabel = HudLabel("ErrorLabel", hud);
		manager.CharacterHealth = player.GetComponent<C_CharacterHealth>();
		manager.CharacterVitality = player.GetComponent<C_CharacterVitality>();
		manager.PlayerEquipmentController = player.GetComponent<C_PlayerEquipmentController>();
		manager.m_pVisCircle = Quad("VisCircle", hud);
		manager.m_VisLevelTextures = new Texture2D[5];
		for (int i = 0; i < 5; i++) manager.m_VisLevelTextures[i] = new Texture2D(4, 4) { name = "VisLevel" + i };
		manager.m_pEye = Quad("Eye", hud);
		manager.m_EyeNormal = BlankMaterial("M_EyeNormal");
		manager.m_EyeSpike = BlankMaterial("M_EyeSpike");
		manager.m_pHeldItem = Quad("HeldItem", hud).renderer;
		manager.m_HeldMaterials = new Material[] { BlankMaterial("M_HeldNoWeapon") };
		manager.m_pDamageLeft = Quad("DamageLeft", hud);
		manager.m_pDamageRight = Quad("DamageRight", hud);
		manager.m_pDamageUp = Quad("DamageUp", hud);
		manager.m_pDamageDown = Quad("DamageDown", hud);
		manager.m_pCrossHair = Quad("crosshair", hud);
		player.GetComponent<C_FPSPlayer>().m_pCrossHair = manager.m_pCrossHair;
		manager.m_CrossHairNormal = new Texture2D(4, 4) { name = "CrossHairNormal" };
		manager.m_CrossHairInteract = new Texture2D(4, 4) { name = "CrossHairInteract" };

		foreach (string indicator in new[] { "Indicator-bleeding", "Indicator-starving", "Indicator-trapped", "Indicator-talisman" })
			Quad(indicator, hud).renderer.enabled = false;

		GameObject notification = Obj("P_Notification", hud, typeof(C_Notification));
		notification.GetComponent<C_Notification>().m_pLabel = HudLabel("NotificationLabel", notification);

		GameObject indicators = Obj("P_BotIndicators", hud, typeof(C_BotIndicators));
		C_BotIndicators bots = indicators.GetComponent<C_BotIndicators>();
		bots.m_pFPSCam = fpsCamera.transform.Find("MainCamera").GetComponent<Camera>();
		bots.m_pUICam = s_UiCamera.GetComponent<Camera>();
		bots.m_pIndicatorSpritePrefab = Prefab("P_BotIndicatorSprite", HudStateSprite);

		GameObject compass = Obj("P_Compass", hud, typeof(C_CompassPoints));
		Quad("CompassPoints", compass);
		compass.GetComponent<C_CompassPoints>().m_pPointerPrefab = Prefab("P_CompassPointer", HudStateSprite);
	}

	// An EZ GUI state sprite (NPC state icons, compass pointers): a toggle with its renderer and a collider.
	static void HudStateSprite(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		go.AddComponent<UIStateToggleBtn>().stateCount = 8;
		go.AddComponent<BoxCollider>();
	}
}
