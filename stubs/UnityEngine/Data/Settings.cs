// Stand-in for the Unity engine: UnityEngine.QualitySettings and RenderSettings (keep the values set on them; a quality level brings its own settings).
namespace UnityEngine
{
	public enum FogMode
	{
		ExponentialSquared = 3,
	}

	public enum ShadowProjection
	{
		StableFit = 1,
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
	}

	public static class QualitySettings
	{
		// Unity's default levels, each with the settings it brings (pixel lights, shadow distance, lod bias, vsync).
		private static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static readonly int[] s_PixelLights = { 0, 0, 1, 2, 3, 4 };
		private static readonly float[] s_ShadowDistances = { 15f, 20f, 20f, 40f, 70f, 150f };
		private static readonly float[] s_LodBiases = { 0.3f, 0.4f, 0.7f, 1f, 1.5f, 2f };
		private static readonly int[] s_VSync = { 0, 0, 0, 1, 1, 1 };
		private static readonly int[] s_ShadowCascades = { 1, 1, 1, 2, 2, 4 };

		private static int s_Level;

		public static float lodBias;
		public static int vSyncCount;
		public static int pixelLightCount;
		public static float shadowDistance;
		public static int shadowCascades;
		public static ShadowProjection shadowProjection;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int antiAliasing;
		public static bool softVegetation;
		public static int maximumLODLevel;
		public static int particleRaycastBudget;
		public static int maxQueuedFrames;

		static QualitySettings() { Reset(); }

		/// <summary>
		/// applyExpensiveChanges is ignored in this stub, so antiAliasing and every other value
		/// change at once, while Unity applies expensive changes such as anti-aliasing only when it
		/// is true.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
			pixelLightCount = s_PixelLights[s_Level];
			shadowDistance = s_ShadowDistances[s_Level];
			lodBias = s_LodBiases[s_Level];
			vSyncCount = s_VSync[s_Level];
			shadowCascades = s_ShadowCascades[s_Level];
			softVegetation = s_Level >= 4;
			antiAliasing = s_Level >= 4 ? 2 : 0;
			anisotropicFiltering = s_Level >= 3 ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;
		}

		internal static void Reset()
		{
			shadowProjection = ShadowProjection.StableFit;
			masterTextureLimit = 0;
			maximumLODLevel = 0;
			particleRaycastBudget = 256;
			maxQueuedFrames = 2;
			SetQualityLevel(5, true);
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
		public static Material skybox;
		public static float haloStrength;
		public static float flareStrength;

		static RenderSettings() { Reset(); }

		internal static void Reset()
		{
			fog = false;
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			skybox = null;
			haloStrength = 0.5f;
			flareStrength = 1f;
		}
	}

	// Puts the engine's data-side statics (settings, globals, listener) back to their start values: for the host's reset.
	internal static class EngineDataState
	{
		internal static void Reset()
		{
			QualitySettings.Reset();
			RenderSettings.Reset();
			Shader.ResetGlobals();
			AudioListener.Reset();
			Gizmos.Reset();
		}
	}
}
