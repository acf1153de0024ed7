// Stand-in for the Unity engine: UnityEngine.Light and its enums (keeps its settings; lights nothing).
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3,
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2,
	}

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2,
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
		public float shadowSoftness = 4f;
		public float shadowSoftnessFade = 1f;
		public int cullingMask = -1;
		public Texture cookie;
		public float cookieSize = 10f;
		public Flare flare;
		public LightRenderMode renderMode = LightRenderMode.Auto;
		public Vector2 areaSize = new Vector2(1f, 1f);
	}

	public class Flare : Object
	{
	}
}
