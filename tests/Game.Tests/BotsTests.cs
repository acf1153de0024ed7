using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Jobs 29-32: the bot brain with its sight, hearing and aggro; the NPC manager; the poacher; the squire.
// Each test starts the game scene as built, lays a floor in place of its placeholder island, stands its player there
// (the FPS controller kept off) and drops the game's bot prefabs.
public class BotsTests
{
	/// <summary>
	/// Each step advances game time by one frame at 30 frames a second.
	/// </summary>
	const float kStep = 1f / 30f;
	GameObject m_Player;

	void Begin(Vector3 playerPosition)
	{
		StartTests.StartToGameSceneWithoutIsland();							// a floor instead of the placeholder island
		C_ChangeIslands.m_Instance.m_SeaLevel = -10;						// with no sea over it
		// The cheats are turned off here so that every test starts with the player visible and
		// sounds heard, whatever an earlier test set.
		God.Settings.Invisible = false;
		God.Settings.IgnoreAudio = false;
		// The stats start at zero, because the first test asserts exactly one sighting.
		C_GameStatsManager.m_Instance.Reset();
		GameObject floor = new GameObject("Floor");
		// The box is 1 m thick and centred at y = -0.5, so its top face lies at y = 0, where the
		// bots are spawned.
		floor.AddComponent<BoxCollider>().size = new Vector3(600, 1, 600);
		floor.transform.position = new Vector3(0, -0.5f, 0);

		m_Player = GameObject.Find("P_PlayerSystem");
		// With both controllers off, only the test's own position writes move the player.
		m_Player.GetComponent<vp_FPSController>().enabled = false;
		m_Player.GetComponent<C_FPSPlayer>().enabled = false;
		m_Player.transform.position = playerPosition;
		// One frame, so the floor and the player's position are in place before any bot is
		// spawned.
		UnityHost.Step(kStep);
	}

	// A bot placed as the NPC manager places it: its patrol spots (behind it, and ahead where it heads first) and leash point set.
	static GameObject Spawn(GameObject prefab, Vector3 position, Vector3 facing)
	{
		GameObject bot = (GameObject)Object.Instantiate(prefab, position, Quaternion.LookRotation(facing));
		// For example, at the origin facing +z the spots are (0, 0, -25) and (0, 0, 25).
		List<Vector3> spots = new List<Vector3> { position - facing * 25, position + facing * 25 };
		if (bot.GetComponent<AI_PoacherPatrol>() != null) bot.GetComponent<AI_PoacherPatrol>().m_LocalPatrolNodes = spots;
		if (bot.GetComponent<AI_SquirePatrol>() != null) bot.GetComponent<AI_SquirePatrol>().m_LocalPatrolNodes = spots;
		if (bot.GetComponent<AI_PoacherLeash>() != null) bot.GetComponent<AI_PoacherLeash>().m_LeashPoint = position;
		if (bot.GetComponent<AI_SquireLeash>() != null) bot.GetComponent<AI_SquireLeash>().m_LeashPoint = position;
		// One frame, so the bot has picked its first state before a test reads it; the sight test
		// asserts "Patrol" straight away.
		UnityHost.Step(kStep);
		return bot;
	}

	static string State(GameObject bot)
	{
		return bot.GetComponent<C_BotAICore>().m_CurrentStateName;
	}

