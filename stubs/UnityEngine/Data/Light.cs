// Stand-in for the Unity engine: UnityEngine.Light and its enums (keeps its settings; lights nothing).
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
	}

	public enum LightShadows
	{
		None = 0,
		Soft = 2,
	}

	public class Light : Behaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public LightShadows shadows = LightShadows.None;
	}

	public class Flare : Object
	{
	}
}
