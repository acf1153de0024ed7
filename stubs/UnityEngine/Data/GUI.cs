// Stand-in for the Unity engine: UnityEngine.GUI, GUILayout, GUIStyle, GUIStyleState, GUIContent, GUISkin, GUILayoutOption (immediate-mode GUI: keeps the settings, draws nothing, no control is ever pressed).
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Texture2D background;
	}

	public sealed class RectOffset
	{
		public int left, right;

		public RectOffset() { }
	}

	public sealed class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }

		/// <summary>
		/// Unity looks the name up as a style in the current GUISkin, while this stub makes a new,
		/// blank style that carries only the name, with no skin lookup.
		/// </summary>
		public static implicit operator GUIStyle(string styleName)
		{
			GUIStyle style = new GUIStyle();
			style.name = styleName;
			return style;
		}
	}

	public class GUIContent
	{
		public GUIContent() { }
	}

	public sealed class GUISkin : Object
	{
	}

	public sealed class GUILayoutOption
	{
		internal readonly string m_Kind;
		internal readonly float m_Value;

		internal GUILayoutOption(string kind, float value)
		{
			m_Kind = kind;
			m_Value = value;
		}
	}

	public static class GUI
	{
		public static int depth;

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }

		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, Texture image) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }

		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }

		public static void Space(float pixels) { }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption("MinWidth", width); }
		public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption("MaxWidth", width); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1f : 0f); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand ? 1f : 0f); }
	}
}