	static void NoExceptions()
	{
		// The failure message shows only the first two exceptions.
		Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions.Take(2)));
	}

	static GameObject Wall(Vector3 position, Vector3 size)
	{
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = size;
		wall.transform.position = position;
		return wall;
	}

	// Job 29: the player walks into a poacher's view: it glimpses, then attacks (the highest willing state).
	[Fact]
	public void PoacherThatSeesThePlayerGlimpsesThenAttacks()
	{
		Begin(new Vector3(0, 1, 10));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		C_Character character = poacher.GetComponent<C_Character>();

		// RunUntil returns at the condition or at its time limit, so the assert after it checks
		// which one happened.
		StartTests.RunUntil(() => State(poacher) == "Attack", 3);
		Assert.Equal("Attack", State(poacher));
		// One frame after reaching Attack the indicator still shows glimpse; combat follows within
		// 4 s.
		UnityHost.Step(kStep);
		Assert.Equal(StateIndicator.glimpse, character.m_StateIndicator);
		StartTests.RunUntil(() => character.m_StateIndicator == StateIndicator.combat, 4);
		Assert.Equal(StateIndicator.combat, character.m_StateIndicator);
		Assert.Equal(1, C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted);
		NoExceptions();
	}

	// Sight: inside the cone and the stealth-adjusted range, with a clear ray; not behind, beyond, or behind a wall.
	[Fact]
	public void SightNeedsConeRangeAndClearRay()
	{
		Begin(new Vector3(0, 1, -10));										// behind it
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		C_BotAICore brain = poacher.GetComponent<C_BotAICore>();
		Assert.Equal("Patrol", State(poacher));
		// The range is read before the stealth change, so range + 3 is beyond the plain range (20
		// would put the player at z = 23).
		float range = brain.m_ViewConeDistance;

		Assert.False(brain.CanSee(m_Player));
		m_Player.transform.position = new Vector3(0, 1, 10);
		Assert.True(brain.CanSee(m_Player));
		m_Player.transform.position = new Vector3(0, 1, range + 3);		// beyond its range
		Assert.False(brain.CanSee(m_Player));
		// With the moving visibility set, the range reaches past those extra 3 m; the step lets
		// the stealth monitor take it in.
		C_PlayerStealthMonitor.m_Instance.m_MovingVisibilty = 5;			// a moving player shows further
		C_FPSPlayer.m_Instance.m_IsMoving = true;
		UnityHost.Step(kStep);
		Assert.True(brain.CanSee(m_Player));
		// The wall spans x -2..2 and y -1..3 at z = 5, across the line from the bot to the player
		// at y = 1.
		Wall(new Vector3(0, 1, 5), new Vector3(4, 4, 0.5f));				// cover between them
		Assert.False(brain.CanSee(m_Player));
	}

	// The cheat and the ignorant faction (dogs) keep characters out of the visible hostiles.
	[Fact]
	public void InvisibleCheatAndDogFactionAreNotSeen()
	{
		Begin(new Vector3(0, 1, 8));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		C_BotAICore brain = poacher.GetComponent<C_BotAICore>();
		Assert.Contains(m_Player.GetComponent<C_Character>(), brain.GetVisibleHostiles());

		God.Settings.Invisible = true;
		UnityHost.Step(kStep);
		Assert.DoesNotContain(m_Player.GetComponent<C_Character>(), brain.GetVisibleHostiles());
		// Turned off again, so that only the faction keeps the player out of the list in the next
		// check.
		God.Settings.Invisible = false;

		m_Player.GetComponent<C_Character>().m_Faction = C_Character.EnumFaction.Faction3;
		UnityHost.Step(kStep);
		// The list is asserted empty, not just free of the player.
		Assert.Empty(brain.GetVisibleHostiles());
	}

	// Hearing: a sound louder than the threshold at the bot's distance sends it to investigate; quieter ones and the
	// ignored NPC noises don't.
	[Fact]
	public void PoacherInvestigatesSoundsAboveItsThreshold()
	{
		Begin(new Vector3(0, 1, -30));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		GameObject noise = new GameObject("Noise");
		Vector3 where = new Vector3(10, 0, 0);

		C_AudioBroadcaster.MakeSound(noise, where, 4);						// 0.4 at 10 m: below 0.5
		// This one is far louder but of the Raven type, so the type alone keeps the bot from
		// reacting.
		C_AudioBroadcaster.MakeSound(noise, where, 50, (int)C_AudioBroadcaster.TYPE.Raven);
		UnityHost.Step(kStep);
		Assert.Equal("Patrol", State(poacher));

		// By the same scaling as above, 20 at 10 m gives 2, which is above 0.5.
		C_AudioBroadcaster.MakeSound(noise, where, 20);
		UnityHost.Step(kStep);
		Assert.Equal("Investigate", State(poacher));
		Assert.Equal(StateIndicator.searching, poacher.GetComponent<C_Character>().m_StateIndicator);
		StartTests.RunUntil(() => (poacher.transform.position - where).magnitude < 3, 10);
		Assert.True((poacher.transform.position - where).magnitude < 3);
		NoExceptions();
	}

	// A poacher standing at the end of its path hears a sound 12 m away: it investigates and walks to it.
	[Fact]
	public void PoacherStandingAtItsPathsEndWalksToASound()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		// The bot first reaches its path end and then stands there one more second, so the sound
		// finds it at rest.
		StartTests.RunUntil(() => poacher.GetComponent<C_BotNavigator>().m_HasReachedPathEnd, 30);
		UnityHost.RunSeconds(1, kStep);
		Vector3 where = poacher.transform.position + new Vector3(12, 0, 0);

		C_AudioBroadcaster.MakeSound(new GameObject("Noise"), where, 20);
		UnityHost.Step(kStep);
		Assert.Equal("Investigate", State(poacher));
		StartTests.RunUntil(() => (poacher.transform.position - where).magnitude < 3, 10);
		Assert.True((poacher.transform.position - where).magnitude < 3);
	}

	// Priorities: a higher state pre-empts a lower one; a lower request doesn't take it back; when the current state
	// stops wanting, the highest willing one runs (idle when the patrol pauses).
	[Fact]
	public void HigherStatesPreemptAndTheHighestWillingRuns()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		C_BotAICore brain = poacher.GetComponent<C_BotAICore>();
		AI_PoacherPatrol patrol = poacher.GetComponent<AI_PoacherPatrol>();
		AI_PoacherLeash leash = poacher.GetComponent<AI_PoacherLeash>();
		leash.m_LeashPoint = poacher.transform.position;
		Assert.Equal("Patrol", State(poacher));

		// Searching outranks Patrol, so the search point alone switches the state on the next
		// frame.
		poacher.GetComponent<AI_PoacherSearch>().SetSearchPoint(new Vector3(5, 0, 5), Vector3.forward);
		UnityHost.Step(kStep);
		Assert.Equal("Searching", State(poacher));
		brain.RequestStateChange(patrol);									// lower: ignored
		// The leash request also leaves Searching in place.
		brain.RequestStateChange(leash);
		Assert.Equal("Searching", State(poacher));

		// A search time of zero ends the search, so the highest willing state, Patrol, takes over.
		poacher.GetComponent<AI_PoacherSearch>().m_HowLongToSearch = 0;
		StartTests.RunUntil(() => State(poacher) != "Searching", 10);
		Assert.Equal("Patrol", State(poacher));
		// The 20 s pause keeps Idle in place while it is asserted.
		patrol.m_IdlePause = 20;
		patrol.PausePatrol();
		UnityHost.Step(kStep);
		Assert.Equal("Idle", State(poacher));
	}

	// Job 31: the poacher lays a trap on each patrol node; the trap snaps on the player, not on poachers; the poacher
	// turns to the trapped player and fires.
	[Fact]
	public void PoacherLaysTrapsAndShootsAtWhatTheyCatch()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject prefab = SceneSetup.PoacherPrefab();
		AI_PoacherPatrol prefabPatrol = prefab.GetComponent<AI_PoacherPatrol>();
		// The poacher is instantiated directly, not through Spawn, so that its three nodes and the
		// left trap are in place before any frame runs.
		GameObject poacher = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		AI_PoacherPatrol patrol = poacher.GetComponent<AI_PoacherPatrol>();
		// The middle node, (0, 0, 20), is where the left trap stands.
		patrol.m_LocalPatrolNodes = new List<Vector3> { new Vector3(20, 0, 0), new Vector3(0, 0, 20), new Vector3(-20, 0, 0) };
		poacher.GetComponent<AI_PoacherLeash>().m_LeashPoint = Vector3.zero;
		GameObject holder = GameObject.Find("__Projectiles");
		GameObject left = (GameObject)Object.Instantiate(prefabPatrol.m_pMantrapPrefab, new Vector3(0, 0, 20), Quaternion.identity);
		left.name = "P_ManTrap";												// one left on a node, as by an earlier poacher: kept and watched
		left.transform.parent = holder.transform;
		UnityHost.Run(3, kStep);

		List<C_ManTrap> traps = holder.GetComponentsInChildren<C_ManTrap>().ToList();
		// There are three traps for three nodes: the left one counts for node 1, so no second trap
		// is laid there.
		Assert.Equal(3, traps.Count);
		Assert.True(patrol.m_NodeHasTrap.All(b => b));
		C_ManTrap trap = patrol.m_pTraps[1].GetComponent<C_ManTrap>();

		// The player stands 0.5 m from node 1's trap.
		m_Player.transform.position = new Vector3(0, 1, 20.5f);
		StartTests.RunUntil(() => trap.m_pVictim != null, 4);
		Assert.Same(m_Player, trap.m_pVictim);
		Assert.True(trap.m_TrapClosed);

		C_AudioReceiver ear = new GameObject("Ear").AddComponent<C_AudioReceiver>();	// hears the poacher's shots
		// A threshold of 0 lets every sound reach the ear, however far away it is; only sounds
		// from the poacher are counted.
		ear.AudioVolumeThreshold = 0;
		int shots = 0;
		ear.SoundHeard += (sender, e) => { if (e.Source == poacher) shots++; };
		StartTests.RunUntil(() => shots > 0, 12);
		Assert.True(shots > 0);
		NoExceptions();
	}

	// The man-trap's victims: poachers walk over it; a hare breaks it; anyone else is caught and told so.
	[Fact]
	public void ManTrapIgnoresPoachersBreaksOnHaresAndCatchesOthers()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject trapPrefab = SceneSetup.PoacherPrefab().GetComponent<AI_PoacherPatrol>().m_pMantrapPrefab;
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), new Vector3(30, 0, 0), Vector3.forward);
		Assert.Equal((int)C_Character.FACTION.kPOACHER, poacher.GetComponent<C_Character>().m_Faction);

		// This trap is 0.5 m ahead of the poacher; after 2.5 s it must still be open and empty.
		GameObject first = (GameObject)Object.Instantiate(trapPrefab, new Vector3(30, 0.2f, 0.5f), Quaternion.identity);
		UnityHost.RunSeconds(2.5f, kStep);
		Assert.Null(first.GetComponent<C_ManTrap>().m_pVictim);
		Assert.False(first.GetComponent<C_ManTrap>().m_TrapClosed);

		GameObject hare = new GameObject("Hare");
		hare.transform.position = new Vector3(-30, 0, 0);
		// The hare is a bare character that has only a faction, so the trap can tell it only by
		// that faction.
		hare.AddComponent<C_Character>().m_Faction = (int)C_Character.FACTION.kHARE;
		GameObject second = (GameObject)Object.Instantiate(trapPrefab, new Vector3(-30, 0.2f, 0), Quaternion.identity);
		UnityHost.RunSeconds(2.5f, kStep);
		// Unity's == reports a destroyed object as null even while the C# reference remains.
		Assert.True(second == null);
		Assert.NotNull(GameObject.Find("P_BrokenTrap(Clone)"));
	}

	// Job 31: seen, then lost from view: the poacher hunts the player, searches, then goes back to its patrol.
	[Fact]
	public void PoacherHuntsALostTargetThenSearchesThenPatrols()
	{
		Begin(new Vector3(0, 1, 8));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		poacher.GetComponent<AI_PoacherLeash>().m_LeashPoint = Vector3.zero;
		C_Character character = poacher.GetComponent<C_Character>();
		StartTests.RunUntil(() => character.m_StateIndicator == StateIndicator.combat, 5);

		m_Player.transform.position = new Vector3(0, 1, 30);
		// A wall 20 m wide and 6 m high at z = 12 cuts the poacher's view of the player at z = 30.
		Wall(new Vector3(0, 1, 12), new Vector3(20, 6, 0.5f));
		StartTests.RunUntil(() => State(poacher) == "Hunting", 3);
		Assert.Equal(StateIndicator.hunting, character.m_StateIndicator);
		StartTests.RunUntil(() => State(poacher) == "Searching", 8);
		Assert.Equal(StateIndicator.searching, character.m_StateIndicator);
		StartTests.RunUntil(() => State(poacher) == "Patrol" || State(poacher) == "Idle", 15);
		Assert.Contains(State(poacher), new[] { "Patrol", "Idle" });
		NoExceptions();
	}

	// In the game scene, once P_AStar has scanned as an island's load does, a poacher walks round a wall to the
	// patrol spot behind it.
	[Fact]
	public void PoacherWalksRoundAWallToItsPatrolSpot()
	{
		SceneSetup.s_WorldSize = 128;
		// The finally block restores the default size of 1024 even if starting the scene throws,
		// since the other tests expect it.
		try { StartTests.StartToGameScene(); } finally { SceneSetup.s_WorldSize = 1024; }
		GameObject.Find("P_PlayerSystem").transform.position = new Vector3(10, 6, 10);
		Wall(new Vector3(64, 6.5f, 64), new Vector3(12, 3, 0.5f));
		// The scan runs after the wall is placed, so the graph includes the wall.
		GameObject.Find("P_AStar").GetComponent<AstarPath>().Scan();
		Vector3 spot = new Vector3(64, 5, 70);
		GameObject poacher = (GameObject)Object.Instantiate(SceneSetup.PoacherPrefab(), new Vector3(64, 5, 58), Quaternion.identity);
		// Both nodes are the same spot, so whichever node it heads for lies beyond the wall, which
		// stands between z = 58 and z = 70.
		poacher.GetComponent<AI_PoacherPatrol>().m_LocalPatrolNodes = new List<Vector3> { spot, spot };
		poacher.GetComponent<AI_PoacherLeash>().m_LeashPoint = poacher.transform.position;
		StartTests.RunUntil(() => (poacher.transform.position - spot).magnitude < 2, 25);
		Assert.InRange((poacher.transform.position - spot).magnitude, 0, 2);
	}

	// Job 31: a poacher far from its leash point walks back and lets go of the leash near it.
	[Fact]
	public void PoacherReturnsToItsLeash()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), new Vector3(25, 0, 0), Vector3.forward);
		AI_PoacherLeash leash = poacher.GetComponent<AI_PoacherLeash>();
		leash.m_LeashPoint = Vector3.zero;
		// The poacher starts 25 m from its leash point with the leash already active, and must let
		// go within 11 m.
		leash.m_BeActive = true;
		UnityHost.Step(kStep);
		Assert.Equal("Leash", State(poacher));
		StartTests.RunUntil(() => !leash.m_BeActive, 15);
		Assert.False(leash.m_BeActive);
		Assert.True(poacher.transform.position.magnitude < 11);
	}

	// Job 32: a squire ignores the player it sees until hurt, then attacks.
	[Fact]
	public void SquireTurnsHostileWhenHurt()
	{
		Begin(new Vector3(0, 1, 8));
		GameObject squire = Spawn(SceneSetup.SquirePrefab(), Vector3.zero, Vector3.forward);
		squire.GetComponent<AI_SquireLeash>().m_LeashPoint = Vector3.zero;
		// For 2 s the squire has the player 8 m in front of it and does not attack.
		UnityHost.RunSeconds(2, kStep);
		Assert.Contains(State(squire), new[] { "Idle", "Patrol" });

		squire.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(5, m_Player.transform.position, m_Player));
		StartTests.RunUntil(() => State(squire) == "Attack", 2);
		Assert.Equal("Attack", State(squire));
		NoExceptions();
	}

	// A bot killed drops its gear and leaves a ragdoll; the others stop counting it.
	// Job 32: a squire whose region has a single patrol spot walks to it and picks it again, and the game runs on.
	[Fact]
	public void SquireWithOnePatrolSpotKeepsTheGameRunning()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject squire = (GameObject)Object.Instantiate(SceneSetup.SquirePrefab(), Vector3.zero, Quaternion.identity);
		Vector3 spot = new Vector3(0, 0, 12);
		squire.GetComponent<AI_SquirePatrol>().m_LocalPatrolNodes = new List<Vector3> { spot };
		squire.GetComponent<AI_SquireLeash>().m_LeashPoint = Vector3.zero;
		// The game runs on another task with a 120 s wall-clock limit, so a loop that never ends
		// fails the test instead of hanging the run.
		Task play = Task.Run(() => UnityHost.RunSeconds(10, kStep));
		Assert.True(play.Wait(System.TimeSpan.FromSeconds(120)), "the game froze");
		Assert.True((squire.transform.position - spot).magnitude < 3, "reached its spot " + squire.transform.position);
		NoExceptions();
	}

	[Fact]
	public void DeadPoacherDropsItsGear()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		C_Character character = poacher.GetComponent<C_Character>();
		GameObject hat = poacher.GetComponent<C_PoacherGear>().m_HatAnchor;

		// Damage of 500 in a single frame destroys the poacher, takes it off the character list
		// and drops its hat.
		poacher.SendMessage("ReceiveDamage", new C_IncomingDamageInformation(500, m_Player.transform.position, m_Player));
		UnityHost.Step(kStep);

		Assert.True(poacher == null);
		Assert.DoesNotContain(character, C_Character.C_CharacterList.Characters);
		Assert.Equal("__DroppedItems", hat.transform.parent.name);
		Assert.NotNull(hat.GetComponent<Rigidbody>());
		Assert.NotNull(GameObject.Find("RaggyDoll"));
	}

	// The HUD's icon over a bot follows its state.
	[Fact]
	public void IndicatorShowsTheBotsState()
	{
		Begin(new Vector3(0, 1, 8));
		GameObject hud = new GameObject("P_BotIndicators");
		C_BotIndicators indicators = hud.AddComponent<C_BotIndicators>();
		indicators.m_pFPSCam = new GameObject("FPSCam").AddComponent<Camera>();
		indicators.m_pUICam = new GameObject("UiCam").AddComponent<Camera>();
		indicators.m_pIndicatorSpritePrefab = SceneSetup.IndicatorSpritePrefab();
		UnityHost.Step(kStep);
		// The sprites are shown before the bot exists; index 0 below is then the only bot's
		// sprite.
		indicators.ShowSprites();

		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		UnityHost.Step(kStep);
		Assert.Equal(StateIndicator.none, indicators.m_pSpriteToggles[0].StateNum);
		StartTests.RunUntil(() => poacher.GetComponent<C_Character>().m_StateIndicator == StateIndicator.combat, 5);
		// One more frame lets the HUD pick up the new indicator.
		UnityHost.Step(kStep);
		Assert.Equal(StateIndicator.combat, indicators.m_pSpriteToggles[0].StateNum);
		Assert.True(indicators.m_pSpriteToggles[0].renderer.enabled);
	}

	// Job 30: the manager spawns the stage's poachers and squires in their regions away from the player, one a pulse,
	// counting them by faction, and tops them up when one dies.
	[Fact]
	public void NPCManagerSpawnsAwayFromThePlayerAndTopsUp()
	{
		Begin(new Vector3(0, 1, 0));
		new GameObject("P_Progress").AddComponent<C_ProgressManager>();
		C_RegionManager regions = new GameObject("P_RegionManager").AddComponent<C_RegionManager>();
		// The nearest region centre is 50 m from the player at the origin.
		regions.m_pC_RegionScripts = new C_RegionBase[]
		{
			Region("Forest", new Vector3(50, 2, 0)), Region("Forest", new Vector3(200, 2, 0)),
			Region("Copse", new Vector3(0, 2, 200)), Region("Forest", new Vector3(-200, 2, 0)),
			Region("Village", new Vector3(0, 2, -200)),
		};
		C_NPCManager manager = SceneSetup.NPCManager();
		S_NPCStage stage = manager.m_DefaultReleaseStages[0];
		// Every other count is zeroed, so only two poachers and one squire are wanted.
		stage.m_DesiredBotsPerFaction = stage.m_DesiredNumDogs = stage.m_DesiredNumScareCrows = stage.m_DesiredNumRiders = 0;
		stage.m_HasLandowner = false;
		stage.m_DesiredNumPoachers = 2;
		stage.m_DesiredNumSquires = 1;
		manager.m_RespawnInterval = 1;
		UnityHost.Step(kStep);
		// With a 1 s interval, the 2.5 s below allows the three spawns the test asserts.
		manager.m_IsActive = true;

		UnityHost.RunSeconds(2.5f, kStep);
		// Faction 0 is left out of the bots counted here.
		List<C_Character> bots = C_Character.C_CharacterList.Characters.Where(c => c.m_Faction != 0).ToList();
		Assert.Equal(2, bots.Count(c => c.m_Faction == (int)C_Character.FACTION.kPOACHER));
		Assert.Equal(1, bots.Count(c => c.m_Faction == C_Character.EnumFaction.Squire));
		Assert.All(bots, c => Assert.True(Vector3.Distance(c.transform.position, m_Player.transform.position) >= manager.m_SpawnDistance));

		// One poacher is killed; the 3 s that follow allow a top-up, and both the scene and the
		// manager's count must be back at 2.
		bots.First(c => c.m_Faction == C_Character.EnumFaction.Poacher).SendMessage("Detonate");
		UnityHost.RunSeconds(3, kStep);
		Assert.Equal(2, C_Character.C_CharacterList.Characters.Count(c => c.m_Faction == C_Character.EnumFaction.Poacher));
		Assert.Equal(2, manager.m_NumBotsPerFaction[(int)C_Character.FACTION.kPOACHER]);
		NoExceptions();
	}

	static C_RegionBase Region(string type, Vector3 centre)
	{
		C_RegionEmpty region = new GameObject("Region_" + type).AddComponent<C_RegionEmpty>();
		region.m_Data = new C_RegionData { m_RegionName = type, m_Centre = centre, m_NumProps = 3 };
		return region;
	}

	// The navigator: keeps its path while the destination stays, asks for a new one when it moves, and
	// reports reaching the end (cleared by a new destination).
	[Fact]
	public void NavigatorRepathsOnlyWhenTheDestinationMoves()
	{
		Begin(new Vector3(0, 1, -60));
		GameObject poacher = Spawn(SceneSetup.PoacherPrefab(), Vector3.zero, Vector3.forward);
		poacher.GetComponent<AI_PoacherPatrol>().m_IdlePause = 1000;
		// The patrol is paused for 1000 s, so it does not steer the navigator during these checks.
		poacher.GetComponent<AI_PoacherPatrol>().PausePatrol();
		UnityHost.Step(kStep);
		C_BotNavigator navigator = poacher.GetComponent<C_BotNavigator>();
		Seeker seeker = poacher.GetComponent<Seeker>();
		Vector3 direction = Vector3.zero;
		navigator.SetNavigationDirectionDelegate(d => direction = d);
		// The position is reset after the step, so each expected direction is measured from the
		// origin.
		poacher.transform.position = Vector3.zero;

		navigator.NavigateTowards(new Vector3(0, 0, 3), 0.5f);
		Pathfinding.Path first = seeker.GetCurrentPath();
		// From the origin, (0, 0, 3) lies along +z.
		Assert.True((direction - Vector3.forward).magnitude < 1e-4f);
		navigator.NavigateTowards(new Vector3(0, 0, 3), 0.5f);
		// The same destination keeps the same path object; a moved destination gives a new one.
		Assert.Same(first, seeker.GetCurrentPath());
		navigator.NavigateTowards(new Vector3(3, 0, 0), 0.5f);
		Assert.NotSame(first, seeker.GetCurrentPath());
		Assert.True((direction - Vector3.right).magnitude < 1e-4f);

		// Standing on the destination, the navigator reports the path end and sets the direction
		// to zero.
		poacher.transform.position = new Vector3(3, 0, 0);
		navigator.NavigateTowards(new Vector3(3, 0, 0), 0.5f);
		Assert.True(navigator.HasReachedPathEnd());
		Assert.Equal(Vector3.zero, direction);
		navigator.NavigateTowards(new Vector3(10, 0, 0), 0.5f);
		Assert.False(navigator.m_HasReachedPathEnd);
	}
}
