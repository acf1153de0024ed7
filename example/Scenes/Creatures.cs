// The game scene's creatures: the prefabs the NPC manager spawns (hunter squads and their hunters, dogs, riders,
// the landowner, scarecrows, the sea monster), the hares and ravens, and the scene objects that keep the wildlife
// and call the distant sea beast. Each bot prefab holds what its scripts find: the brain with its navigator, seeker,
// animation manager, aggro list and ears, the "debug-text" and "HeadCollider" children, a model with the bones the
// gear and head collider follow, and its states with the inspector values they need.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneSetup
{
	/// <summary>Builds the creature prefabs into the NPC manager's fields (manager may be null) and the wildlife and
	/// sea beast objects; tests call it to stage one creature at a time.</summary>
	public static void BuildCreatures(C_NPCManager manager)
	{
		// Prefabs made in an earlier session are gone with it.
		foreach (string name in new List<string>(s_Prefabs.Keys)) if (s_Prefabs[name] == null) s_Prefabs.Remove(name);
		CreaturesInto(manager);
	}

	/// <summary>A creature prefab built by BuildCreatures, by name ("P_Hunter", "P_Dog", "P_Raven"...).</summary>
	public static GameObject CreaturePrefab(string name)
	{
		GameObject go;
		return s_Prefabs.TryGetValue(name, out go) ? go : null;
	}

	static partial void BuildCreaturePrefabs(C_NPCManager manager)
	{
		CreaturesInto(manager);
	}

	static void CreaturesInto(C_NPCManager manager)
	{
		GameObject hunter = HunterPrefab();
		GameObject squad = Prefab("P_HunterSquad", go =>
		{
			AI_HunterSquad ai = go.AddComponent<AI_HunterSquad>();
			ai.InitialMemberPrefab = hunter;
			ai.MinimumInitialMemberCount = 2;
			ai.MaximumInitialMemberCount = 3;
			ai.m_TalkingStickInterval = 6.0f;
			AI_SquadTravelling travel = go.GetComponent<AI_SquadTravelling>();
			travel.HubTypesToVisit.AddRange(new[] { "Village", "VillageIndustrial" });
			travel.HubTypesToVisit.AddRange(s_FieldRegions);   // the farms
			travel.m_HowLongToLocalSearch = 20.0f;
			travel.m_HowLongToWaitForRegroup = 10.0f;
		});
		GameObject dog = DogPrefab();
		GameObject rider = RiderPrefab();
		GameObject landowner = LandownerPrefab();
		GameObject scareCrow = ScareCrowPrefab();
		GameObject seaMonster = SeaMonsterPrefab();
		GameObject hare = HarePrefab();

		if (manager != null)
		{
			manager.m_pSquadPrefab = squad;
			manager.m_pDogPrefab = dog;
			manager.m_pRiderPrefab = rider;
			manager.m_pLandownerPrefab = landowner;
			manager.m_pScareCrowPrefab = scareCrow;
			manager.m_pSeaMonster = seaMonster;
			// (the region types the game's regions have: the fields for "field" and "farm", the hills for "moor")
			manager.m_RegionTypesToSpawnSquadIn.AddRange(new[] { "Village", "PostField" });
			manager.m_RegionTypesToSpawnScareCrowIn.AddRange(new[] { "FencedField", "PostField" });
			manager.m_RegionTypesToSpawnRiderIn.AddRange(s_FieldRegions);
			manager.m_RegionTypesToSpawnRiderIn.Add("Hill");
			manager.m_RegionTypesToSpawnLandownerIn.Add("Village");
			manager.m_RegionTypesToSpawnLandownerIn.AddRange(s_FieldRegions);
		}

		// The scene's wildlife keeper (C_ChangeIslands wakes it with the NPCs) and the beast that calls the sea monster.
		C_WildLifeManager wildLife = Obj("P_WildLifeManager", null, typeof(C_WildLifeManager)).GetComponent<C_WildLifeManager>();
		wildLife.m_pHarePrefab = hare;
		wildLife.m_RegionTypesToSpawnHaresIn.AddRange(s_FieldRegions);
		wildLife.m_RegionTypesToSpawnHaresIn.AddRange(new[] { "Hill", "DecidForest" });
		Obj("P_DistantSeaBeast", null, typeof(C_DistantSeaBeast)).GetComponent<C_DistantSeaBeast>().m_pSeaMonster = seaMonster;
	}

	// ---- parts ----

	static Mesh CreatureMesh(string name)
	{
		Mesh mesh = new Mesh();
		mesh.name = name;
		mesh.vertices = new[] { new Vector3(-0.1f, 0, -0.1f), new Vector3(0.1f, 0, -0.1f), new Vector3(0, 0.2f, 0.1f) };
		mesh.triangles = new[] { 0, 1, 2 };
		return mesh;
	}

	// A piece of the model: a mesh with a blank material.
	static GameObject CreaturePiece(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Quad(name, parent);
		go.GetComponent<MeshFilter>().mesh = CreatureMesh(name);
		go.transform.localPosition = localPosition;
		return go;
	}

	static C_ViewAndMotion CreatureMotion(string animLayer, float viewDistance, float viewAngle, float speed)
	{
		C_ViewAndMotion m = new C_ViewAndMotion();
		m.m_AnimLayer = animLayer;
		m.m_ViewConeDistance = viewDistance;
		m.m_ViewConeAngleInDegrees = viewAngle;
		m.m_Speed = speed;
		m.m_Acceleration = speed * 2.0f;
		m.m_TurnSpeed = 4.0f;
		m.m_PathNodeHug = 1.0f;
		return m;
	}

	// A ragdoll: the bones named as the gear scripts look them up, with rigidbodies where force is applied.
	static GameObject CreatureRagdoll(string name, string[] renderers, string[] bodies)
	{
		return Prefab(name, go =>
		{
			foreach (string r in renderers) Quad(r, go);
			foreach (string path in bodies)
			{
				GameObject parent = go;
				foreach (string part in path.Split('/'))
				{
					Transform t = parent.transform.Find(part);
					parent = t != null ? t.gameObject : Obj(part, parent);
				}
				if (parent.GetComponent<Rigidbody>() == null) parent.AddComponent<Rigidbody>();
			}
		});
	}

	// The body every bot shares (ShooterBody, Scenes/Bots.cs), sized for the creature: a capsule of this radius and
	// height around its pivot (so the rays the states cast from transform.position start inside it, not on its skin),
	// the model scaled to it with its feet at the capsule's bottom, the eyes and the head collider at its head; and
	// its level of detail.
	static GameObject CreatureBody(GameObject go, int faction, float radius, float height, out Transform gunAnchor)
	{
		GameObject model = ShooterBody(go, faction, out gunAnchor);
		CharacterController controller = go.GetComponent<CharacterController>();
		controller.radius = radius;
		controller.height = height;
		controller.center = Vector3.zero;
		float head = height * 0.35f;
		model.transform.localScale = Vector3.one * (height * 0.5f);
		model.transform.localPosition = new Vector3(0, -height * 0.5f, 0);
		go.transform.Find("Eye").localPosition = new Vector3(0, head, radius * 0.25f);
		Transform headCollider = go.transform.Find("HeadCollider");
		headCollider.localPosition = new Vector3(0, head, 0);
		headCollider.GetComponent<SphereCollider>().radius = Mathf.Max(0.2f, radius * 0.5f);
		headCollider.GetComponent<SphereCollider>().isTrigger = true;	// hit by shots and sight rays; the body's own capsule doesn't stand on it
		go.transform.Find("debug-text").localPosition = new Vector3(0, height * 0.5f + 0.4f, 0);
		go.GetComponent<C_Character>().m_StateIndicatorPos.localPosition = new Vector3(0, height * 0.5f + 0.2f, 0);
		go.AddComponent<C_BotLODManager>();
		return model;
	}

	static Transform CreatureHead(GameObject model)
	{
		return model.transform.Find("Armature/Hips/Spine/Head");
	}

	// Idle, roaming, guarding, investigating, searching, attacking with a rifle, hunting and trapped; gear and footsteps.
	static GameObject HunterPrefab()
	{
		GameObject projectile = Prefab("P_HunterBullet", go =>
		{
			C_HitscanBullet bullet = go.AddComponent<C_HitscanBullet>();
			bullet.Damage = 10.0f;
		});
		GameObject gunModel = Prefab("P_HunterRifleModel", go =>
		{
			Quad("Stock", go);
			GameObject barrel = Quad("Barrel", go);
			go.AddComponent<C_GunCracker>().m_pGunBarrel = barrel.transform;
			Obj("MuzzleFlash", barrel, typeof(vp_MuzzleFlash));
		});
		GameObject gun = Prefab("P_HunterRifle", go =>
		{
			C_Gun g = go.AddComponent<C_Gun>();
			g.ProjectilePrefab = projectile;
			g.ShotSound = BlankClip("RifleShot", 0.1f);
			g.MaximumRangeForAi = 40.0f;
			g.OptimumRangeForAi = 20.0f;
			g.SecondsBetweenShots = 1.0f;
			C_AmmoOnGun ammo = go.AddComponent<C_AmmoOnGun>();
			ammo.MaximumClipSize = 5;
			ammo.ReloadTimeInSeconds = 2.0f;
			C_EquippableItem item = go.GetComponent<C_EquippableItem>();
			item.m_EquippedModelPrefab = gunModel;
		});
		GameObject tea = Prefab("P_HunterTeaCup", go => Quad("Cup", go));
		GameObject trophy = Prefab("P_HunterTrophy", go => Quad("Trophy", go));
		GameObject ragdoll = CreatureRagdoll("P_HunterRagdoll", new[] { "hunterClothGeo" }, new[] { "hunterRoot" });

		return Prefab("P_Hunter", go =>
		{
			Transform gunAnchor;
			GameObject model = CreatureBody(go, 1, 0.4f, 2.0f, out gunAnchor);
			Transform head = CreatureHead(model);
			GameObject hand = gunAnchor.gameObject;
			GameObject teaAnchor = Obj("TeaAnchor", model);
			GameObject trophyAnchor = Obj("TrophyAnchor", model);

			C_HunterGear gear = go.AddComponent<C_HunterGear>();
			gear.m_HunterModel = model;
			gear.m_Coat = CreaturePiece("Coat", model, new Vector3(0, 1.2f, 0));
			gear.m_HatAnchor = CreaturePiece("Hat", head.gameObject, new Vector3(0, 0.2f, 0));
			gear.m_BagAnchor = CreaturePiece("Bag", model, new Vector3(0, 1.2f, -0.3f));
			gear.m_TacheAnchor = CreaturePiece("Tache", head.gameObject, new Vector3(0, -0.05f, 0.15f));
			gear.m_PipeAnchor = CreaturePiece("Pipe", head.gameObject, new Vector3(0.05f, -0.1f, 0.15f));
			gear.m_VisorAnchor = CreaturePiece("Visor", head.gameObject, new Vector3(0, 0.05f, 0.15f));
			gear.m_GunAnchor = hand;
			gear.m_RagDollPrefab = ragdoll;
			gear.m_Hats = new[] { CreatureMesh("Bowler"), CreatureMesh("Deerstalker") };
			gear.m_HatMats = new[] { BlankMaterial("Hat0"), BlankMaterial("Hat1"), BlankMaterial("Hat2"), BlankMaterial("Hat3") };
			gear.m_Bags = new[] { CreatureMesh("Satchel"), CreatureMesh("Rucksack") };
			gear.m_BagMats = new[] { BlankMaterial("Bag0"), BlankMaterial("Bag1") };
			gear.m_CoatMats = new[] { BlankMaterial("Tweed"), BlankMaterial("Wax"), BlankMaterial("Khaki") };
			gear.m_Taches = new[] { CreatureMesh("Handlebar"), CreatureMesh("Walrus") };
			gear.m_TacheMats = new[] { BlankMaterial("Ginger"), BlankMaterial("Grey") };
			gear.m_Pipes = new[] { CreatureMesh("Briar"), CreatureMesh("Churchwarden") };
			gear.m_PipeMats = new[] { BlankMaterial("Briar"), BlankMaterial("Clay") };
			gear.m_VisorMats = new[] { BlankMaterial("VisorGreen"), BlankMaterial("VisorRed") };
			gear.m_DieSounds.Add(BlankClip("HunterDies", 0.1f));
			C_HunterVisorFade visor = gear.m_VisorAnchor.AddComponent<C_HunterVisorFade>();
			visor.m_FadeMinRange = 10.0f;
			visor.m_FadeMaxRange = 60.0f;
			visor.m_VisorColor = new Color(1, 1, 1, 0);

			AI_HunterIdle idle = go.AddComponent<AI_HunterIdle>();
			idle.m_ViewAndMotion = CreatureMotion("Anim_Idle", 20.0f, 60.0f, 0.0f);
			idle.m_pTeaProp = tea;
			idle.m_pTeaAnchor = teaAnchor.transform;
			idle.m_pTrophyProp = trophy;
			idle.m_pTrophyAnchor = trophyAnchor.transform;
			go.AddComponent<AI_HunterIslandRoam>().m_ViewAndMotion = CreatureMotion("Anim_Walk", 20.0f, 60.0f, 2.0f);
			AI_HunterGuarding guarding = go.AddComponent<AI_HunterGuarding>();
			guarding.m_ViewAndMotion = CreatureMotion("Anim_Walk", 20.0f, 60.0f, 1.5f);
			guarding.m_PauseTime = 4.0f;
			AI_HunterInvestigate investigate = go.AddComponent<AI_HunterInvestigate>();
			investigate.m_ViewAndMotion = CreatureMotion("Anim_Walk", 25.0f, 60.0f, 2.5f);
			investigate.m_IgnoreSoundsFrom = new[] { (int)C_AudioBroadcaster.TYPE.HunterFootstep };
			investigate.m_RepeatedSoundCooldown = 0.0f;
			go.AddComponent<AI_HunterSearch>().m_ViewAndMotion = CreatureMotion("Anim_Walk", 25.0f, 60.0f, 2.5f);
			AI_HunterAttack attack = go.AddComponent<AI_HunterAttack>();
			attack.m_ViewAndMotion = CreatureMotion("Anim_Combat", 40.0f, 70.0f, 3.0f);
			attack.GunPrefab = gun.GetComponent<C_Gun>();
			attack.gunModelParent = hand.transform;
			attack.ReloadAnimationName = "Anim_Reload";
			AI_HunterHunt hunt = go.AddComponent<AI_HunterHunt>();
			hunt.m_ViewAndMotion = CreatureMotion("Anim_Run", 25.0f, 60.0f, 3.0f);
			hunt.m_RunSpeed = 6.0f;
			go.AddComponent<AI_HunterTrapped>().m_ViewAndMotion = CreatureMotion("Anim_Trapped", 20.0f, 60.0f, 0.0f);
			go.AddComponent<C_HunterFootsteps>();
			go.AddComponent<C_DogOwner>();
		});
	}

	// The hunters' states that dogs and riders fall back on when they lose sight (they call StartHunting).
	static void ChaseStates(GameObject go, float speed)
	{
		go.AddComponent<AI_HunterInvestigate>().m_ViewAndMotion = CreatureMotion("Anim_Walk", 20.0f, 60.0f, speed * 0.5f);
		go.AddComponent<AI_HunterSearch>().m_ViewAndMotion = CreatureMotion("Anim_Walk", 20.0f, 60.0f, speed * 0.5f);
		AI_HunterHunt hunt = go.AddComponent<AI_HunterHunt>();
		hunt.m_ViewAndMotion = CreatureMotion("Anim_Run", 20.0f, 60.0f, speed);
		hunt.m_RunSpeed = speed;
	}

	// Heels its owner, attacks the player: barking (a noise the hunters hear), pinning and biting.
	static GameObject DogPrefab()
	{
		GameObject ragdoll = CreatureRagdoll("P_DogRagdoll", new[] { "dog" }, new[] { "dogSkeleton" });
		return Prefab("P_Dog", go =>
		{
			Transform gunAnchor;
			GameObject model = CreatureBody(go, C_Character.EnumFaction.Faction3, 0.3f, 0.8f, out gunAnchor);
			go.AddComponent<AI_DogIdle>().m_ViewAndMotion = CreatureMotion("Anim_Idle", 15.0f, 70.0f, 0.0f);
			AI_DogOrbit orbit = go.AddComponent<AI_DogOrbit>();
			orbit.m_ViewAndMotion = CreatureMotion("Anim_Walk", 15.0f, 70.0f, 3.0f);
			orbit.m_HeelDist = 2.0f;
			orbit.m_MaxStrayDist = 16.0f;
			orbit.m_PauseTime = 2.0f;
			AI_DogAttack attack = go.AddComponent<AI_DogAttack>();
			attack.m_ViewAndMotion = CreatureMotion("Anim_Run", 25.0f, 80.0f, 6.0f);
			attack.m_PinDownTime = 3.0f;
			attack.m_AttackCooldown = 6.0f;
			attack.PinnedBarks.Add(BlankClip("DogGrowl", 0.1f));
			ChaseStates(go, 6.0f);
			C_DogGear gear = go.AddComponent<C_DogGear>();
			gear.m_HunterModel = model;
			gear.m_Coat = CreaturePiece("Coat", model, new Vector3(0, 0.5f, 0));
			gear.m_CoatMats = new[] { BlankMaterial("DogBrown"), BlankMaterial("DogBlack") };
			gear.m_RagDollPrefab = ragdoll;
			gear.m_DieSounds.Add(BlankClip("DogDies", 0.1f));
		});
	}

	// Roams between regions on horseback, charges and knocks the player down, retreats; a ragdoll horse and rider on death.
	static GameObject RiderPrefab()
	{
		string[] bones = { "hunterRoot/horsePelvis/riderPelvis" };
		GameObject hunterDoll = CreatureRagdoll("P_RiderRagdoll", new string[0], bones);
		GameObject horseDoll = CreatureRagdoll("P_HorseRagdoll", new string[0], new[] { "hunterRoot/horsePelvis" });   // the horse's own bone
		return Prefab("P_Rider", go =>
		{
			Transform gunAnchor;
			GameObject model = CreatureBody(go, C_Character.EnumFaction.Rider, 0.6f, 2.6f, out gunAnchor);
			GameObject hat = CreaturePiece("Hat", CreatureHead(model).gameObject, new Vector3(0, 0.2f, 0));
			GameObject visor = CreaturePiece("Visor", CreatureHead(model).gameObject, new Vector3(0, 0.05f, 0.15f));
			GameObject skin = Obj("RiderSkin", model, typeof(SkinnedMeshRenderer));

			go.AddComponent<AI_RiderIdle>().m_ViewAndMotion = CreatureMotion("Anim_Idle", 25.0f, 60.0f, 0.0f);
			AI_RiderIslandRoam roam = go.AddComponent<AI_RiderIslandRoam>();
			roam.m_ViewAndMotion = CreatureMotion("Anim_Walk", 25.0f, 60.0f, 3.0f);
			roam.m_PatrolRegionTypes.AddRange(s_FieldRegions);
			roam.m_PatrolRegionTypes.AddRange(new[] { "Hill", "Village" });
			AI_RiderRetreat retreat = go.AddComponent<AI_RiderRetreat>();
			retreat.m_ViewAndMotion = CreatureMotion("Anim_Run", 25.0f, 60.0f, 8.0f);
			AI_RiderAttack attack = go.AddComponent<AI_RiderAttack>();
			attack.m_ViewAndMotion = CreatureMotion("Anim_Charge", 30.0f, 60.0f, 8.0f);
			attack.m_AttackCooldown = 8.0f;
			attack.m_KnockDownTime = 3.0f;
			attack.m_AttackDmg = 20.0f;
			attack.m_ImpactBark = BlankClip("HorseImpact", 0.1f);
			attack.m_pAI_RiderRetreat = retreat;
			AI_RiderDeath death = go.AddComponent<AI_RiderDeath>();
			death.m_pAnimator = model.GetComponent<Animator>();
			death.m_pHunterModel = model;
			death.m_pHorseModel = model;
			death.m_pHat = hat;
			death.m_pVisor = visor;
			death.m_pHunterSKin = skin.GetComponent<SkinnedMeshRenderer>();
			death.m_HunterRagDollPrefab = hunterDoll;
			death.m_HorseRagDollPrefab = horseDoll;
			ChaseStates(go, 8.0f);
			AI_RiderRagdoll doll = go.AddComponent<AI_RiderRagdoll>();
			doll.m_pHat = hat;
			doll.m_pHunterModel = model;
			doll.m_pHorseModel = model;
			doll.m_HunterRagDollPrefab = hunterDoll;
			doll.m_HorseRagDollPrefab = horseDoll;
			doll.m_DieSounds.Add(BlankClip("RiderDies", 0.1f));
		});
	}

	// A giant: idles until it sees the player, then locks on, follows and stomps; its googly eyes roll about.
	static GameObject LandownerPrefab()
	{
		GameObject impact = Prefab("P_StompImpact", go => go.AddComponent<ParticleSystem>());
		return Prefab("P_Landowner", go =>
		{
			Transform gunAnchor;
			GameObject model = CreatureBody(go, 8, 1.2f, 6.0f, out gunAnchor);
			Transform head = CreatureHead(model);
			go.AddComponent<AI_RiderIdle>().m_ViewAndMotion = CreatureMotion("Anim_Idle", 30.0f, 60.0f, 0.0f);
			AI_LandownerAttack attack = go.AddComponent<AI_LandownerAttack>();
			attack.m_ViewAndMotion = CreatureMotion("Anim_Walk", 40.0f, 70.0f, 3.0f);
			attack.m_AttackCooldown = 4.0f;
			attack.m_pImpactPrefab = impact;
			attack.m_ImpactBark = BlankClip("Stomp", 0.1f);
			GameObject foot = Obj("StompPoint", model);
			foot.transform.localPosition = new Vector3(0, 0, 1.5f);
			attack.m_pImpactPoint = foot.transform;
			C_GooglyEyes eyes = go.AddComponent<C_GooglyEyes>();
			eyes.m_pHead = head;
			eyes.m_LeftAnchor = Obj("LeftEyeAnchor", head.gameObject).transform;
			eyes.m_RightAnchor = Obj("RightEyeAnchor", head.gameObject).transform;
			eyes.m_LeftAnchor.localPosition = new Vector3(-0.3f, 0, 0.5f);
			eyes.m_RightAnchor.localPosition = new Vector3(0.3f, 0, 0.5f);
			eyes.m_pLeftEye = CreaturePiece("LeftEye", model, Vector3.zero);
			eyes.m_pRightEye = CreaturePiece("RightEye", model, Vector3.zero);
		});
	}

	// Dormant until hurt: then screams, glows and moves behind the player whenever the player can't see it.
	static GameObject ScareCrowPrefab()
	{
		GameObject ragdoll = Prefab("P_ScareCrowRagdoll", go => Quad("Straw", go));
		return Prefab("P_ScareCrow", go =>
		{
			Transform gunAnchor;
			GameObject model = CreatureBody(go, C_Character.EnumFaction.ScareCrow, 0.4f, 2.2f, out gunAnchor);
			Transform head = CreatureHead(model);
			AI_ScareCrowIdle idle = go.AddComponent<AI_ScareCrowIdle>();
			idle.m_ViewAndMotion = CreatureMotion("Anim_Idle", 5.0f, 35.0f, 0.0f);
			AI_ScareCrowActive active = go.AddComponent<AI_ScareCrowActive>();
			active.m_ViewAndMotion = CreatureMotion("Anim_Active", 50.0f, 180.0f, 0.0f);
			active.m_TeleBarks.Add(BlankClip("ScareCrowCackle", 0.1f));
			active.m_pEyeRenderer = CreaturePiece("GlowingEyes", head.gameObject, new Vector3(0, 0, 0.15f)).renderer;
			active.m_Extremities = new[]
			{
				head,
				Obj("LeftHand", model).transform, Obj("RightHand", model).transform, Obj("Feet", model).transform
			};
			active.m_Extremities[1].localPosition = new Vector3(-1.0f, 1.6f, 0);
			active.m_Extremities[2].localPosition = new Vector3(1.0f, 1.6f, 0);
			C_ScarecrowScream scream = go.AddComponent<C_ScarecrowScream>();
			scream.m_ScreamBarks.Add(BlankClip("ScareCrowScream", 0.1f));
			scream.m_AIVolume = 60.0f;
			go.AddComponent<C_ScareCrowRagDoll>().m_RagDollPrefab = ragdoll;
		});
	}

	// Tentacles rise around a body under the water near the player: the strikers reach for the player on the shore.
	static GameObject SeaMonsterPrefab()
	{
		GameObject tentacle = Prefab("P_Tentacle", go =>
		{
			go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
			C_Tentacle t = go.AddComponent<C_Tentacle>();
			t.m_RetreatTime = 6.0f;
			t.m_ReappearTime = 9.0f;
			t.m_StrikeSound = BlankClip("TentacleStrike", 0.1f);
			t.m_RoarSound = BlankClip("TentacleRoar", 0.1f);
			GameObject claw = Obj("Claw", go);
			claw.transform.localPosition = new Vector3(0, 1.6f, 0.3f);
			t.m_pClawTransform = claw.transform;
		});
		return Prefab("P_SeaMonster", go =>
		{
			C_SeaMonster monster = go.AddComponent<C_SeaMonster>();
			monster.m_pTentaclePrefab = tentacle;
			monster.m_ChaseSpeed = 0.2f;
			monster.m_ClipEmerge = BlankClip("SeaEmerge", 0.1f);
			monster.m_ClipAttack = BlankClip("SeaAttack", 0.1f);
			monster.m_ClipRetreat = BlankClip("SeaRetreat", 0.1f);
			monster.m_pAudio = Obj("Voice", go, typeof(AudioSource)).GetComponent<AudioSource>();
			monster.m_pAudioLoop = Obj("Churn", go, typeof(AudioSource)).GetComponent<AudioSource>();
			monster.m_pAudioLoop.clip = BlankClip("SeaChurn", 0.1f);
			monster.m_pBaseParticles = Obj("BaseFoam", go, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			monster.m_pSurfaceParticles = Obj("SurfaceFoam", go, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		});
	}

	// Hops about the regions it lives in and flees from sounds.
	static GameObject HarePrefab()
	{
		GameObject ragdoll = Prefab("P_HareRagdoll", go => Quad("Fur", go));
		return Prefab("P_Hare", go =>
		{
			CharacterController controller = go.AddComponent<CharacterController>();
			controller.radius = 0.2f;
			controller.height = 0.4f;
			go.AddComponent<Seeker>();
			go.AddComponent<C_BotNavigator>();
			go.AddComponent<C_BotAnimManager>();
			go.AddComponent<C_AudioReceiver>();
			C_Hare hare = go.AddComponent<C_Hare>();
			hare.m_pModel = Obj("Model", go, typeof(Animator));
			hare.m_pRagDoll = ragdoll;
			hare.m_AnimLayer = "Anim_Hop";
			hare.m_NormalWalkSpeed = 1.0f;
			hare.m_NormalRunSpeed = 2.5f;
			hare.m_PanicSpeed = 6.0f;
			hare.m_RegionTypesToPatrol.AddRange(s_FieldRegions);
			hare.m_RegionTypesToPatrol.Add("Hill");
			hare.m_IgnoreSoundsFrom = new[] { (int)C_AudioBroadcaster.TYPE.Raven };
		});
	}

	// The post fields' ambient sound, which each such field's region places at its centre when the island loads
	// (C_RegionBase.PlaceSound), with the raven that pecks among the posts. (One kind of field only: each raven walks with
	// a character controller, and its casts against the fields' combined meshes cost the engine stand-in ~10 ms a frame.)
	static GameObject FieldAmbientPrefab()
	{
		return Prefab("P_AmbientField", go =>
		{
			go.AddComponent<AudioSource>().clip = BlankClip("FieldAmbient", 4.0f);
			Raven(Obj("P_Raven", go)).transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		});
	}

	// Walks and pecks on the ground; spooked by the player coming near or by a sound, it takes off and flies away.
	static GameObject Raven(GameObject go)
	{
		CharacterController controller = go.AddComponent<CharacterController>();
		controller.radius = 0.15f;
		controller.height = 0.3f;
		go.AddComponent<AudioSource>();
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Walk", "Idle_Eat_Ground", "Idle_Ground", "Idle_Branch", "Eat", "Flight", "Take_Off" })
		{
			AnimationClip c = new AnimationClip();
			c.name = clip;
			c.length = 1.0f;
			animation.AddClip(c, clip);
		}
		C_Raven raven = go.AddComponent<C_Raven>();
		raven.m_WalkSpeed = 0.5f;
		raven.m_TurnSpeed = 3.0f;
		raven.m_LeashRange = 5.0f;
		raven.m_SpookedRange = 8.0f;
		raven.m_FlyOffSound = BlankClip("RavenCaw", 0.1f);
		raven.m_IgnoreSoundsFrom = new[] { (int)C_AudioBroadcaster.TYPE.Raven };
		return go;
	}
}
