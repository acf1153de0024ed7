// Stand-in for the Unity engine: UnityEngine.Graphics and GL (draw nothing; a blit leaves the target as it is).
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
