// Stand-in for the Unity engine: UnityEngine.TextMesh, TextAsset, Font and the text enums (keep what is set; nothing is drawn).
using System.Text;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	public sealed class Font : Object
	{
		public Material material;
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Font font;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float offsetZ;
		public float tabSize = 4f;
		public bool richText = true;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
	}

	public class TextAsset : Object
	{
		private readonly string m_Text;
		private readonly byte[] m_Bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			m_Bytes = Encoding.UTF8.GetBytes(m_Text);
		}

		public string text { get { return m_Text; } }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString() { return m_Text; }
	}
}
