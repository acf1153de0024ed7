/*
 * Drives the game's player through xUnit facts, each of which runs from the intro to the main
 * menu, loads the game scene, places the player at the island loader's arrival point and then
 * steps frames of a fixed 1/30 s. Between frames the facts set keys, axes and messages. Play is
 * the shared loop; it also closes any tip the text reader opens, so a tip that shows mid-run
 * doesn't stay open over later steps. Hit, Pickup, Count and Flat send damage, put items straight
 * into the inventory, count carried items by name and measure distance on the ground plane. The
 * later facts call component methods directly to check bounds, thresholds and timers, and most end
 * by asserting that UnityHost recorded no exceptions.
 */
using System;
using System.IO;
using TrackIRUnity;
using UnityEngine;
using Xunit;

// Jobs 18, 22, 23, 24, 27, 28: the player in the game scene (no world generated: the flat placeholder island),
// driven through the stand-in's input as a player would; then the rules they rest on.
public class PlayerTests
{
	/// <summary>
	/// Fixed frame length, so Play(1f) runs Math.Round(1 / (1/30)) = 30 frames and Play(0.2f) runs
	/// 6.
	/// </summary>
	const float Dt = 1f / 30f;

	// From the intro to the main menu, then the game scene as the island loader asks for it; the player lands.
	static GameObject StartGameScene(Action atMainMenu = null)
	{
		StartTests.StartToMainMenu(StartTests.NewFolder());
		// The hook runs once the main menu is reached and before the game scene loads, so settings
		// it saves, as EnableTrackIR does, are in place when the scene starts.
		if (atMainMenu != null) atMainMenu();
		Application.LoadLevel("_GameScene");
		// One frame after LoadLevel lets the new scene's objects exist before the C_FPSPlayer and
		// C_ChangeIslands instances are read below.
		UnityHost.Step(Dt);
		// the island loader's last stage places the player at the arrival point
		C_FPSPlayer.m_Instance.InitPosition(C_ChangeIslands.m_Instance.m_ArrivalPoint);
		// Three seconds (90 frames) let the player settle on the ground before callers measure
		// positions.
		Play(3f);
		return GameObject.Find("P_PlayerSystem");
	}

	// Runs the game; a tip the text reader opens is closed, as the player would.
	static void Play(float seconds)
	{
		// Rounded, not truncated, because seconds / Dt is rarely an exact integer in float
		// arithmetic: 0.2 / (1/30) can come out as 5.9999, which a cast alone would turn into 5
		// frames.
		for (int i = (int)Math.Round(seconds / Dt); i > 0; i--)
		{
			UnityHost.Step(Dt);
			// Closing a tip costs one extra frame, so a run in which tips open lasts longer than
			// the requested seconds.
			if (C_MenuTextReader.m_Instance != null && C_MenuTextReader.m_Instance.m_ShowMenu)
			{
				C_MenuTextReader.m_Instance.CloseWindow();
				UnityHost.Step(Dt);
			}
		}
	}

	/// <summary>
	/// Reaches ReceiveDamage on every component of the player and its children; DontRequireReceiver
	/// keeps objects without that method from raising an error. The from point sets the hit's side,
	/// which the damage fact checks with a hit from the player's right.
	/// </summary>
	static void Hit(GameObject player, float amount, Vector3 from)
	{
		player.BroadcastMessage("ReceiveDamage", new C_IncomingDamageInformation(amount, from, null), SendMessageOptions.DontRequireReceiver);
	}

	// An item the player carries (as if picked up): in the player's inventory.
	static GameObject Pickup(GameObject player, string itemName, params Type[] components)
	{
		// The object gets the requested components before the pickup is added, so the IsEquippable
		// check below sees a C_EquippableItem that was passed in.
		GameObject go = new GameObject(itemName, components);
		C_PickupItem item = go.AddComponent<C_PickupItem>();
		item.ItemName = itemName;
		item.Layout = new[] { true };
		item.IsEquippable = go.GetComponent<C_EquippableItem>() != null;
		// A false from AddItem fails the fact here, before any later step relies on the item being
		// carried.
		Assert.True(player.GetComponent<C_Inventory>().AddItem(item));
		return go;
	}

	static int Count(GameObject player, string itemName)
	{
		// Null entries in Items are skipped and names must match exactly, so two Pickup calls with
		// "Bottle" count as 2.
		return player.GetComponent<C_Inventory>().Items.FindAll(i => i != null && i.ItemName == itemName).Count;
	}

	static float Flat(Vector3 a, Vector3 b)
	{
		// Both points are copies because Vector3 is a struct, so zeroing y leaves the caller's
		// vectors alone; height is ignored, e.g. (3, 5, 4) and (0, 0, 0) give 5.
		a.y = b.y = 0f;
		return Vector3.Distance(a, b);
	}

	// ---- the jobs ----

