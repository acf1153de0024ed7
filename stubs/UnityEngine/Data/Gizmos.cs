// Stand-in for the Unity engine: UnityEngine.Gizmos (keeps colour and matrix; draws nothing).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }

		internal static void Reset()
		{
			color = new Color(1f, 1f, 1f, 1f);
			matrix = Matrix4x4.identity;
		}
	}
}
