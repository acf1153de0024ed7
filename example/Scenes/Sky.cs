// The game scene's sky: the sun manager on "P_SkyLighting" (its light follows the time of day) with the sun light
// "P_Light" that the day-light presets set, the sun/moon "P_SkyMoonSun", the sky dome "P_SkySphere2" that follows the camera with
// its scrolling clouds, the dawn and dusk rays (sun shafts on "MainCamera", the player's camera); and the debug log and
// version watermark over the game.
using UnityEngine;

public static partial class SceneSetup
{
	static partial void BuildSkyParts()
	{
		GameObject mainCamera = s_PlayerSystem.transform.Find("FPSCamera/MainCamera").gameObject;   // Scenes/Player.cs
		mainCamera.AddComponent<SunShafts>();

		GameObject sky = Obj("P_SkyLighting", null, typeof(Light), typeof(C_SunManager), typeof(C_DawnDuskRays));
		GameObject sun = Obj("P_Light", sky, typeof(Light));
		GameObject sunAndMoon = Obj("P_SkyMoonSun", null);
		Quad("Sun", sunAndMoon).transform.localPosition = new Vector3(0f, 0f, 900f);
		Quad("Moon", sunAndMoon).transform.localPosition = new Vector3(0f, 0f, -900f);

		GameObject dome = Quad("P_SkySphere2", null);
		dome.transform.localScale = new Vector3(1000f, 1000f, 1000f);
		C_SkyScroll scroll = dome.AddComponent<C_SkyScroll>();
		scroll.m_pPlayerPos = mainCamera.transform;
		scroll.m_YOffset = -50f;
		C_CloudCover clouds = Quad("P_CloudCover", dome).AddComponent<C_CloudCover>();
		clouds.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		clouds.m_Stepper = new Vector2(0.01f, 0.004f);

		// The three day-light presets on the keypad: day, dusk, night.
		daylightsetter presets = sky.AddComponent<daylightsetter>();
		presets.Sky = dome;
		presets.Sun = sun;
		presets.Set1ShaderCol = new Color(0.55f, 0.7f, 0.95f, 1f);
		presets.Set1AmbCol = new Color(0.45f, 0.45f, 0.45f, 1f);
		presets.Set1FogCol = new Color(0.7f, 0.8f, 0.9f, 1f);
		presets.Set1SunCol = new Color(1f, 0.96f, 0.88f, 1f);
		presets.Set1SunInt = 0.8f;
		presets.Set1SkyTex = new Texture2D(4, 4) { name = "HorizonDay" };
		presets.Set2ShaderCol = new Color(0.9f, 0.5f, 0.35f, 1f);
		presets.Set2AmbCol = new Color(0.35f, 0.25f, 0.2f, 1f);
		presets.Set2FogCol = new Color(0.8f, 0.5f, 0.35f, 1f);
		presets.Set2SunCol = new Color(1f, 0.5f, 0.3f, 1f);
		presets.Set2SunInt = 0.5f;
		presets.Set2SkyTex = new Texture2D(4, 4) { name = "HorizonDusk" };
		presets.Set3ShaderCol = new Color(0.05f, 0.07f, 0.15f, 1f);
		presets.Set3AmbCol = new Color(0.08f, 0.08f, 0.12f, 1f);
		presets.Set3FogCol = new Color(0.05f, 0.05f, 0.1f, 1f);
		presets.Set3SunCol = new Color(0.4f, 0.45f, 0.7f, 1f);
		presets.Set3SunInt = 0.15f;
		presets.Set3SkyTex = new Texture2D(4, 4) { name = "HorizonNight" };
		// The scene's own render settings (a scene holds them), as the day preset sets them: what the scripts that start
		// before the presets (the under-water view on the player's camera) take for the air's fog.
		RenderSettings.fogColor = presets.Set1FogCol;

		// The debug log (toggled with k) and the version watermark.
		GameObject log = Obj("P_DebugLog", s_UiCamera, typeof(C_DebugLog));
		Quad("Debug_Text1", log).AddComponent<SpriteText>();
		Quad("Debug_BG", log);
		Obj("Watermark", s_UiCamera, typeof(SpriteText), typeof(WatermarkUpdater));
	}
}
