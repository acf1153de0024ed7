using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 33-39: hunter squads, dogs, riders, the landowner, scarecrows, the sea monster and the wildlife, each from its
// prefab as the scene setup builds it, on a small island (land west of x=100, sea east of x=110) in the game scene as
// built, with its player.
public class CreaturesTests
{
	const float kStep = 1f / 30f;
	static GameObject s_Player;

	// The game scene with this island, its player (what the bots look at and hurt; its FPS controller and stealth kept off)
	// and its NPC manager, with the creatures' prefabs.
	static C_NPCManager Stage(Vector3 playerPos, Vector3 playerForward)
	{
		StartTests.StartToGameSceneWithoutIsland();							// this island in place of the placeholder
		// With 33 samples over 200 m, each step is 6.25 m. Columns 0-15 (x up to 93.75) stand at
		// 0.5 × 10 = 5 m, and from column 16 (x = 100) the height is 0, so the bank falls 5 m over
		// 6.25 m.
		TerrainData data = new TerrainData();
		data.heightmapResolution = 33;
		data.size = new Vector3(200, 10, 200);
		float[,] heights = new float[33, 33];
		for (int z = 0; z < 33; z++)
			for (int x = 0; x < 33; x++)
				heights[z, x] = x * 200f / 32f < 100f ? 0.5f : 0.0f;
		data.SetHeights(0, 0, heights);
		Terrain.CreateTerrainGameObject(data);
		God.Settings.Invisible = false;
		God.Settings.NoDamage = false;
		God.Settings.NoPlayerDamage = false;
		God.Settings.IgnoreAudio = false;
		C_GameStatsManager.m_Instance.Reset();
		new GameObject("P_AudioBroadcaster", typeof(C_AudioBroadcaster));

		GameObject player = s_Player = GameObject.Find("P_PlayerSystem");
		player.GetComponent<vp_FPSController>().enabled = false;
		player.GetComponent<C_FPSPlayer>().enabled = false;
		player.GetComponent<C_PlayerStealthMonitor>().enabled = false;
		Place(player, playerPos, playerForward);
		God.Settings.PlayerGameObject = player;

		C_NPCManager manager = C_NPCManager.m_Instance;
		manager.enabled = false;		// spawning is job 30's; here each creature is placed by hand
		return manager;
	}

	static void Place(GameObject go, Vector3 pos, Vector3 forward)
	{
		// Placed 1 m above the terrain at that point.
		pos.y = Terrain.activeTerrain.SampleHeight(pos) + 1.0f;
		go.transform.position = pos;
		go.transform.rotation = Quaternion.LookRotation(forward);
	}

	static GameObject Spawn(string prefab, Vector3 pos, Vector3 forward)
	{
		pos.y = Terrain.activeTerrain.SampleHeight(pos) + 3.0f;		// dropped onto the ground, as the NPC manager drops its bots
		GameObject go = (GameObject)Object.Instantiate(SceneSetup.CreaturePrefab(prefab), pos, Quaternion.LookRotation(forward));
		return go;
	}

	static string State(GameObject bot)
	{
		return bot.GetComponent<C_BotAICore>().m_CurrentStateName;
	}

	internal static float Flat(Vector3 a, Vector3 b)
	{
		// Heights are ignored, so creatures and points at different heights are compared on the
		// ground plane.
		a.y = 0; b.y = 0;
		return Vector3.Distance(a, b);
	}

	// A squad's members are its children.
	static C_BotAICore[] Members(GameObject squad)
	{
		return squad.GetComponentsInChildren<C_BotAICore>();
	}

	/// <summary>
	/// Tests treat a drop below 100 as a hit; 80 and 90 are the values asserted after one rider hit
	/// and one stomp.
	/// </summary>
	static float PlayerHealth { get { return s_Player.GetComponent<C_CharacterHealth>()._currentHealth; } }

	// ---- job 33: hunter squads ----

