// Stand-in for EZ GUI: SpriteText, a text label (text, colour, alignment, anchor, character size; inline colour tags as Color.ToString writes them, "RGBA(r, g, b, a)"; nothing is drawn).
using System.Text.RegularExpressions;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
	}

	public string text = string.Empty;
	public Color color = Color.white;
	public Alignment_Type alignment = Alignment_Type.Left;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	// Height of a line of text in world units.
	public float characterSize = 1f;
	// Width of a narrow (Latin) character as a share of characterSize; wide (CJK) characters take twice that.
	public float characterSpacing = 0.5f;

	static readonly Regex s_ColorTag = new Regex(@"RGBA\(\s*[-0-9.]+\s*,\s*[-0-9.]+\s*,\s*[-0-9.]+\s*,\s*[-0-9.]+\s*\)");

	public string Text
	{
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetAlignment(Alignment_Type a)
	{
		alignment = a;
	}

	public void SetAnchor(Anchor_Pos a)
	{
		anchor = a;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	// Width in world units that the string takes at this label's size: its widest line, colour tags left out.
	public float GetWidth(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return 0f;
		}
		float widest = 0f;
		foreach (string line in StripColorTags(str).Split('\n'))
		{
			float lineWidth = 0f;
			foreach (char c in line)
			{
				lineWidth += IsWide(c) ? 2f : 1f;
			}
			widest = Mathf.Max(widest, lineWidth);
		}
		return widest * characterSpacing * characterSize;
	}

	static string StripColorTags(string str)
	{
		return s_ColorTag.Replace(str ?? string.Empty, string.Empty);
	}

	// Full-width characters: CJK, Hangul, full-width forms.
	static bool IsWide(char c)
	{
		return (c >= '\u1100' && c <= '\u115F') || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3') || (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFE30' && c <= '\uFE4F') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6');
	}
}
