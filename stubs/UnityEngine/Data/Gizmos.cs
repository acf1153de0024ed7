// Stand-in for the Unity engine: UnityEngine.Gizmos (keeps colour and matrix; draws nothing).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }

		internal static void Reset()
		{
			color = new Color(1f, 1f, 1f, 1f);
			matrix = Matrix4x4.identity;
		}
	}
}
