// The bots' parts of the game scene: the NPC manager with its release stages, and the bot prefabs as the game's
// prefabs hold them (the poacher and the squire here; the other creatures' prefabs come from Scenes/Creatures.cs).
// A bot: a character controller with the A* seeker and navigator, the brain (C_BotAICore) and its priority states,
// the aggro list, ears, health, gear; children "Model" (Animator, footsteps, the bones with the gun anchor and the
// head), "Eye", "HeadCollider" (the bark source), "debug-text" and the indicator's anchor.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneSetup
{
	// The Animator's layers that the states and the brain name (C_BotAnimManager weighs them by name).
	static readonly string[] s_BotAnimLayers =
	{
		"Base Layer", "Anim_General", "Anim_Idle", "Anim_Walk", "Anim_Run", "Anim_Aim", "Anim_Search",
		"Anim_SearchHand", "Anim_Reload", "Anim_CheckWatch", "Anim_Wave", "Anim_Casual", "Anim_Barking"
	};

	static partial void BuildBotParts()
	{
		NPCManager();
	}

	// Scenes/Creatures.cs: the hunters' squad, dog, rider, landowner, scarecrow, sea monster and balloon prefabs on the manager.
	static partial void BuildCreaturePrefabs(C_NPCManager manager);

	/// <summary>"P_NPCManager": the release stages (by minutes played or fragments returned), where each kind
	/// spawns, and the bot prefabs.</summary>
	public static C_NPCManager NPCManager()
	{
		C_NPCManager manager = Obj("P_NPCManager", null, typeof(C_NPCManager)).GetComponent<C_NPCManager>();
		// the island's middle, over the ground: what finds no region to spawn in is dropped here
		manager.transform.position = new Vector3(s_WorldSize / 2, kWorldHeight, s_WorldSize / 2);
		manager.m_DefaultReleaseStages = new S_NPCStage[]
		{
			Stage(0, 0, 2, 0, 2, 1, 2, 0, false),
			Stage(5, 1, 4, 0, 3, 2, 3, 1, false),
			Stage(10, 2, 6, 3, 3, 3, 3, 2, true),
			Stage(20, 3, 10, 5, 3, 3, 3, 2, true),
		};
		manager.m_ReleaseStages = manager.m_DefaultReleaseStages;
		manager.m_ItemsToGuard = new C_PickupItem[0];
		// (with the fields, so that every island has some: with none the squads drop at the manager's own place, off the island)
		manager.m_RegionTypesToSpawnSquadIn = new List<string> { "Road", "Village", "VillageIndustrial", "HedgedField", "WalledField", "FencedField" };
		manager.m_RegionTypesToSpawnSquireIn = new List<string> { "Village", "Keep" };
		manager.m_RegionTypesToSpawnScareCrowIn = new List<string> { "WalledField", "HedgedField" };
		manager.m_RegionTypesToSpawnPoacherIn = new List<string> { "Forest", "DecidForest", "Copse" };
		manager.m_RegionTypesToSpawnRiderIn = new List<string> { "Road" };
		manager.m_RegionTypesToSpawnLandownerIn = new List<string> { "Keep" };
		manager.m_pPoacherPrefab = PoacherPrefab();
		manager.m_pSquirePrefab = SquirePrefab();
		BuildCreaturePrefabs(manager);
		return manager;
	}

	static S_NPCStage Stage(int afterMinutes, int frags, int botsPerFaction, int dogs, int squires, int scarecrows, int poachers, int riders, bool landowner)
	{
		return new S_NPCStage
		{
			m_AfterTime = afterMinutes, m_FragCountTrigger = frags, m_DesiredBotsPerFaction = botsPerFaction,
			m_MinSquadSize = 1, m_MaxSquadSize = 3, m_PatrolIdleAtHubTime = 10, m_DesiredNumDogs = dogs,
			m_DesiredNumGuardedPeices = 1, m_DesiredNumGuardedDoors = 2, m_DesiredNumSquires = squires,
			m_DesiredNumScareCrows = scarecrows, m_DesiredNumPoachers = poachers, m_DesiredNumRiders = riders,
			m_HasBalloon = false, m_HasLandowner = landowner,
		};
	}

	/// <summary>The poacher: patrols its region laying man-traps, shoots what its traps catch, investigates sounds,
	/// attacks, hunts and searches, and keeps to its leash.</summary>
	public static GameObject PoacherPrefab()
	{
		return Prefab("P_Poacher", root =>
		{
			Transform gunAnchor;
			GameObject model = ShooterBody(root, C_Character.EnumFaction.Poacher, out gunAnchor);

			AI_PoacherIdle idle = root.AddComponent<AI_PoacherIdle>();
			idle.m_ViewAndMotion = BotMotion("Anim_Idle", 12, 40, 0);
			AI_PoacherPatrol patrol = root.AddComponent<AI_PoacherPatrol>();
			patrol.m_ViewAndMotion = BotMotion("Anim_Walk", 15, 45, 1.5f);
			patrol.m_IdlePause = 6;
			patrol.m_IdleChance = 50;
			patrol.m_pMantrapPrefab = ManTrapPrefab();
			AI_PoacherInvestigate investigate = root.AddComponent<AI_PoacherInvestigate>();
			investigate.m_ViewAndMotion = BotMotion("Anim_Search", 18, 50, 2);
			investigate.m_IgnoreSoundsFrom = new int[] { (int)C_AudioBroadcaster.TYPE.Raven, (int)C_AudioBroadcaster.TYPE.HunterFootstep };
			AI_PoacherAttack attack = root.AddComponent<AI_PoacherAttack>();
			attack.m_ViewAndMotion = BotMotion("Anim_Aim", 25, 60, 2.5f);
			attack.GunPrefab = BotGunPrefab();
			attack.gunModelParent = gunAnchor;
			attack.ReloadAnimationName = "Anim_Reload";
			AI_PoacherHunt hunt = root.AddComponent<AI_PoacherHunt>();
			hunt.m_ViewAndMotion = BotMotion("Anim_Run", 20, 50, 4);
			hunt.m_RunSpeed = 5;
			AI_PoacherSearch search = root.AddComponent<AI_PoacherSearch>();
			search.m_ViewAndMotion = BotMotion("Anim_Search", 18, 50, 2);
			AI_PoacherLeash leash = root.AddComponent<AI_PoacherLeash>();
			leash.m_ViewAndMotion = BotMotion("Anim_Walk", 15, 45, 2);
			leash.m_LeashDist = 40;
			leash.m_LeashMargin = 10;
			attack.m_pAI_PoacherLeash = hunt.m_pAI_PoacherLeash = investigate.m_pAI_PoacherLeash = search.m_pAI_PoacherLeash = leash;
			investigate.m_pAI_PoacherAttack = attack;

			C_PoacherGear gear = root.AddComponent<C_PoacherGear>();
			gear.m_pModel = model;
			gear.m_HatAnchor = Quad("HatAnchor", model.transform.Find("Armature/Hips/Spine/Head").gameObject);
			gear.m_TacheAnchor = Quad("TacheAnchor", gear.m_HatAnchor.transform.parent.gameObject);
			gear.m_Hats = new Mesh[] { new Mesh { name = "Hat_Flat" }, new Mesh { name = "Hat_Deer" } };
			gear.m_HatMats = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
			gear.m_Taches = new Mesh[] { new Mesh { name = "Tache" } };
			gear.m_DieSounds = new List<AudioClip> { BlankClip("PoacherDie", 0.1f) };
			gear.m_RagDollPrefab = ShooterRagdoll("P_PoacherRagdoll");
		});
	}

	/// <summary>The squire: idles and patrols its village, waves at the player; turns hostile when hurt or when it
	/// sees the player looting, then fights like the poacher.</summary>
	public static GameObject SquirePrefab()
	{
		return Prefab("P_Squire", root =>
		{
			Transform gunAnchor;
			GameObject model = ShooterBody(root, C_Character.EnumFaction.Squire, out gunAnchor);

			AI_SquireIdle idle = root.AddComponent<AI_SquireIdle>();
			idle.m_ViewAndMotion = BotMotion("Anim_Idle", 12, 40, 0);
			AI_SquirePatrol patrol = root.AddComponent<AI_SquirePatrol>();
			patrol.m_ViewAndMotion = BotMotion("Anim_Walk", 15, 45, 1.5f);
			patrol.m_IdlePause = 6;
			patrol.m_IdleChance = 50;
			patrol.m_WaveCooldownPeriod = 20;
			AI_SquireInvestigate investigate = root.AddComponent<AI_SquireInvestigate>();
			investigate.m_ViewAndMotion = BotMotion("Anim_Search", 18, 50, 2);
			investigate.m_IgnoreSoundsFrom = new int[] { (int)C_AudioBroadcaster.TYPE.Raven, (int)C_AudioBroadcaster.TYPE.HunterFootstep };
			AI_SquireAttack attack = root.AddComponent<AI_SquireAttack>();
			attack.m_ViewAndMotion = BotMotion("Anim_Aim", 25, 60, 2.5f);
			attack.GunPrefab = BotGunPrefab();
			attack.gunModelParent = gunAnchor;
			attack.ReloadAnimationName = "Anim_Reload";
			attack.m_AngryTimeLength = 60;
			AI_SquireHunt hunt = root.AddComponent<AI_SquireHunt>();
			hunt.m_ViewAndMotion = BotMotion("Anim_Run", 20, 50, 4);
			hunt.m_RunSpeed = 5;
			AI_SquireSearch search = root.AddComponent<AI_SquireSearch>();
			search.m_ViewAndMotion = BotMotion("Anim_Search", 18, 50, 2);
			AI_SquireLeash leash = root.AddComponent<AI_SquireLeash>();
			leash.m_ViewAndMotion = BotMotion("Anim_Walk", 15, 45, 2);
			leash.m_LeashDist = 40;
			leash.m_LeashMargin = 10;
			attack.m_pAI_SquireLeash = hunt.m_pAI_SquireLeash = investigate.m_pAI_SquireLeash = search.m_pAI_SquireLeash = leash;

			C_SquireGear gear = root.AddComponent<C_SquireGear>();
			gear.m_pModel = model;
			gear.m_DieSounds = new List<AudioClip> { BlankClip("SquireDie", 0.1f) };
			gear.m_RagDollPrefab = ShooterRagdoll("P_SquireRagdoll");
		});
	}

	// The parts every bot has; returns its model, with the gun anchor on the right hand.
	static GameObject ShooterBody(GameObject root, int faction, out Transform gunAnchor)
	{
		CharacterController controller = root.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.4f;
		controller.height = 2;
		root.AddComponent<Seeker>();
		root.AddComponent<C_BotNavigator>();
		root.AddComponent<C_BotAnimManager>();
		C_Character character = root.AddComponent<C_Character>();
		character.m_Faction = faction;
		C_BotAICore brain = root.AddComponent<C_BotAICore>();
		root.AddComponent<C_BotAggroList>();
		root.AddComponent<C_AudioReceiver>().AudioVolumeThreshold = 0.5f;
		root.AddComponent<AudioSource>();						// the blather
		root.AddComponent<C_CharacterHealth>();
		C_CoverToPlayer cover = root.AddComponent<C_CoverToPlayer>();
		cover.m_DetailCoverLevel = new float[] { 1, 0.5f, 0.5f, 0.25f };

		GameObject model = ShooterModel(root, "Model");
		model.AddComponent<Animator>().runtimeAnimatorController = BotAnimatorController();
		model.AddComponent<AudioSource>();
		C_BotFootsteps footsteps = model.AddComponent<C_BotFootsteps>();
		footsteps.m_BotAudioArrays = new C_BotAudioArray[] { new C_BotAudioArray { m_BotClips = new AudioClip[] { BlankClip("BotStep", 0.1f) } } };
		Transform head = model.transform.Find("Armature/Hips/Spine/Head");
		gunAnchor = model.transform.Find("Armature/Hips/Spine/RightHand/GunAnchor");

		GameObject eye = Obj("Eye", root);
		eye.transform.localPosition = new Vector3(0, 1.7f, 0.1f);
		brain.m_EyeTransform = eye.transform;
		brain.m_ViewConeDistance = 15;
		brain.m_ViewConeAngleInDegrees = 45;

		GameObject headCollider = Obj("HeadCollider", root, typeof(SphereCollider), typeof(AudioSource), typeof(C_HeadCollider));
		headCollider.GetComponent<SphereCollider>().radius = 0.2f;
		headCollider.GetComponent<SphereCollider>().isTrigger = true;   // hit by shots and sight rays; the bot's own capsule doesn't stand on it
		headCollider.transform.localPosition = new Vector3(0, 1.7f, 0);
		headCollider.GetComponent<C_HeadCollider>().m_pHeadTransform = head;

		GameObject debugText = Obj("debug-text", root, typeof(TextMesh), typeof(MeshRenderer));
		debugText.transform.localPosition = new Vector3(0, 2.4f, 0);
		debugText.renderer.material = new Material(Shader.Find("GUI/Text Shader"));
		debugText.renderer.enabled = false;

		GameObject indicator = Obj("StateIndicatorPos", root);
		indicator.transform.localPosition = new Vector3(0, 2.2f, 0);
		character.m_StateIndicatorPos = indicator.transform;
		return model;
	}

	// A model's bones, by the names the gear and the ragdoll copy look up.
	static GameObject ShooterModel(GameObject parent, string name)
	{
		GameObject model = Obj(name, parent);
		GameObject hips = Obj("Hips", Obj("Armature", model));
		hips.transform.localPosition = new Vector3(0, 1, 0);
		GameObject spine = Obj("Spine", hips);
		spine.transform.localPosition = new Vector3(0, 0.3f, 0);
		Obj("Head", spine).transform.localPosition = new Vector3(0, 0.4f, 0);
		GameObject hand = Obj("RightHand", spine);
		hand.transform.localPosition = new Vector3(0.3f, 0, 0.2f);
		Obj("GunAnchor", hand);
		return model;
	}

	static RuntimeAnimatorController BotAnimatorController()
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "BotAnimator" };
		controller.layerNames = s_BotAnimLayers;
		controller.layerClips = new AnimationClip[s_BotAnimLayers.Length];
		for (int i = 0; i < s_BotAnimLayers.Length; i++)
		{
			controller.layerClips[i] = new AnimationClip { name = s_BotAnimLayers[i] };
		}
		return controller;
	}

	static C_ViewAndMotion BotMotion(string animLayer, float viewDistance, float viewAngle, float speed)
	{
		return new C_ViewAndMotion
		{
			m_AnimLayer = animLayer, m_ViewConeDistance = viewDistance, m_ViewConeAngleInDegrees = viewAngle,
			m_Speed = speed, m_Acceleration = 4, m_TurnSpeed = 4, m_PathNodeHug = 1, m_AnimSpeed = 1,
		};
	}

	static GameObject ShooterRagdoll(string name)
	{
		return Prefab(name, root => ShooterModel(root, "Model"));
	}

	/// <summary>The bots' rifle: a hit-scan gun with a two-round clip, shown in the hand by its model.</summary>
	public static C_Gun BotGunPrefab()
	{
		return Prefab("P_BotRifle", root =>
		{
			C_EquippableItem item = root.AddComponent<C_EquippableItem>();
			C_Gun gun = root.AddComponent<C_Gun>();
			C_AmmoOnGun ammo = root.AddComponent<C_AmmoOnGun>();
			ammo.MaximumClipSize = 2;
			ammo.ReloadTimeInSeconds = 2;
			gun.MaximumRangeForAi = 40;
			gun.OptimumRangeForAi = 20;
			gun.SecondsBetweenShots = 1;
			gun.ShotAIVolume = 100;
			gun.ShotSound = BlankClip("RifleShot", 0.1f);
			gun.ProjectilePrefab = Prefab("P_BotBullet", bullet =>
			{
				bullet.AddComponent<AudioSource>();
				bullet.AddComponent<C_HitscanBullet>().Damage = 20;
			});
			item.m_EquippedModelPrefab = Prefab("P_BotRifleModel", model => Obj("MuzzleFlash", Quad("Rifle", model)).AddComponent<vp_MuzzleFlash>());
		}).GetComponent<C_Gun>();
	}

	/// <summary>The sprite that C_BotIndicators shows over a bot: a state toggle with a state for each icon
	/// (StateIndicator's numbering), and the collider that C_BotIndicators takes off.</summary>
	public static GameObject IndicatorSpritePrefab()
	{
		return Prefab("P_BotIndicatorSprite", root =>
		{
			root.AddComponent<MeshFilter>();
			root.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			root.AddComponent<BoxCollider>();
			root.AddComponent<UIStateToggleBtn>().stateCount = (int)StateIndicator.ICON.kHUNT + 1;
		});
	}
}
