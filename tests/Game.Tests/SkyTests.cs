using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 40 (day light and sky), 41 (screen effects) and 42 (small scene helpers), through the game scene's setup.
public class SkyTests
{
	/// <summary>
	/// One frame at 30 frames per second. Every step below uses this fixed time, so each run sees
	/// the same frame times.
	/// </summary>
	const float kStep = 1f / 30f;

	static void StartGameScene()
	{
		StartTests.StartToGameScene();
		UnityHost.Exceptions.Clear();   // the other parts' start is their tests' business
	}

	/// <summary>
	/// Only r, g and b are compared, to four decimals. Two colours that differ only in alpha still
	/// pass.
	/// </summary>
	static void AssertColor(Color expected, Color actual)
	{
		Assert.Equal(expected.r, actual.r, 4);
		Assert.Equal(expected.g, actual.g, 4);
		Assert.Equal(expected.b, actual.b, 4);
	}

	[Fact]
	public void KeypadPresetsTimeOfDayCloudsAndSkyFollowTheirSettings()
	{
		StartGameScene();
		daylightsetter presets = Object.FindObjectOfType<daylightsetter>();
		Material sky = GameObject.Find("P_SkySphere2").renderer.material;
		Light sun = GameObject.Find("P_SkyLighting/P_Light").light;

		// Preset 1 from the start, then 2 and 3 on the keypad.
		AssertColor(presets.Set1AmbCol, RenderSettings.ambientLight);
		// Assert.Same checks identity, so the material must hold the preset's own texture object,
		// not an equal one.
		Assert.Same(presets.Set1SkyTex, sky.GetTexture("_Horizon"));
		// A key press shows only after a frame has run, so each preset is read after a step.
		Input.PressKey(KeyCode.Keypad2);
		UnityHost.Step(kStep);
		AssertColor(presets.Set2ShaderCol, sky.color);
		AssertColor(presets.Set2AmbCol, RenderSettings.ambientLight);
		AssertColor(presets.Set2FogCol, RenderSettings.fogColor);
		AssertColor(presets.Set2FogCol, Camera.main.backgroundColor);
		AssertColor(presets.Set2SunCol, sun.color);
		Assert.Equal(presets.Set2SunInt, sun.intensity);
		Assert.Same(presets.Set2SkyTex, sky.GetTexture("_Horizon"));
		Input.PressKey(KeyCode.Keypad3);
		UnityHost.Step(kStep);
		AssertColor(presets.Set3AmbCol, RenderSettings.ambientLight);
		Assert.Equal(presets.Set3SunInt, sun.intensity);
		Assert.Same(presets.Set3SkyTex, sky.GetTexture("_Horizon"));

		// The time of day turns the sun and sets the rays: strong at dawn, none at noon, weak for the moon.
		C_SunManager sunManager = C_SunManager.m_Instance;
		SunShafts shafts = GameObject.Find("MainCamera").GetComponent<SunShafts>();
		Assert.Same(GameObject.Find("P_SkyMoonSun").transform, shafts.sunTransform);
		sunManager.TIME = 7.5f;
		UnityHost.Step(kStep);
		Assert.InRange(GameObject.Find("P_SkyMoonSun").transform.eulerAngles.x, 22.5f, 23f);
		// Intensity must be four times the sun colour's alpha and above 3, so that alpha must
		// exceed 0.75 at 7.5.
		Assert.Equal(sunManager.m_SunColor.a * 4f, shafts.sunShaftIntensity, 3);
		Assert.True(shafts.sunShaftIntensity > 3f);
		AssertColor(sunManager.m_SunColor, shafts.sunColor);
		sunManager.TIME = 12f;
		UnityHost.Step(kStep);
		Assert.Equal(0f, shafts.sunShaftIntensity);
		sunManager.TIME = 19f;
		UnityHost.Step(kStep);
		// At 19 the factor is 1: the intensity equals the alpha itself and must stay below 1.
		Assert.Equal(sunManager.m_SunColor.a, shafts.sunShaftIntensity, 3);
		Assert.True(shafts.sunShaftIntensity < 1f);

		// The clouds scroll; the sky dome follows the camera at its height.
		C_CloudCover clouds = Object.FindObjectOfType<C_CloudCover>();
		Vector2 before = clouds.renderer.material.GetTextureOffset("_MainTex");
		// Twenty steps of 0.1 s. The offset moves m_Stepper.x per second, so the change over 2 s
		// is twice that.
		UnityHost.RunSeconds(2f, 0.1f);
		Vector2 after = clouds.renderer.material.GetTextureOffset("_MainTex");
		Assert.Equal(clouds.m_Stepper.x * 2f, after.x - before.x, 3);
		Transform cam = GameObject.Find("MainCamera").transform;
		cam.position = new Vector3(300f, 20f, 400f);
		UnityHost.Step(kStep);
		Vector3 dome = GameObject.Find("P_SkySphere2").transform.position;
		// Only x and z follow the camera. The dome's y is m_YOffset, not the camera's 20.
		Assert.Equal(new Vector3(300f, Object.FindObjectOfType<C_SkyScroll>().m_YOffset, 400f), dome);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void WispToursThenCirclesTheIslandsMiddleAboveTheGround()
	{
		StartGameScene();
		C_Wisp w = Object.FindObjectOfType<C_Wisp>();
		GameObject wisp = w.gameObject;
		float half = C_WorldGraph.m_Instance.m_BoundarySize / 2f;
		// Half the boundary on x and z is the middle of the square island, at ground level.
		Vector3 stone = new Vector3(half, 0f, half);   // where the centre island's stone circle stands

		// It tours its spots, then guards the middle, circling near it at its fly height over the flat ground.
		for (int i = 0; i < 60 * 20 && w.m_GuardPoint == Vector3.zero; i++) UnityHost.Step(0.05f);
		Assert.Equal(stone, w.m_GuardPoint);
		UnityHost.RunSeconds(3f, 0.05f);
		Vector3 p = wisp.transform.position;
		// Only the horizontal distance to the stone counts here.
		Assert.InRange(new Vector2(p.x - stone.x, p.z - stone.z).magnitude, 0f, 10f);
		Assert.InRange(p.y, 5f + 1f, 5f + 3f);
		Assert.NotEqual(0f, w.m_WingL.eulerAngles.z);

		// Ten seconds after reaching it, it starts to rise away.
		UnityHost.RunSeconds(12f, 0.1f);
		Assert.True(wisp.transform.position.y > p.y + 2f);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void FaderDreamWiggleAndFootstepsChangeTheirValues()
	{
		StartGameScene();
		C_ScreenFader fader = C_ScreenFader.m_Instance;
		// The expected values fit the second argument as a per-second rate. At 2, alpha climbs 0.5
		// in 0.25 s, inside the 0.3–0.7 band, and reaches 1 by 0.5 s.
		fader.StartFade(new Color(0f, 0f, 0f, 1f), 2f);
		UnityHost.RunSeconds(0.25f, 0.05f);
		float mid = fader.m_pMyMat.GetColor("_TintColor").a;
		Assert.InRange(mid, 0.3f, 0.7f);
		UnityHost.RunSeconds(0.5f, 0.05f);
		Assert.Equal(1f, fader.m_pMyMat.GetColor("_TintColor").a);
		Assert.True(fader.renderer.enabled);
		// At rate 4, fading to alpha 0 ends within 0.25 s, and a fully clear fader hides its
		// renderer.
		fader.StartFade(new Color(0f, 0f, 0f, 0f), 4f);
		UnityHost.RunSeconds(0.5f, 0.05f);
		Assert.False(fader.renderer.enabled);

		// The drunk effects on the weapon camera hand their values to the shaders.
		GameObject weaponCamera = GameObject.Find("WeaponCamera");
		C_Dream dream = weaponCamera.GetComponent<C_Dream>();
		dream.enabled = true;
		dream.mix = 0.6f;
		UnityHost.Step(kStep);
		Assert.Equal(0.6f, Shader.GetGlobalFloat("mix"));
		// Both effects write the same global "mix", so the dream is switched off before the
		// wiggle's value is checked.
		dream.enabled = false;
		C_Wiggle wiggle = weaponCamera.GetComponent<C_Wiggle>();
		wiggle.enabled = true;
		wiggle.mix = 0.3f;
		wiggle.scale = 7f;
		wiggle.m_Color = new Color(0.2f, 0.4f, 0.6f, 1f);
		UnityHost.Step(kStep);
		Assert.Equal(0.3f, Shader.GetGlobalFloat("mix"));
		Assert.Equal(7f, Shader.GetGlobalFloat("scale"));
		// No field here sets scale2; the wiggle writes 0.01 for it on its own.
		Assert.Equal(0.01f, Shader.GetGlobalFloat("scale2"));
		AssertColor(wiggle.m_Color, Shader.GetGlobalColor("TintCol"));

		// Each step the camera's bob takes plays a footstep.
		GameObject player = GameObject.Find("P_PlayerSystem");
		// Calls the bob's step callback directly instead of walking the player.
		player.GetComponentInChildren<vp_FPSCamera>().BobStepCallback();
		Assert.True(player.audio.isPlaying);
		Assert.StartsWith("Step", player.audio.clip.name);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SceneHelpersEachDoTheirOneThing()
	{
		// The main menu's camera takes one of its positions.
		StartTests.StartToMainMenu(StartTests.NewFolder());
		C_MainMenuCamPositioner positioner = Object.FindObjectOfType<C_MainMenuCamPositioner>();
		// Unity's == on Vector3 and Quaternion is approximate, so tiny float differences still
		// match a position.
		Assert.Contains(positioner.CamPositions, view => view.transform.position == positioner.Cam.transform.position
			&& view.transform.rotation == positioner.Cam.transform.rotation);
		Application.LoadLevel("_GameScene");
		UnityHost.Run(4, kStep);
		// The load's own exceptions are dropped; only the helpers' are checked below.
		UnityHost.Exceptions.Clear();

		// The debug log shows its lines when k is pressed; the watermark shows the version.
		C_DebugLog log = C_DebugLog.m_Instance;
		log.WriteLine("first");
		log.WriteLine("second");
		// Each WriteLine ends its line with "\n".
		Assert.Contains("first\nsecond\n", log.m_pText.Text);
		Assert.False(log.m_pText.renderer.enabled);
		Input.PressKey(KeyCode.K);
		UnityHost.Run(2, kStep);
		Assert.True(log.m_pText.renderer.enabled);
		Assert.Contains(WatermarkUpdater.VersionNumber, GameObject.Find("Watermark").GetComponent<SpriteText>().Text);

		// A foundations' info board (their prop 0, made as the region makes it on load) names itself; the self-destroyers
		// go on time; the stone's pie (on the stone circle the BaseCamp region lays on load) faces the camera.
		C_RegionBase foundations = C_RegionManager.m_Instance.m_pRegionPrefabs.Select(r => r.GetComponent<C_RegionBase>()).First(r => r.m_Data.m_RegionName == "Foundations");
		C_InfoBoard info = ((GameObject)Object.Instantiate(foundations.m_pPropPrefabs[0], new Vector3(10f, 5f, 10f), Quaternion.identity)).GetComponent<C_InfoBoard>();
		GameObject killMe = new GameObject("KillMe");
		killMe.AddComponent<KillMe>().TimeTilDeath = 1f;
		GameObject generic = new GameObject("Generic");
		generic.AddComponent<C_GenericSelfDestroyer>().TimeToLiveInSeconds = 2f;
		C_RegionBase camp = C_RegionManager.m_Instance.m_pRegionPrefabs.Select(r => r.GetComponent<C_RegionBase>()).First(r => r.m_Data.m_RegionName == "BaseCamp");
		GameObject facer = ((GameObject)Object.Instantiate(camp.m_pAmbientSound)).transform.Find("P_TelePeiceDeposit(Clone)/P_TeleportInvDisplay").gameObject;
		// A yaw of 90 degrees looks along +x. Facing the camera means pointing back along -x,
		// within half a degree.
		GameObject.Find("MainCamera").transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		UnityHost.RunSeconds(1.5f, 0.1f);
		Assert.NotEmpty(info.m_pTitle.Text);
		Assert.NotEmpty(info.m_pInfo.Text);
		// Destroyed objects compare equal to null in Unity. At 1.5 s the one-second KillMe is gone
		// and the two-second destroyer is not; one more second removes it too.
		Assert.True(killMe == null);
		Assert.False(generic == null);
		Assert.True(Vector3.Angle(facer.transform.forward, Vector3.left) < 0.5f);
		UnityHost.RunSeconds(1f, 0.1f);
		Assert.True(generic == null);

		// The pipe puffs on and off.
		GameObject pipe = new GameObject("Pipe");
		ParticleSystem smoke = pipe.AddComponent<ParticleSystem>();
		// The emitter is on from the first frame and off 3.1 seconds later.
		pipe.AddComponent<pipeEmitter>().TimeBetweenPuffs = 2;
		UnityHost.Step(kStep);
		Assert.True(smoke.enableEmission);
		UnityHost.RunSeconds(3.1f, 0.1f);
		Assert.False(smoke.enableEmission);
		Assert.Empty(UnityHost.Exceptions);

		// The credits roll up the screen.
		Application.LoadLevel("_EndCredits");
		UnityHost.Step(kStep);
		Transform credits = GameObject.Find("CreditsText").transform;
		Vector3 start = credits.position;
		UnityHost.RunSeconds(2f, 0.1f);
		// The credits rise speed units per second, so 2 seconds move them twice the speed.
		Assert.Equal(2f * credits.GetComponent<C_CubemOve>().speed, credits.position.y - start.y, 3);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LayersSmoothRandomAndLodTesters()
	{
		StartTests.StartToMainMenu(StartTests.NewFolder());

		GameObject root = new GameObject("Root");
		new GameObject("Child").transform.parent = root.transform;
		// The third argument also sets the child's layer.
		vp_Layer.Set(root, vp_Layer.Debris, true);
		Assert.Equal(vp_Layer.Debris, root.transform.GetChild(0).gameObject.layer);
		// 32 lies outside Unity's layers 0 to 31. The layer must stay Debris and an error starting
		// with "vp_Layer" must be logged.
		vp_Layer.Set(root, 32);
		Assert.Equal(vp_Layer.Debris, root.layer);
		Assert.Contains(UnityHost.Errors, e => e.StartsWith("vp_Layer"));

		float a = vp_SmoothRandom.Get(1f);
		Vector3 v = vp_SmoothRandom.GetVector3Centered(1f);
		UnityHost.RunSeconds(5f, 0.5f);
		Assert.NotEqual(v, vp_SmoothRandom.GetVector3Centered(1f));
		Assert.False(float.IsNaN(a));
		// Begins and ends a sample around an empty block; it must not throw.
		using (new ProfilerSample("test", root)) { }

		// The LOD testers: one builds its own group, the other drops grouped copies on 0 and 1.
		GameObject single = new GameObject("Single");
		single.AddComponent<MeshRenderer>();
		C_LODTest2 test2 = single.AddComponent<C_LODTest2>();
		C_LODTester tester = new GameObject("Tester").AddComponent<C_LODTester>();
		GameObject model = UnityHost.CreatePrefab("Model");
		model.AddComponent<MeshRenderer>();
		tester.m_pPrefab = tester.m_pPrefab2 = model;
		tester.m_numObjects = 3;
		UnityHost.Step(kStep);
		// With a single renderer, the group holds one LOD made of that renderer.
		Assert.Equal(1, test2.group.lodCount);
		Assert.Same(single.renderer, test2.group.GetLODs()[0].renderers[0]);
		// Pressing 0 drops m_numObjects grouped copies as children of the tester.
		Input.PressKey(KeyCode.Alpha0);
		UnityHost.Step(kStep);
		Assert.Equal(3, tester.transform.childCount);
		Assert.Equal(1, tester.transform.GetChild(0).GetComponent<LODGroup>().lodCount);
		// Assert.Empty throws on null, so a new C_CombineData must start with an empty list.
		Assert.Empty(new C_CombineData().m_CombineMeshes);
		Assert.Empty(UnityHost.Exceptions);
	}
}