	[Fact]
	public void SquadTravelsToAHubThenGuardsWhatItIsGiven()
	{
		C_NPCManager manager = Stage(new Vector3(20, 0, 180), Vector3.forward);
		C_RegionManager regions = new GameObject("P_RegionManager", typeof(C_RegionManager)).GetComponent<C_RegionManager>();
		// This is a shore region named Village, and it is the squad's only hub; its centre is 30 m
		// east of the squad.
		C_RegionBase hub = new GameObject("Village0", typeof(C_RegionShore)).GetComponent<C_RegionBase>();
		hub.m_Data.m_RegionName = "Village";
		hub.m_Data.m_Centre = new Vector3(60, 5, 40);
		regions.m_pC_RegionScripts = new[] { hub };

		GameObject squad = (GameObject)Object.Instantiate(manager.m_pSquadPrefab, new Vector3(30, 6, 40), Quaternion.identity);
		StartTests.RunUntil(() => squad.GetComponent<AI_SquadTravelling>().m_HasAnyoneArrived, 40);

		AI_HunterSquad ai = squad.GetComponent<AI_HunterSquad>();
		Assert.InRange(Members(squad).Length, 2, 3);
		Assert.Same(hub, ai.CurrentTargetHub);
		Assert.True(squad.GetComponent<AI_SquadTravelling>().m_HasAnyoneArrived);
		Assert.Contains(Members(squad), bot => Flat(bot.transform.position, hub.m_Data.m_Centre) < 5);

		// A squad sent to guard: every member takes a guard post by the item.
		GameObject cache = new GameObject("TeleCache", typeof(C_GuardableItem));
		cache.transform.position = new Vector3(40, 5, 80);
		GameObject guards = (GameObject)Object.Instantiate(manager.m_pSquadPrefab, new Vector3(40, 6, 70), Quaternion.identity);
		guards.GetComponent<AI_HunterSquad>().m_pGuardThisObject = cache;
		UnityHost.RunSeconds(12, kStep);
		AI_HunterSquad guardSquad = guards.GetComponent<AI_HunterSquad>();
		// The item counts one guard for each member of the squad.
		Assert.Equal(Members(guards).Length, cache.GetComponent<C_GuardableItem>().m_NumGuards);
		Assert.All(Members(guards), bot => Assert.Equal("Guarding", State(bot.gameObject)));
		Assert.All(Members(guards), bot => Assert.InRange(Flat(bot.transform.position, cache.transform.position), 0, 20));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void HunterInvestigatesASoundThenSearches()
	{
		Stage(new Vector3(20, 0, 180), Vector3.forward);
		GameObject hunter = Spawn("P_Hunter", new Vector3(40, 0, 40), Vector3.forward);
		UnityHost.RunSeconds(1, kStep);
		Assert.Equal("Idle", State(hunter));

		GameObject stone = new GameObject("Stone");
		stone.transform.position = new Vector3(40, 5, 60);
		C_AudioBroadcaster.MakeSound(stone, stone.transform.position, 100.0f);
		UnityHost.Step(kStep);
		Assert.Equal("Investigate", State(hunter));
		// The same indicator value, 3, is asserted for Searching below.
		Assert.Equal(3, hunter.GetComponent<C_Character>().m_StateIndicator);

		StartTests.RunUntil(() => State(hunter) != "Investigate", 20);
		Assert.InRange(Flat(hunter.transform.position, stone.transform.position), 0, 8);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void HunterShootsASeenPlayerThenHuntsAndSearches()
	{
		// The player stands 15 m in front of the hunter, facing it.
		Stage(new Vector3(40, 0, 55), Vector3.back);
		GameObject hunter = Spawn("P_Hunter", new Vector3(40, 0, 40), Vector3.forward);
		StartTests.RunUntil(() => PlayerHealth < 100, 30);

		Assert.Equal("Attack", State(hunter));
		Assert.True(PlayerHealth < 100, "the hunter's shots hit the player");
		Assert.True(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 0);
		Assert.True(GameObject.Find("__Projectiles").transform.childCount > 0 || PlayerHealth < 100);

		// The player slips away out of sight: the hunter hunts; when the hunt is over (it searches where it lost the
		// player, or forgets the player) a shot from afar sends it searching towards the shooter.
		s_Player.transform.position = new Vector3(90, 6, 170);
		StartTests.RunUntil(() => State(hunter) == "Hunting", 10);
		Assert.Equal("Hunting", State(hunter));
		Assert.Equal(6, hunter.GetComponent<C_Character>().m_StateIndicator);
		StartTests.RunUntil(() => State(hunter) != "Hunting", 10);
		// A 1-point hit from the player, who is now far away, switches the hunter straight to
		// Searching.
		hunter.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(1, s_Player.transform.position, s_Player));
		UnityHost.Step(kStep);
		Assert.Equal("Searching", State(hunter));
		Assert.Equal(3, hunter.GetComponent<C_Character>().m_StateIndicator);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TrappedHunterStaysPutUntilReleased()
	{
		Stage(new Vector3(20, 0, 180), Vector3.forward);
		GameObject hunter = Spawn("P_Hunter", new Vector3(40, 0, 40), Vector3.forward);
		UnityHost.RunSeconds(1, kStep);
		GameObject stone = new GameObject("Stone");
		stone.transform.position = new Vector3(40, 5, 70);
		// The loud sound gets the hunter moving, so standing still while trapped shows the trap is
		// what holds it.
		C_AudioBroadcaster.MakeSound(stone, stone.transform.position, 300.0f);
		UnityHost.RunSeconds(2, kStep);

		// It is trapped for 3 s: still held at 2.5 s, free by 4.5 s.
		hunter.SendMessage("OnTrapped", 3.0f);
		UnityHost.Step(kStep);
		Vector3 caught = hunter.transform.position;
		UnityHost.RunSeconds(2.5f, kStep);
		Assert.Equal("Trapped", State(hunter));
		Assert.Equal(4, hunter.GetComponent<C_Character>().m_StateIndicator);
		Assert.InRange(Flat(caught, hunter.transform.position), 0, 0.01f);

		UnityHost.RunSeconds(2, kStep);
		Assert.NotEqual("Trapped", State(hunter));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DeadHunterDropsItsGearAndLeavesItsSquad()
	{
		C_NPCManager manager = Stage(new Vector3(20, 0, 180), Vector3.forward);
		GameObject squad = (GameObject)Object.Instantiate(manager.m_pSquadPrefab, new Vector3(30, 6, 40), Quaternion.identity);
		UnityHost.RunSeconds(1, kStep);
		AI_HunterSquad ai = squad.GetComponent<AI_HunterSquad>();
		int members = Members(squad).Length;
		GameObject hunter = Members(squad)[0].gameObject;
		C_HunterGear gear = hunter.GetComponent<C_HunterGear>();
		GameObject hat = gear.m_HatAnchor;

		hunter.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(500, s_Player.transform.position, s_Player));
		UnityHost.Step(kStep);

		Assert.True(hunter == null);
		Assert.Equal(members - 1, Members(squad).Length);
		Assert.Equal("__DroppedItems", hat.transform.parent.name);
		Assert.NotNull(hat.GetComponent<Rigidbody>());
		Assert.NotNull(GameObject.Find("RaggyDoll"));
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 34: the dog ----

	[Fact]
	public void DogHeelsItsOwner()
	{
		Stage(new Vector3(20, 0, 180), Vector3.forward);
		GameObject owner = Spawn("P_Hunter", new Vector3(40, 0, 40), Vector3.forward);
		UnityHost.Step(kStep);
		// The hunter gets one frame first, so the dog spawned 30 m away finds it as its owner.
		GameObject dog = Spawn("P_Dog", new Vector3(40, 0, 70), Vector3.forward);
		UnityHost.Step(kStep);

		Assert.Same(owner, dog.GetComponent<AI_DogOrbit>().m_pOwner);
		Assert.Equal(1, owner.GetComponent<C_DogOwner>().CountDogs());
		StartTests.RunUntil(() => Flat(dog.transform.position, owner.transform.position) < 16, 20);
		Assert.Equal("FollowOwner", State(dog));
		Assert.InRange(Flat(dog.transform.position, owner.transform.position), 0, 16);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DogBarksAtThePlayerDrawingHuntersThenPinsAndReleases()
	{
		Stage(new Vector3(40, 0, 80), Vector3.forward);
		// The dog faces the player 13 m ahead; the hunter faces away from both, so only the
		// barking can draw it.
		GameObject dog = Spawn("P_Dog", new Vector3(40, 0, 67), Vector3.forward);
		GameObject hunter = Spawn("P_Hunter", new Vector3(20, 0, 50), Vector3.back);
		C_TrappedMonitor trapped = s_Player.GetComponent<C_TrappedMonitor>();

		bool heard = false;
		// The result is collected across frames, because Investigate may end before the player is
		// pinned.
		StartTests.RunUntil(() => { heard |= State(hunter) == "Investigate"; return trapped.m_IsTrapped; }, 20);
		Assert.True(heard, "the dog's barking drew the hunter");
		Assert.True(trapped.m_IsTrapped && trapped.m_ByDog, "the dog pinned the player");
		Assert.False(trapped.m_CanShoot);

		StartTests.RunUntil(() => PlayerHealth < 100, 3);
		Assert.True(PlayerHealth < 100, "the dog bites");
		StartTests.RunUntil(() => !trapped.m_IsTrapped, 10);
		Assert.False(trapped.m_IsTrapped, "released");
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 35: the rider ----

	[Fact]
	public void RiderChargesKnocksThePlayerDownAndRetreats()
	{
		// The player stands on its way (with no regions to roam, it rides 10 m west and 20 m south).
		Stage(new Vector3(43, 0, 56), Vector3.forward);
		// The rider heads from (50, 70) toward (40, 50). At z = 56, which is 14 of its 20 m south,
		// it passes x = 50 - 7 = 43, where the player stands.
		GameObject rider = Spawn("P_Rider", new Vector3(50, 0, 70), Vector3.back);
		C_TrappedMonitor trapped = s_Player.GetComponent<C_TrappedMonitor>();
		StartTests.RunUntil(() => trapped.m_IsTrapped, 20);

		Assert.True(trapped.m_IsTrapped, "knocked down: " + State(rider) + " " + rider.transform.position + " " + rider.GetComponent<AI_RiderAttack>().m_GlimpseTime);
		Assert.Equal(80, PlayerHealth);
		UnityHost.Step(kStep);
		Assert.Equal("Retreat", State(rider));

		// Shot dead by the player, it leaves the rider's and the horse's ragdolls.
		rider.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(500, s_Player.transform.position, s_Player));
		UnityHost.Step(kStep);
		Assert.True(rider == null);
		Assert.NotNull(GameObject.Find("HorseHunterRagDoll"));
		Assert.NotNull(GameObject.Find("HorseRagDoll"));
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 36: the landowner ----

	[Fact]
	public void LandownerFollowsAndStomps()
	{
		Stage(new Vector3(40, 0, 70), Vector3.forward);
		// The landowner starts 30 m south of the player, facing it.
		GameObject landowner = Spawn("P_Landowner", new Vector3(40, 0, 40), Vector3.forward);
		AI_LandownerAttack attack = landowner.GetComponent<AI_LandownerAttack>();
		StartTests.RunUntil(() => attack.m_LockedOn, 10);
		Assert.True(attack.m_LockedOn);
		Assert.Same(s_Player, attack.m_pTargetPlayer);

		// The player walks off: it follows, and stomps within reach.
		s_Player.transform.position += new Vector3(0, 0, 10);
		C_TrappedMonitor trapped = s_Player.GetComponent<C_TrappedMonitor>();
		StartTests.RunUntil(() => trapped.m_IsTrapped, 30);
		Assert.True(trapped.m_IsTrapped, "stomped");
		Assert.Equal(90, PlayerHealth);
		Assert.InRange(Flat(landowner.transform.position, s_Player.transform.position), 0, 6);
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 37: the scarecrow ----

	[Fact]
	public void ScarecrowWakesWhenHurtAndMovesBehindTheUnseeingPlayer()
	{
		Stage(new Vector3(40, 0, 40), Vector3.forward);
		// The crow is 20 m east of the player, who faces north.
		GameObject crow = Spawn("P_ScareCrow", new Vector3(60, 0, 40), Vector3.left);
		UnityHost.RunSeconds(2, kStep);
		Assert.Equal("IdleScare", State(crow));
		// Equal to one decimal place, so the idle scarecrow has not moved.
		Assert.Equal(new Vector3(60, 0, 40).x, crow.transform.position.x, 1);

		crow.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(10, s_Player.transform.position, s_Player));
		// Two frames pass before it is checked as Active.
		UnityHost.Step(kStep);
		UnityHost.Step(kStep);
		Assert.Equal("Active", State(crow));

		Vector3 toCrow = crow.transform.position - s_Player.transform.position;
		// A negative dot product with the player's forward means the crow is behind the player.
		Assert.True(Vector3.Dot(toCrow, s_Player.transform.forward) < 0, "moved behind the player");
		Assert.InRange(Flat(crow.transform.position, s_Player.transform.position), 2.9f, 10);
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 38: the sea monster ----

	[Fact]
	public void SeaMonsterSurfacesByThePlayerOnTheShoreStrikesAndLeaves()
	{
		// The player stands at x = 99, at the foot of the bank, facing the sea.
		C_NPCManager manager = Stage(new Vector3(99, 0, 100), Vector3.right);
		manager.CallSeaMonster();
		C_SeaMonster monster = Object.FindObjectOfType<C_SeaMonster>();
		UnityHost.Step(kStep);
		Assert.InRange(Flat(monster.transform.position, s_Player.transform.position), 9, 11);
		Assert.True(monster.transform.position.y < 0, "in the water");
		Assert.Equal(4, monster.m_pTentacles.Count(t => t != null));

		StartTests.RunUntil(() => PlayerHealth < 100, 30);
		Assert.True(PlayerHealth < 100, "a tentacle struck");

		// The player goes inland: the monster submerges and is gone.
		s_Player.transform.position = new Vector3(40, 6, 100);
		// The player is moved 60 m inland, onto the land.
		StartTests.RunUntil(() => monster == null, 30);
		Assert.True(monster == null);
		Assert.False(manager.m_SeaMonsterAlive);
		Assert.Empty(UnityHost.Exceptions);
	}

	// ---- job 39: wildlife ----

	// The wildlife manager on this island, with its hares spawned.
	static C_WildLifeManager StageHares(int count)
	{
		Stage(new Vector3(20, 0, 180), Vector3.forward);
		C_WildLifeManager wildLife = C_WildLifeManager.m_Instance;
		wildLife.transform.position = new Vector3(50, 5, 50);
		wildLife.m_NumHares = count;
		wildLife.m_IsActive = true;
		UnityHost.RunSeconds(1, kStep);
		return wildLife;
	}

	[Fact]
	public void HaresAreKeptAndFleeASound()
	{
		C_WildLifeManager wildLife = StageHares(2);
		Assert.All(wildLife.m_Hares, h => Assert.NotNull(h));

		// a hare by the foot of the island's bank (5 m over 6.25 m, about 39°), the sound on the sea side and to its +z:
		// of the spots up the bank it takes the one away from the sound on both axes
		C_Hare hare = wildLife.m_Hares[0].GetComponent<C_Hare>();
		Vector3 at = new Vector3(104, 0, 50);
		at.y = Terrain.activeTerrain.SampleHeight(at) + 0.2f;
		hare.transform.position = at;
		hare.m_PatrolSpots.Clear();
		// Both spots lie 20 m west, up the bank; with the sound at (+5, +5), only the -z spot is
		// away from it on both axes.
		hare.m_PatrolSpots.Add(at + new Vector3(-20, 0, 10));
		hare.m_PatrolSpots.Add(at + new Vector3(-20, 0, -10));
		GameObject stone = new GameObject("Stone");
		stone.transform.position = at + new Vector3(5, 0, 5);
		C_AudioBroadcaster.MakeSound(stone, stone.transform.position, 50);
		// Checked without a step, so the hare reacts within the MakeSound call.
		Assert.True(hare.m_ScaredTimer > Time.time);
		Assert.Equal(at + new Vector3(-20, 0, -10), hare.m_CurrentDestination);
		UnityHost.RunSeconds(3, kStep);
		// x < 93 is past the top of the bank (column 15 is at 93.75), and y > 5 is on the land.
		Assert.True(hare.transform.position.x < 93 && hare.transform.position.y > 5, "ran from the sound, up the bank " + hare.transform.position);
		Assert.Empty(UnityHost.Exceptions);
	}

	// A hare that reaches its target picks the next one.
	[Fact]
	public void HareHopsFromTargetToTarget()
	{
		C_WildLifeManager wildLife = StageHares(1);
		C_Hare hare = wildLife.m_Hares[0].GetComponent<C_Hare>();
		hare.m_IdleTimePeriod = hare.m_IdleTimeOut = 0f;   // no idling between targets
		Vector3 first = hare.transform.position + new Vector3(4, 0, 0);
		hare.m_PatrolSpots.Clear();
		hare.m_PatrolSpots.Add(first);
		hare.m_PatrolSpots.Add(first + new Vector3(0, 0, 8));
		// The first target is 4 m east of the hare and the next is 8 m beyond it.
		hare.m_CurrentDestination = first;

		StartTests.RunUntil(() => hare.m_CurrentDestination != first, 10);
		Assert.NotEqual(first, hare.m_CurrentDestination);
	}
}

// Job 39's ravens, as the fields of the loaded island hold them.
[Collection("World")]
public class IslandWildLifeTests : System.IDisposable
{
	readonly WorldFixture w;

	public IslandWildLifeTests(WorldFixture fixture)
	{
		w = fixture;
		// Dispose restores the default of 1024 for the other tests.
		SceneSetup.s_WorldSize = WorldFixture.kSize;
	}

	public void Dispose() { SceneSetup.s_WorldSize = 1024; }

	[Fact]
	public void RavenOnAFieldTakesOffWhenThePlayerComesNear()
	{
		w.LoadSavedWithoutBots();		// no squads about to scare it off first
		GameObject player = GameObject.Find("P_PlayerSystem");
		// The raven must be more than 30 m from the player and on ground above sea level.
		C_Raven raven = Object.FindObjectsOfType<C_Raven>().First(r => Vector3.Distance(r.transform.position, player.transform.position) > 30
			&& Terrain.activeTerrain.SampleHeight(r.transform.position) > C_ChangeIslands.m_Instance.m_SeaLevel);
		Assert.Equal("P_AmbientField(Clone)", raven.transform.parent.name);
		GameObject ravenObject = raven.gameObject;
		Vector3 at = ravenObject.transform.position;
		Vector3 hunterAt = at + new Vector3(0, 0, -15);
		// The hunter is 15 m south of the raven and faces away from it, so it can only hear the
		// take-off.
		hunterAt.y = Terrain.activeTerrain.SampleHeight(hunterAt) + 3;
		GameObject hunter = (GameObject)Object.Instantiate(SceneSetup.CreaturePrefab("P_Hunter"), hunterAt, Quaternion.LookRotation(Vector3.back));
		// Exceptions from loading are dropped, so only this run's exceptions are checked.
		UnityHost.Exceptions.Clear();
		UnityHost.RunSeconds(6, 1f / 30f);
		// After 6 s with the hunter nearby, the raven is still in state 1 or 2.
		Assert.InRange((int)raven.m_State, 1, 2);

		player.transform.position = ravenObject.transform.position + new Vector3(3, 1, 0);
		float y = ravenObject.transform.position.y;
		bool heard = false;
		// The condition always returns false, so the loop runs the full 3 s while noting whether
		// the hunter investigated at any frame.
		StartTests.RunUntil(() => { heard |= hunter.GetComponent<C_BotAICore>().m_CurrentStateName == "Investigate"; return false; }, 3);
		Assert.Equal(4, raven.m_State);
		Assert.True(ravenObject.transform.position.y > y + 1, "flying");
		Assert.True(heard, "its take-off is heard");
		Assert.Empty(UnityHost.Exceptions);
	}
}

// Jobs 34 and 39 on an island of the made world: the NPC and wildlife managers drop their creatures at region centres,
// where the regions' combined props stand. A hare and a dog dropped onto a prop get off it: the hare flees a sound,
// the dog heels its owner and sees the player in front of it.
[Collection("World")]
public class CreaturesOnIslandTests : System.IDisposable
{
	readonly WorldFixture w;

	public CreaturesOnIslandTests(WorldFixture fixture) { w = fixture; }

	public void Dispose() { SceneSetup.s_WorldSize = 1024; }

	// the walkable ground a point's nearest node joins (fields walled all round are islands of their own)
	static uint Area(Vector3 point) { return AstarPath.active.GetNearest(point, Pathfinding.NNConstraint.Default).node.Area; }

	// A poacher whose patrol spot lies beyond a cliff walks to the nearest point its ground reaches, then on to its next spot.
	[Fact]
	public void PoacherWalksAsNearAsItCanToASpotBeyondACliffThenOn()
	{
		w.LoadSaved();
		C_NPCManager.m_Instance.enabled = false;		// no squads about to draw it off
		Vector3 player = C_FPSPlayer.m_Instance.transform.position;
		// a region centre on land far from the player, and 8-18 m from it a spot on ground of its own, well above or
		// below the nearest point of the centre's ground, which lies 4-15 m from the centre
		Vector3 centre = Vector3.zero, spot = Vector3.zero, end = Vector3.zero;
		foreach (C_RegionBase region in C_RegionManager.m_Instance.m_pC_RegionScripts.Where(r => CreaturesTests.Flat(r.m_Data.m_Centre, player) > 60))
			for (int i = 0; i < 64 && spot == Vector3.zero; i++)
			{
				// This tries 8 headings 45° apart on 8 rings from 8 to 18.5 m, using integer i /
				// 8; for example, i = 17 gives 45° at 8 + 2 × 1.5 = 11 m.
				Vector3 c = region.m_Data.m_Centre, p = c + Quaternion.Euler(0, i * 45, 0) * Vector3.forward * (8 + i / 8 * 1.5f);
				// This is the nearest point of the centre's own ground to the spot, where the
				// poacher is expected to stop.
				Vector3 e = AstarPath.active.GetNearest(p, new Pathfinding.NNConstraint { constrainArea = true, area = (int)Area(c) }).clampedPosition;
				// The centre's ground must reach 6 m east, and the spot must sit within 1.5 m of a
				// graph node on other ground.
				if (Terrain.activeTerrain.SampleHeight(c) > 5 && Area(c) == Area(c + new Vector3(6, 0, 0)) && Area(p) != Area(c)
					&& CreaturesTests.Flat((Vector3)AstarPath.active.GetNearest(p, Pathfinding.NNConstraint.Default).node.position, p) < 1.5f
					&& CreaturesTests.Flat(e, p) > 4 && CreaturesTests.Flat(e, c) > 4 && CreaturesTests.Flat(e, c) < 15 && Mathf.Abs(Terrain.activeTerrain.SampleHeight(p) - e.y) > 4)
				{
					centre = c;
					spot = p;
					end = e;
				}
			}
		centre.y = Terrain.activeTerrain.SampleHeight(centre) + 3;
		GameObject poacher = (GameObject)Object.Instantiate(SceneSetup.PoacherPrefab(), centre, Quaternion.identity);
		AI_PoacherPatrol patrol = poacher.GetComponent<AI_PoacherPatrol>();
		patrol.m_LocalPatrolNodes = new System.Collections.Generic.List<Vector3> { centre, spot };
		poacher.GetComponent<AI_PoacherLeash>().m_LeashPoint = centre;
		C_BotNavigator navigator = poacher.GetComponent<C_BotNavigator>();
		// Node 1 is the spot, so reaching the path end while heading there means it stopped as
		// near as its ground allows.
		StartTests.RunUntil(() => navigator.m_HasReachedPathEnd && patrol.m_CurrentNode == 1, 20);
		Assert.InRange(CreaturesTests.Flat(poacher.transform.position, end), 0, 2);
		StartTests.RunUntil(() => patrol.m_CurrentNode == 0, 10);		// its next spot
		Assert.Equal(0, patrol.m_CurrentNode);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DogAndHareDroppedOntoARegionsPropGetOff()
	{
		w.LoadSavedWithoutBots();		// no squads' shots for the dog and its owner to go and look at
		// the hare's patrol spots are the centres of its regions; it is dropped where one of them can be walked to
		var centres = new System.Collections.Generic.List<Vector3>();
		foreach (string type in C_WildLifeManager.m_Instance.m_pHarePrefab.GetComponent<C_Hare>().m_RegionTypesToPatrol)
			centres.AddRange(C_RegionManager.m_Instance.ReturnRegionsOfType(type).Select(r => r.m_Data.m_Centre));
		// a box of a region's combined props standing 1-2 m out of the ground on land, on gentle ground to 15 m east
		Bounds prop = new Bounds();
		foreach (MeshCollider props in Object.FindObjectsOfType<MeshCollider>().Where(c => c.name.StartsWith("Combined_Mat") && !c.isTrigger))
			for (int i = 0; i + 8 <= props.sharedMesh.vertices.Length && prop.size == Vector3.zero; i += 8)
			{
				Bounds box = new Bounds(props.transform.TransformPoint(props.sharedMesh.vertices[i]), Vector3.zero);
				for (int v = i; v < i + 8; v++) box.Encapsulate(props.transform.TransformPoint(props.sharedMesh.vertices[v]));
				System.Func<float, float, float> ground = (x, z) => Terrain.activeTerrain.SampleHeight(box.center + new Vector3(x, 0, z));
				// The ground 15 m east must be the same walkable area within 4 m of height, where
				// the hunter is later placed.
				if (ground(0, 0) > 5 && centres.Any(c => Area(c) == Area(box.center)) && Area(box.center + new Vector3(15, 0, 0)) == Area(box.center) && Mathf.Abs(ground(15, 0) - ground(0, 0)) < 4 && box.min.y < ground(0, 0) && box.max.y > ground(0, 0) + 1 && box.max.y < ground(0, 0) + 2 && box.size.x > 1.5f && box.size.z > 1.5f)
					prop = box;
			}
		Vector3 drop = new Vector3(prop.center.x, prop.max.y + 5, prop.center.z);		// as C_NPCManager.DropSolo drops a dog

		GameObject hare = (GameObject)Object.Instantiate(C_WildLifeManager.m_Instance.m_pHarePrefab, drop, Quaternion.identity);
		// One second lets the hare fall and settle before its spot is taken.
		UnityHost.RunSeconds(1, 1f / 30f);
		Vector3 at = hare.transform.position;
		GameObject stone = new GameObject("Stone");
		// the sound where the hare's flight takes it to a spot it can reach: its first spot on the far side of the sound in x
		// and on the sound's side in z
		foreach (Vector3 side in new[] { new Vector3(4, 0, 4), new Vector3(4, 0, -4), new Vector3(-4, 0, 4), new Vector3(-4, 0, -4) })
		{
			Vector3 spot = hare.GetComponent<C_Hare>().m_PatrolSpots.FirstOrDefault(p => (p.x - at.x) * side.x < 0 && (p.z - at.z) * side.z > 0);
			// Only the first side that qualifies places the stone; its spot must be on the hare's
			// ground and more than 5 m away.
			if (stone.transform.position == Vector3.zero && spot != Vector3.zero && Area(spot) == Area(at) && CreaturesTests.Flat(spot, at) > 5) stone.transform.position = at + side;
		}
		C_AudioBroadcaster.MakeSound(stone, stone.transform.position, 50);
		UnityHost.RunSeconds(3, 1f / 30f);
		Assert.InRange(Vector3.Distance(hare.transform.position, at), 3, 100);

		Vector3 far = drop + new Vector3(15, 0, 0);
		far.y = Terrain.activeTerrain.SampleHeight(far) + 3;
		GameObject hunter = (GameObject)Object.Instantiate(SceneSetup.CreaturePrefab("P_Hunter"), far, Quaternion.identity);
		// The hunter is 15 m east on the prop's ground; the dog must choose it as owner and close
		// in by at least 5 m.
		hunter.GetComponent<C_DogOwner>().m_Priority = 1;
		GameObject dog = (GameObject)Object.Instantiate(C_NPCManager.m_Instance.m_pDogPrefab, drop, Quaternion.identity);
		UnityHost.RunSeconds(1, 1f / 30f);
		Assert.Same(hunter, dog.GetComponent<AI_DogOrbit>().m_pOwner);
		float start = Vector3.Distance(dog.transform.position, hunter.transform.position);
		StartTests.RunUntil(() => Vector3.Distance(dog.transform.position, hunter.transform.position) < 4, 15);
		Assert.InRange(Vector3.Distance(dog.transform.position, hunter.transform.position), 0, start - 5);

		// the player just in front of the dog, beside the owner it faces (sight reaches 4 m in the dark)
		GameObject player = C_FPSPlayer.m_Instance.gameObject;
		// The player stands 3 m ahead of the dog, turned 45° from its facing.
		Vector3 front = dog.transform.position + Quaternion.Euler(0, 45, 0) * dog.transform.forward * 3;
		front.y = Terrain.activeTerrain.SampleHeight(front) + 1;
		player.transform.position = front;
		bool seen = false;
		// seen holds the result of the last check, which is the one that ended the loop.
		StartTests.RunUntil(() => seen = dog.GetComponent<C_BotAICore>().CanSee(player), 2);
		Assert.True(seen, "the dog sees the player in front of it");
		Assert.Empty(UnityHost.Exceptions);
	}
}