	[Fact]
	public void HeldKeysWalkRunCrouchJumpAndLean()
	{
		GameObject player = StartGameScene();
		C_FPSPlayer fps = C_FPSPlayer.m_Instance;
		Transform cam = player.transform.Find("FPSCamera");
		Vector3 start = player.transform.position;
		float middle = C_WorldGraph.m_Instance.m_WorldDefinition.WorldSize / 2f;
		// The arrival point lies 4 below the world's middle in x and 21 below it in z; a world
		// size of 1024 would put the player at x = 508, z = 491.
		Assert.Equal(new Vector2(middle - 4f, middle - 21f), new Vector2(start.x, start.z));

		Input.SetKey(KeyCode.W, true);
		Play(1f);
		Vector3 walked = player.transform.position;
		Assert.True(fps.m_IsMoving);
		// A second of W moves the player more than 1 m along +z, which is the direction the player
		// faces on arrival.
		Assert.True(walked.z - start.z > 1f, "walked " + (walked - start));
		Assert.StartsWith("Step", player.audio.clip.name);   // a footstep each stride
		Input.SetKey(KeyCode.LeftShift, true);
		Play(1f);
		Assert.True(fps.m_IsRunning && fps.Controller.StateEnabled("Run"));
		// Running is checked by distance: the second second must cover more than 1.3 times the
		// first, so 3 m walked needs over 3.9 m run.
		Assert.True(Flat(player.transform.position, walked) > 1.3f * Flat(walked, start));
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetKey(KeyCode.W, false);
		Play(0.5f);
		// Half a second after both keys are released, both the run flag and the controller's Run
		// state must be off.
		Assert.False(fps.m_IsRunning || fps.Controller.StateEnabled("Run"));

		// C is a toggle: PressKey gives one press, unlike SetKey which holds the key until it is
		// set false; the next press stands the player up.
		Input.PressKey(KeyCode.C);
		Play(0.2f);
		Assert.True(fps.m_IsCrouching && fps.Controller.StateEnabled("Crouch"));
		// Within 0.2 s the eye height must equal the crouch value exactly, not merely be on its
		// way to it.
		Assert.Equal(fps.m_CrouchEyeHeight, fps.m_CurrentEyeHeight);
		Input.PressKey(KeyCode.C);
		Play(0.2f);
		Assert.False(fps.m_IsCrouching);

		// Ground height is taken before the jump; after 0.2 s the player is over 0.3 m up, and 1.5
		// s later back at the same height to one decimal place.
		float ground = player.transform.position.y;
		Input.PressKey(KeyCode.Space);
		Play(0.2f);
		Assert.True(player.transform.position.y > ground + 0.3f);
		Play(1.5f);
		Assert.Equal(ground, player.transform.position.y, 1);

		Input.SetKey(KeyCode.Q, true);
		Play(0.5f);
		Assert.True(fps.m_IsLeaning);
		// The camera's roll is the lean amount times 16 degrees, e.g. a lean amount of 1 gives 16
		// degrees about z.
		Assert.Equal(fps.m_LeanAmount * 16f, cam.eulerAngles.z, 1);
		Input.SetKey(KeyCode.Q, false);
		Play(0.5f);
		Assert.Equal(0f, fps.m_LeanState);
		// DeltaAngle maps the roll into -180..180, so a reading of 359.9 after leaning back counts
		// as near 0.
		Assert.Equal(0f, Mathf.DeltaAngle(0f, cam.eulerAngles.z), 1);

		// a rifle in the first slot: aiming zooms, slows the look and tightens the spread until released
		C_Gun rifle = C_SaveManager.m_Instance.InventoryFindPickupItem("Rifle", 0).GetComponent<C_Gun>();   // the scene's rifle
		// The rifle must be in the inventory before it is assigned to slot 0; Alpha1 then equips
		// slot 0.
		Assert.True(player.GetComponent<C_Inventory>().AddItem(rifle.GetComponent<C_PickupItem>()));
		float spread = rifle.ProjectileSpread;
		C_PlayerEquipmentController.m_Instance.AssignItemToSlot(rifle.GetComponent<C_PickupItem>(), 0);
		Input.PressKey(KeyCode.Alpha1);
		Play(0.2f);
		Assert.Equal("equip_b_1rifle", fps.CurrentWeapon.name);
		// Sensitivity is taken before aiming, since zoom divides it by 2.5: (5, 5) becomes (2, 2)
		// while Mouse1 is held.
		Vector2 sensitivity = fps.m_pvp_FPSCamera.MouseSensitivity;
		Input.SetKey(KeyCode.Mouse1, true);
		Play(0.2f);
		Assert.True(fps.m_pvp_FPSCamera.StateEnabled("Zoom"));
		Assert.Equal(sensitivity / 2.5f, fps.m_pvp_FPSCamera.MouseSensitivity);
		// Zoomed spread is the base spread times RifleZoomAccMod, and on release it must equal the
		// saved base exactly.
		Assert.Equal(spread * fps.RifleZoomAccMod, rifle.ProjectileSpread);
		Assert.Null(GameObject.Find("crosshair"));
		Input.SetKey(KeyCode.Mouse1, false);
		Play(0.2f);
		Assert.False(fps.m_pvp_FPSCamera.StateEnabled("Zoom"));
		Assert.Equal(spread, rifle.ProjectileSpread);

		// aiming, then running: letting go of the aim while running gives the spread back too
		Input.SetKey(KeyCode.Mouse1, true);
		Play(0.2f);
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.LeftShift, true);
		Play(0.3f);
		Assert.True(fps.m_IsRunning);
		// Mouse1 is let go while W and Shift are still held, so the aim ends during the run, not
		// after it.
		Input.SetKey(KeyCode.Mouse1, false);
		Play(0.2f);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);
		Assert.Equal(spread, rifle.ProjectileSpread);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DamageShowsOnTheHudAndAtZeroStopsTheControlsAndOpensTheDeadMenu()
	{
		GameObject player = StartGameScene();
		C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
		C_HudUiManager hud = C_HudUiManager.m_Instance;
		vp_FPSCamera cam = player.GetComponentInChildren<vp_FPSCamera>();

		// The hit comes from 5 m to the player's right, so the right damage marker lights and the
		// left stays off; 30 damage takes health from 100 to 70.
		Hit(player, 30f, player.transform.position + player.transform.right * 5f);
		UnityHost.Step(Dt);
		Assert.Equal(70, health.CurrentHealth);
		Assert.Equal("70", hud.HealthLabel.Text);
		Assert.True(hud.m_pDamageRight.renderer.enabled);
		Assert.False(hud.m_pDamageLeft.renderer.enabled);
		// The same hit shakes the camera and starts bleeding.
		Assert.NotEqual(Vector3.zero, cam.ShakeAmplitude);
		Assert.True(player.GetComponent<C_BleedMonitor>().m_IsBleeding);

		// 100 more from behind exceeds the 70 left; health must stop at 0, and the player's
		// control components are turned off.
		Hit(player, 100f, player.transform.position - player.transform.forward);
		UnityHost.Step(Dt);
		Assert.Equal(0, health.CurrentHealth);
		Assert.False(C_FPSPlayer.m_Instance.enabled);
		Assert.False(player.GetComponent<vp_FPSController>().enabled);
		Assert.False(player.GetComponent<C_PlayerEquipmentController>().enabled);
		Assert.Equal(1, C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied);
		// The dead menu is not open in the same frame as the death, so the fact plays 5 s before
		// checking it.
		Play(5f);
		Assert.True(C_MenuDead.m_Instance.m_ShowMenu);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void BleedingStarvingAndWastedTakeTheirToll()
	{
		GameObject player = StartGameScene();
		C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
		C_BleedMonitor bleed = player.GetComponent<C_BleedMonitor>();
		GameObject bleedIndicator = GameObject.Find("Indicator-bleeding");

		bleed.StartBleeding();
		Play(4.1f);
		Assert.Equal(98, health.CurrentHealth);
		Assert.True(bleedIndicator.renderer.enabled);
		// After StopBleeding another 4 s leaves health at 98 and hides the indicator, so stopped
		// bleeding costs nothing more.
		bleed.StopBleeding();
		Play(4f);
		Assert.Equal(98, health.CurrentHealth);
		Assert.False(bleedIndicator.renderer.enabled);

		// Vitality is driven far below zero, yet the label shows 0; 5.1 s of starving then takes
		// one more point, 98 to 97.
		player.GetComponent<C_CharacterVitality>().AddVitality(-1000f);
		Play(5.1f);
		Assert.True(player.GetComponent<C_StarvingMonitor>().m_IsStarving);
		Assert.True(GameObject.Find("Indicator-starving").renderer.enabled);
		Assert.Equal("0", C_HudUiManager.m_Instance.VitalityLabel.Text);
		Assert.Equal(97, health.CurrentHealth);
		Assert.Equal("97", C_HudUiManager.m_Instance.HealthLabel.Text);

		// strong drink: the view wobbles and dreams, psychedelic past 10
		C_WastedMonitor wasted = player.GetComponent<C_WastedMonitor>();
		// 15 is past the threshold of 10, so after a second the weapon camera's dream and wiggle,
		// the audio chorus and the camera shake must all be on.
		wasted.GetWastedAmount(15f);
		Play(1f);
		GameObject weaponCamera = GameObject.Find("WeaponCamera");
		Assert.True(weaponCamera.GetComponent<C_Dream>().enabled && weaponCamera.GetComponent<C_Wiggle>().enabled);
		Assert.True(player.transform.Find("FPSCamera").GetComponent<AudioChorusFilter>().enabled);
		Assert.True(weaponCamera.GetComponent<C_Dream>().mix > 0f);
		Assert.NotEqual(Vector3.zero, player.GetComponentInChildren<vp_FPSCamera>().ShakeAmplitude);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TrapHoldsThePlayerForItsTime()
	{
		GameObject player = StartGameScene();
		C_TrappedMonitor trap = player.GetComponent<C_TrappedMonitor>();
		Vector3 start = player.transform.position;

		// W stays held through the trap, so the player staying within 0.01 m for the first 1.8 s
		// can only come from the trap.
		player.SendMessage("OnTrapped", 4f);
		Input.SetKey(KeyCode.W, true);
		Play(1.8f);
		Assert.True(trap.m_IsTrapped);
		Assert.True(player.GetComponentInChildren<vp_FPSCamera>().StateEnabled("Trapped"));
		Assert.True(GameObject.Find("Indicator-trapped").renderer.enabled);
		Assert.True(Flat(player.transform.position, start) < 0.01f);
		// By 2.8 s the hold has ended and the still-held W has moved the player over 0.3 m.
		Play(1f);
		Assert.False(trap.m_IsTrapped);
		Assert.True(Flat(player.transform.position, start) > 0.3f);
		Input.SetKey(KeyCode.W, false);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void InWaterThePlayerSwimsAndUnderTheSurfaceTheViewChanges()
	{
		GameObject player = StartGameScene();
		C_ChangeIslands islands = C_ChangeIslands.m_Instance;
		// the sea, as the island loader makes it (stage 9), then raised over the placeholder ground
		GameObject sea = (GameObject)UnityEngine.Object.Instantiate(islands.m_pSeaPrefab, new Vector3(0f, islands.m_SeaLevel, 0f), Quaternion.identity);
		sea.name = "P_SeaWater";
		float seaLevel = islands.m_SeaLevel;
		Color airFog = RenderSettings.fogColor;
		GameObject cam = player.transform.Find("FPSCamera/MainCamera").gameObject;
		C_UnderWaterFX fx = cam.GetComponent<C_UnderWaterFX>();
		Play(0.2f);
		Assert.False(fx.m_UnderWater);

		// Raising the sea 5 m over the player puts the player both in and under the water;
		// seaLevel holds the old level to restore.
		islands.m_SeaLevel = player.transform.position.y + 5f;
		Vector3 start = player.transform.position;
		Play(1f);
		C_Swimming swim = player.GetComponent<C_Swimming>();
		Assert.True(C_UnderWaterMonitor.m_Instance.m_IsInWater && C_UnderWaterMonitor.m_Instance.m_IsUnderWater);
		Assert.True(swim.AmISwimming);
		Assert.False(C_FPSPlayer.m_Instance.enabled);
		// No key is held, yet swimming moves the player more than 0.5 m across the ground in a
		// second while C_FPSPlayer is off.
		Assert.True(Flat(player.transform.position, start) > 0.5f);
		Assert.True(fx.m_UnderWater);
		Assert.Equal(fx.m_UnderWaterFogColor, RenderSettings.fogColor);
		Assert.True(cam.GetComponent<Vignetting>().enabled);
		Assert.True(sea.transform.up.y < -0.99f);   // the sea turned over, seen from below

		// Restoring the sea level gives back the walking controller, the fog colour saved before
		// the dive and a sea facing up.
		islands.m_SeaLevel = seaLevel;
		Play(0.5f);
		Assert.False(swim.AmISwimming);
		Assert.True(C_FPSPlayer.m_Instance.enabled);
		Assert.False(fx.m_UnderWater);
		Assert.Equal(airFog, RenderSettings.fogColor);
		Assert.False(cam.GetComponent<Vignetting>().enabled);
		Assert.True(sea.transform.up.y > 0.99f);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 23: the player swims the way the camera looks (facing east, east).
	[Fact]
	public void SwimmingGoesTheWayTheCameraLooks()
	{
		GameObject player = StartGameScene();
		// Angle is (yaw, pitch), so (90, 0) looks level along +x; with no key held the player must
		// move over 0.5 m in x and under 0.1 m in z in a second.
		player.transform.Find("FPSCamera").GetComponent<vp_FPSCamera>().Angle = new Vector2(90f, 0f);
		C_ChangeIslands.m_Instance.m_SeaLevel = player.transform.position.y + 5f;
		Vector3 start = player.transform.position;
		Play(1f);
		Vector3 moved = player.transform.position - start;
		Assert.True(moved.x > 0.5f && Mathf.Abs(moved.z) < 0.1f, moved.ToString());
	}

	[Fact]
	public void HudShowsThePlayersStateBotIconsAndFadingNotices()
	{
		GameObject player = StartGameScene();
		C_HudUiManager hud = C_HudUiManager.m_Instance;
		Assert.Equal("100", hud.HealthLabel.Text);
		Assert.Equal("-", hud.AmmoInBagLabel.Text);
		Assert.Equal("M_HeldNoWeapon", hud.m_pHeldItem.material.name);
		Assert.Equal("VisLevel2", hud.m_pVisCircle.renderer.material.GetTexture("_MainTex").name);
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.LeftShift, true);
		Play(0.5f);
		// Running raises the visibility circle from level 2 to level 4 within half a second.
		Assert.Equal("VisLevel4", hud.m_pVisCircle.renderer.material.GetTexture("_MainTex").name);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);

		// a bot near the player gets its state icon
		GameObject bot = new GameObject("Bot");
		// The character is 10 m in front with state 3; after ShowSprites the first sprite toggle
		// shows state number 3 and the second stays hidden.
		bot.transform.position = player.transform.position + player.transform.forward * 10f;
		C_Character character = bot.AddComponent<C_Character>();
		character.m_StateIndicatorPos = bot.transform;
		character.m_StateIndicator = 3;
		C_BotIndicators.m_Instance.ShowSprites();
		Play(0.1f);
		UIStateToggleBtn icon = C_BotIndicators.m_Instance.m_pSpriteToggles[0];
		Assert.True(icon.renderer.enabled);
		Assert.Equal(3, icon.StateNum);
		Assert.False(C_BotIndicators.m_Instance.m_pSpriteToggles[1].renderer.enabled);

		// the compass strip turns with the player, who turns with the mouse
		Input.SetAxis("Mouse X", 3f);
		Play(0.3f);
		Input.SetAxis("Mouse X", 0f);
		Assert.True(player.transform.eulerAngles.y > 1f);
		Assert.Equal(player.transform.eulerAngles.y / 360f, GameObject.Find("CompassPoints").renderer.material.GetTextureOffset("_MainTex").x, 3);

		// an item's tooltip names the interact key and bobs
		GameObject tip = new GameObject("ToolTip", typeof(MeshFilter), typeof(MeshRenderer), typeof(SpriteText));
		tip.renderer.material = new Material(Shader.Find("Diffuse"));
		tip.transform.position = player.transform.position + player.transform.forward * 3f;
		tip.AddComponent<C_InWorldToolTip>();
		Play(0.5f);
		// The tooltip text is compared exactly, including its line break and the [F] interact key.
		Assert.Equal("检查该项\n按[F]键", tip.GetComponent<SpriteText>().Text);

		C_Notification.m_Instance.ShowNotification("Saved");
		Assert.Equal("Saved", C_Notification.m_Instance.m_pLabel.Text);
		Play(1.5f);
		// The fade timer counts down: between 0.4 and 0.6 after 1.5 s, and after 2 s more it stops
		// at 0 rather than going negative.
		Assert.InRange(C_Notification.m_Instance.m_FadeTimer, 0.4f, 0.6f);
		Play(2f);
		Assert.Equal(0f, C_Notification.m_Instance.m_FadeTimer);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void StatsAreCountedStoredEncryptedAndReadBack()
	{
		GameObject player = StartGameScene();
		C_GameStatsData stats = C_GameStatsManager.m_Instance.m_GameStatsData;
		// 200 damage from the player's own position kills at once and counts one death.
		Hit(player, 200f, player.transform.position);
		UnityHost.Step(Dt);
		Assert.Equal(1, stats.m_TimesDied);

		C_SaveManager.m_Instance.GameStatsSaveData();
		string path = C_SaveManager.m_Instance.m_SavePath.Dynamic + "/GameStats.xml";
		// The saved file's bytes, read as UTF-8, must not contain the field name m_TimesDied, so
		// the stats are not stored as plain XML; Reset then loading must still bring the count
		// back from 0 to 1.
		Assert.DoesNotContain("m_TimesDied", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)));
		C_GameStatsManager.m_Instance.Reset();
		Assert.Equal(0, C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied);
		C_SaveManager.m_Instance.GameStatsLoadData();
		Assert.Equal(1, C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 27: the player's rifle shot and the poacher it kills are counted and shown on the dead screen.
	[Fact]
	public void RifleShotAndAKilledPoacherAreCounted()
	{
		GameObject player = StartGameScene();
		C_PickupItem rifle = C_SaveManager.m_Instance.InventoryFindPickupItem("Rifle", 0);
		Assert.True(player.GetComponent<C_Inventory>().AddItem(rifle));
		// One round in the gun, so the single Mouse0 press fires exactly one shot.
		rifle.GetComponent<C_AmmoOnGun>()._currentAmmo = 1;
		C_PlayerEquipmentController.m_Instance.AssignItemToSlot(rifle, 0);
		Input.PressKey(KeyCode.Alpha1);
		Play(0.2f);
		Transform cam = player.transform.Find("FPSCamera");
		// The poacher stands 8 m along the view with 1 health, so the one shot kills it; it may
		// already be destroyed, hence the null check.
		GameObject poacher = (GameObject)UnityEngine.Object.Instantiate(SceneSetup.PoacherPrefab(), cam.position + cam.forward * 8f, Quaternion.identity);
		poacher.GetComponent<C_CharacterHealth>()._currentHealth = 1f;
		Input.PressKey(KeyCode.Mouse0);
		Play(0.2f);
		Assert.True(poacher == null || poacher.GetComponent<C_CharacterHealth>().IsDead());

		Hit(player, 200f, player.transform.position);
		// RunUntil steps until the dead menu shows, with 10 as its limit; the stats text must then
		// show 1 for both the bot kills and the shots fired.
		StartTests.RunUntil(() => C_MenuDead.m_Instance.m_ShowMenu, 10);
		string text = C_MenuDead.m_Instance.m_pStatsText.Text;
		Assert.True(text.Contains("被杀机器人:1") && text.Contains("开的枪数:1"), text);
	}

	// The control options' TrackIR switch, saved and read back as the options menu and the next start do.
	static void EnableTrackIR()
	{
		// Called from StartGameScene at the main menu, before the game scene loads.
		C_SaveManager.m_Instance.m_ControlSettingsData.EnableTrackIr = true;
		C_SaveManager.m_Instance.ControlsSaveData();
		C_SaveManager.m_Instance.ControlOptionsLoadData();
	}

	[Fact]
	public void TrackIRHeadPoseTurnsTheViewWithinLimitsAndLeans()
	{
		try
		{
			// raw units: the pitch turns by the sensitivity's reduction; yaw and roll run past their limits; x leans right
			TrackIRClient.SetHeadPose(1000f, 5000f, 3000f, 30f, 0f, 0f);
			GameObject player = StartGameScene(EnableTrackIR);
			C_TrackIRCamera trackIR = player.GetComponentInChildren<C_TrackIRCamera>();
			Transform head = player.transform.Find("FPSCamera/MainCamera");   // the view the game renders
			float pitch = 1000f * trackIR.rotationReductionFactor;
			// Pitch is 1000 times rotationReductionFactor, e.g. a factor of 0.01 gives 10 degrees;
			// the range keeps it above 0 and below 59.
			Assert.InRange(pitch, 1f, 59f);
			Assert.Equal(new Vector3(pitch, -60f, 20f), head.GetComponent<FreeLookHandler>().Rotation);
			// Compared through the quaternion because localEulerAngles reports 0..360: a yaw of
			// -60 reads as 300.
			Assert.Equal(Quaternion.Euler(pitch, -60f, 20f).eulerAngles, head.localEulerAngles);
			Assert.True(C_FPSPlayer.m_Instance.m_IsLeaning);
			Assert.Equal(C_FPSPlayer.m_Instance.m_LeanAmount, C_FPSPlayer.m_Instance.m_LeanDirection);
			// The body camera's roll is minus the lean amount times 16, the opposite sign of the Q
			// lean in the walking fact.
			Assert.Equal(-C_FPSPlayer.m_Instance.m_LeanAmount * 16f, Mathf.DeltaAngle(0f, player.transform.Find("FPSCamera").eulerAngles.z), 1);

			TrackIRClient.SetHeadPose(0f, 0f, 0f, 1.5f, 0f, 0f);   // inside the dead zone
			Play(0.1f);
			// AnalogLean of 0 shows an x of 1.5 gives no lean.
			Assert.Equal(0f, C_FPSPlayer.m_Instance.AnalogLean);

			TrackIRClient.ClearHeadPose();
			player = StartGameScene(EnableTrackIR);
			head = player.transform.Find("FPSCamera/MainCamera");
			// With the pose cleared, a fresh start with TrackIR still enabled leaves the head at
			// identity and the player upright.
			Assert.Equal(Quaternion.identity, head.localRotation);
			Assert.False(C_FPSPlayer.m_Instance.m_IsLeaning);
			Assert.Empty(UnityHost.Exceptions);
		}
		finally
		{
			TrackIRClient.ClearHeadPose();
			// Resets the static pose and UseTrackIR even on failure, so facts run later in the
			// same process don't start with this state.
			C_TrackIRCamera.UseTrackIR = true;
		}
	}

	// ---- the rules the jobs rest on ----

	class MessageCounter : MonoBehaviour
	{
		/// <summary>
		/// Added to the player, it counts the GotHit and Detonate messages that reach it by name.
		/// </summary>
		public int m_Hits, m_Detonations;
		void GotHit(C_IncomingDamageInformation info) { m_Hits++; }
		void Detonate() { m_Detonations++; }
	}

	[Fact]
	public void DamageAndHealingStayInBoundsWithTheirEventsAndTheDeathMessage()
	{
		GameObject player = StartGameScene();
		C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
		MessageCounter counter = player.AddComponent<MessageCounter>();
		int changes = 0;
		health.HealthChanged += (s, e) => changes++;

		health.ReceiveDamage(new C_IncomingDamageInformation(30f, Vector3.zero, null));
		Assert.Equal(70, health.CurrentHealth);
		Assert.Equal(1, counter.m_Hits);
		health.Heal(50f);
		Assert.Equal(100, health.CurrentHealth);
		// Healing 50 from 70 stops at 100, and healing by -5 raises no event, so after one hit and
		// one heal the count is 2.
		health.Heal(-5f);
		Assert.Equal(2, changes);

		// With NoPlayerDamage on, the hit neither lowers health nor sends GotHit; the finally
		// resets the static setting even if the call throws.
		God.Settings.NoPlayerDamage = true;
		try { health.ReceiveDamage(new C_IncomingDamageInformation(30f, Vector3.zero, null)); }
		finally { God.Settings.NoPlayerDamage = false; }
		Assert.Equal(100, health.CurrentHealth);
		Assert.Equal(1, counter.m_Hits);

		// 150 against 100 leaves exactly 0 and one Detonate; later damage and healing change
		// nothing, no second Detonate comes, and the event count only rises from 2 to 3.
		health.ReceiveDamage(new C_IncomingDamageInformation(150f, Vector3.zero, null));
		Assert.Equal(0f, health._currentHealth);
		Assert.Equal(1, counter.m_Detonations);
		health.ReceiveDamage(new C_IncomingDamageInformation(10f, Vector3.zero, null));
		health.Heal(10f);
		Assert.Equal(0, health.CurrentHealth);
		Assert.Equal(1, counter.m_Detonations);
		Assert.Equal(3, changes);
	}

	[Fact]
	public void HealthDisplayThresholds()
	{
		GameObject player = StartGameScene();
		C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
		Material label = C_HudUiManager.m_Instance.HealthLabel.renderer.material;
		GrayscaleEffect grey = GameObject.Find("WeaponCamera").GetComponent<GrayscaleEffect>();
		C_DeathMonitor death = player.GetComponent<C_DeathMonitor>();

		// LoseHealth is called without a frame step, and the grey mix must follow at once.
		health.LoseHealth(50f);   // 50: not yet grey
		Assert.Equal(0f, grey.mix);
		health.LoseHealth(10f);   // 40
		Assert.Equal(0.2f, grey.mix, 3);
		Assert.Equal(Color.white, label.GetColor("_Color"));
		Assert.Equal(0f, death.m_HeartBeatVol);

		health.LoseHealth(16f);   // 24: the label flashes red and the heart beats
		float lowest = 1f;
		// Over 15 frames (0.5 s) the red channel stays 1 while green dips below 0.9, so the label
		// flashes red instead of dimming.
		for (int i = 0; i < 15; i++) { UnityHost.Step(Dt); lowest = Mathf.Min(lowest, label.GetColor("_Color").g); Assert.Equal(1f, label.GetColor("_Color").r); }
		Assert.True(lowest < 0.9f);
		Assert.Equal(1f, death.m_HeartBeatVol);
		Assert.True(death.m_pAudioSource.isPlaying);

		// Healing to full resets the colour, the grey mix and the heartbeat volume without a step.
		health.Heal(100f);
		Assert.Equal(Color.white, label.GetColor("_Color"));
		Assert.Equal(0f, grey.mix);
		Assert.Equal(0f, death.m_HeartBeatVol);
	}

	[Fact]
	public void VisibilityShowsInFiveLevelsWithinTheStealthBounds()
	{
		GameObject player = StartGameScene();
		C_HudUiManager hud = C_HudUiManager.m_Instance;
		C_PlayerStealthMonitor stealth = player.GetComponent<C_PlayerStealthMonitor>();
		Func<string> level = () => hud.m_pVisCircle.renderer.material.GetTexture("_MainTex").name;

		// Huge moving and crouch values show the bounds: moving caps visibility at 40 (level 4),
		// crouching floors it at -48 (level 0).
		stealth.m_MovingVisibilty = 1000f;
		Input.SetKey(KeyCode.W, true);
		Play(0.2f);
		Assert.Equal(40f, stealth.m_Visibility);
		Assert.Equal("VisLevel4", level());
		Input.SetKey(KeyCode.W, false);
		stealth.m_CrouchAddValue = 1000f;
		Input.PressKey(KeyCode.C);
		Play(0.2f);
		Assert.Equal(-48f, stealth.m_Visibility);
		Assert.Equal("VisLevel0", level());

		// Setting -30 by hand and calling UpdateVisibilityDisplay gives level 1; AddSpike then
		// swaps the eye to its spike material.
		stealth.m_Visibility = -30f;
		hud.UpdateVisibilityDisplay();
		Assert.Equal("VisLevel1", level());
		Assert.Equal(hud.m_EyeNormal, hud.m_pEye.renderer.material);
		stealth.AddSpike();
		hud.UpdateVisibilityDisplay();
		Assert.Equal(hud.m_EyeSpike, hud.m_pEye.renderer.material);
	}

	[Fact]
	public void TrappedTimerPinsAndReleases()
	{
		GameObject player = StartGameScene();
		C_TrappedMonitor trap = player.GetComponent<C_TrappedMonitor>();
		vp_FPSCamera cam = player.GetComponentInChildren<vp_FPSCamera>();

		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.LeftShift, true);
		Play(0.3f);
		Assert.True(C_FPSPlayer.m_Instance.m_IsRunning);
		player.SendMessage("OnPinned", 4f);   // by a dog: half the time, no shooting
		// Pinning stops the run at once, before any frame is stepped.
		Assert.False(C_FPSPlayer.m_Instance.m_IsRunning);
		// A 4 s pin by a dog lasts about 2 s: still pinned at 1.8 s, released by 2.2 s, and
		// shooting returns with the release.
		Play(1.8f);
		Assert.True(trap.m_IsTrapped && trap.m_ByDog && !trap.m_CanShoot);
		Assert.True(cam.StateEnabled("Pinned"));
		Play(0.4f);
		Assert.False(trap.m_IsTrapped || trap.m_ByDog || cam.StateEnabled("Pinned"));
		Assert.True(trap.m_CanShoot);

		// A 30 s trap still allows shooting; OnReleased ends it without a frame step and clears
		// the Trapped camera state.
		player.SendMessage("OnTrapped", 30f);
		Play(0.1f);
		Assert.True(trap.m_IsTrapped && trap.m_CanShoot);
		player.SendMessage("OnReleased", 0f);
		Assert.False(trap.m_IsTrapped || cam.StateEnabled("Trapped"));
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);
	}

	[Fact]
	public void UsingTheEquippedItemTakesOneAmmoItem()
	{
		GameObject player = StartGameScene();
		Pickup(player, "Bottle");
		Pickup(player, "Bottle");
		// The slot is filled by name; once equipped, the ammo label shows the two bottles carried.
		C_PlayerEquipmentController.m_Instance.m_SlotItems[0] = "ThrowBottles";
		Input.PressKey(KeyCode.Alpha1);
		Play(0.1f);
		Assert.Equal("ThrowBottles", C_PlayerEquipmentController.m_Instance._equippedItem.name);
		Assert.Equal("2", C_HudUiManager.m_Instance.AmmoInBagLabel.Text);

		// One throw removes one bottle, 2 to 1, and the label follows.
		Input.PressKey(KeyCode.Mouse0);
		Play(0.5f);
		Assert.Equal(1, Count(player, "Bottle"));
		Assert.Equal("1", C_HudUiManager.m_Instance.AmmoInBagLabel.Text);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SlotChangeEquipsAndActivatesTheRightItem()
	{
		GameObject player = StartGameScene();
		C_PlayerEquipmentController equipment = C_PlayerEquipmentController.m_Instance;
		GameObject stone = Pickup(player, "Stone");
		Pickup(player, "Bottle");
		equipment.m_SlotItems[0] = "ThrowBottles";
		equipment.m_SlotItems[1] = "ThrowStones";
		// held looks up the equippable object by name in m_EquippableItems; with nothing equipped
		// only the no-weapon hands are active.
		Func<string, GameObject> held = name => Array.Find(equipment.m_EquippableItems, e => e.name == name).gameObject;
		GameObject bottles = held("ThrowBottles"), stones = held("ThrowStones"), hands = held(C_PlayerEquipmentController.NO_WEAPON);
		Assert.True(hands.activeSelf);

		Input.PressKey(KeyCode.Alpha1);
		Play(0.1f);
		Assert.True(bottles.activeSelf && bottles.GetComponent<C_EquippableItem>().m_IsEquipped);
		Assert.False(hands.activeSelf || stones.activeSelf);
		Input.PressKey(KeyCode.Alpha2);
		Play(0.1f);
		Assert.True(stones.activeSelf);
		// m_ActiveEquipSlot is zero-based, so Alpha2 gives 1.
		Assert.Equal(1, equipment.m_ActiveEquipSlot);
		Assert.Same(stones.GetComponent<C_EquippableItem>(), equipment._equippedItem);
		Assert.False(bottles.activeSelf || bottles.GetComponent<C_EquippableItem>().m_IsEquipped);
		Input.PressKey(KeyCode.Alpha3);   // an empty slot changes nothing
		Play(0.1f);
		Assert.Equal(1, equipment.m_ActiveEquipSlot);

		player.GetComponent<C_Inventory>().RemoveItem(stone.GetComponent<C_PickupItem>(), true);   // the last stone gone
		Play(0.1f);
		// With the last stone gone the slot returns to -1, the stones are hidden, and the hands
		// and the no-weapon HUD material come back.
		Assert.Equal(-1, equipment.m_ActiveEquipSlot);
		Assert.False(stones.activeSelf);
		Assert.True(hands.activeSelf);
		Assert.Equal("M_HeldNoWeapon", C_HudUiManager.m_Instance.m_pHeldItem.material.name);
		Assert.Empty(UnityHost.Exceptions);
	}
}
