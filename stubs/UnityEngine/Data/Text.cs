// Stand-in for the Unity engine: UnityEngine.TextMesh, TextAsset, Font and the text enums (keep what is set; nothing is drawn).
using System.Text;

namespace UnityEngine
{
	public enum TextAlignment
	{
		Left = 0,
		Right = 2,
	}

	public sealed class Font : Object
	{
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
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

		public override string ToString() { return m_Text; }
	}
}
