// Stand-in for the Unity engine: UnityEngine.Material (keeps every property set on it, by name) and UnityEngine.Shader (found by name; keeps the global values).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Shader m_Shader;
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();
		private int m_RenderQueue = -1;

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		// A copy of the source's shader and properties.
		public Material(Material source)
		{
			name = source.name;
			CopyFrom(source);
			m_Shader = source.m_Shader;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		/// <summary>
		/// A name that was never set gives (0, 0, 0, 0) here with no message, and any name is
		/// accepted; Unity checks the name against the shader's properties and logs an error for
		/// one the shader lacks.
		/// </summary>
		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_TextureOffsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_TextureOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }

		// Texture scale defaults to (1, 1), as in Unity.
		public void SetTextureScale(string propertyName, Vector2 scale) { m_TextureScales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_TextureScales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f); }

		private void CopyFrom(Material source)
		{
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
			m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
			m_RenderQueue = source.m_RenderQueue;
		}

		protected internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.CopyFrom(this);
			return copy;
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();
		private static readonly Dictionary<string, Color> s_GlobalColors = new Dictionary<string, Color>();
		private static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();
		private static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();
		private static readonly Dictionary<string, Matrix4x4> s_GlobalMatrices = new Dictionary<string, Matrix4x4>();

		// No shader files here: each name stands for one shader, made when it is first asked for.
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it cannot find, while this stub hands out a
			// shader for any non-null name.
			if (name == null)
				return null;
			Shader shader;
			if (!s_Found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Found[name] = shader;
			}
			return shader;
		}

		public static void SetGlobalFloat(string propertyName, float value) { s_GlobalFloats[propertyName] = value; }
		public static float GetGlobalFloat(string propertyName) { float v; return s_GlobalFloats.TryGetValue(propertyName, out v) ? v : 0f; }

		public static void SetGlobalColor(string propertyName, Color color) { s_GlobalColors[propertyName] = color; }
		public static Color GetGlobalColor(string propertyName) { Color c; return s_GlobalColors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }

		internal static void ResetGlobals()
		{
			s_GlobalFloats.Clear();
			s_GlobalColors.Clear();
			s_GlobalVectors.Clear();
			s_GlobalTextures.Clear();
			s_GlobalMatrices.Clear();
		}
	}
}
