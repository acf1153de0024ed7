// Stand-in for the Unity engine: UnityEngine.Texture, Texture2D, RenderTexture and their enums (Texture2D keeps its pixels; EncodeToPNG/LoadImage write and read real PNG files).
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		ARGB32 = 5,
		RGB565 = 7,
		RGBA4444 = 13,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public enum TextureWrapMode
	{
	}

	public enum RenderTextureFormat
	{
		Default = 7,
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public FilterMode filterMode = FilterMode.Bilinear;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
	}

	public class Texture2D : Texture
	{
		private Color[] m_Pixels;
		private TextureFormat m_Format;
		private bool m_MipMap;
		private int m_AppliedCount;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			Allocate(width, height, format, mipmap);
		}

		private void Allocate(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0)
				throw new ArgumentException("Texture dimensions must not be negative.");
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_MipMap = mipmap;
			m_Pixels = new Color[width * height];
		}

		public override int width
		{
			get { return m_Width; }
			set { throw new InvalidOperationException("Texture2D.width can't be set; use Resize."); }
		}

		public override int height
		{
			get { return m_Height; }
			set { throw new InvalidOperationException("Texture2D.height can't be set; use Resize."); }
		}

		// Each channel is kept at the precision of the format (8 bits for the formats here), clamped to 0..1.
		private Color Store(Color c)
		{
			switch (m_Format)
			{
				case TextureFormat.Alpha8:
					return new Color(1f, 1f, 1f, Quantize(c.a, 255));
				case TextureFormat.RGB24:
					return new Color(Quantize(c.r, 255), Quantize(c.g, 255), Quantize(c.b, 255), 1f);
				case TextureFormat.ARGB4444:
				case TextureFormat.RGBA4444:
					return new Color(Quantize(c.r, 15), Quantize(c.g, 15), Quantize(c.b, 15), Quantize(c.a, 15));
				case TextureFormat.RGB565:
					return new Color(Quantize(c.r, 31), Quantize(c.g, 63), Quantize(c.b, 31), 1f);
				default:
					return new Color(Quantize(c.r, 255), Quantize(c.g, 255), Quantize(c.b, 255), Quantize(c.a, 255));
			}
		}

		private static float Quantize(float v, int levels)
		{
			if (float.IsNaN(v)) v = 0f;
			v = Mathf.Clamp01(v);
			return (float)Math.Round(v * levels) / levels;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = Store(color);
		}

		public void Apply() { Apply(true, false); }

		public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }

		/// <summary>
		/// This stub only counts the call: nothing is uploaded and makeNoLongerReadable is ignored,
		/// so the pixels stay readable, unlike Unity, where a texture made non-readable can no
		/// longer be read from script.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { m_AppliedCount++; }

		// The pixels as an 8-bit RGBA PNG, top row first.
		public byte[] EncodeToPNG()
		{
			byte[] rgba = new byte[m_Width * m_Height * 4];
			int o = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					rgba[o++] = c.r;
					rgba[o++] = c.g;
					rgba[o++] = c.b;
					rgba[o++] = c.a;
				}
			}
			return PngCodec.Encode(m_Width, m_Height, rgba);
		}

		// Replaces size and pixels with the PNG's; false (and the texture unchanged) when the bytes are no PNG this reader knows.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			byte[] rgba;
			// Unity's LoadImage also reads JPG data; in this stub such bytes give false.
			if (!PngCodec.TryDecode(data, out w, out h, out rgba))
				return false;
			Allocate(w, h, m_Format == TextureFormat.RGB24 ? TextureFormat.RGB24 : TextureFormat.ARGB32, m_MipMap);
			int o = 0;
			for (int y = h - 1; y >= 0; y--)
				for (int x = 0; x < w; x++, o += 4)
					m_Pixels[y * w + x] = Store(new Color32(rgba[o], rgba[o + 1], rgba[o + 2], rgba[o + 3]));
			return true;
		}

		protected internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.m_Pixels = (Color[])m_Pixels.Clone();
			return copy;
		}
	}

	public class RenderTexture : Texture
	{
	}
}
