// Stand-in for the Unity engine: UnityEngine.Texture, Texture2D, RenderTexture and their enums (Texture2D keeps its pixels; EncodeToPNG/LoadImage write and read real PNG files).
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;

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

		public TextureFormat format { get { return m_Format; } }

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

		// The full chain of mip levels down to 1x1 when the texture has mipmaps.
		public int mipmapCount
		{
			get
			{
				if (!m_MipMap)
					return 1;
				int count = 1;
				int size = Math.Max(m_Width, m_Height);
				while (size > 1) { size >>= 1; count++; }
				return count;
			}
		}

		// How many times Apply was called: the stand-in has no GPU copy to upload to.
		internal int appliedCount { get { return m_AppliedCount; } }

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

		private int WrapCoordinate(int v, int size)
		{
			if (size <= 0)
				return 0;
			if (wrapMode == TextureWrapMode.Clamp)
				return v < 0 ? 0 : (v >= size ? size - 1 : v);
			int m = v % size;
			return m < 0 ? m + size : m;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0)
				return new Color(0f, 0f, 0f, 0f);
			return m_Pixels[WrapCoordinate(y, m_Height) * m_Width + WrapCoordinate(x, m_Width)];
		}

		// Filtered read at normalised coordinates, as the texture's sampler would do.
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_Width - 0.5f;
			float fy = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = Store(color);
		}

		public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

		public Color[] GetPixels(int miplevel) { return GetPixels(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(m_Pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[m_Pixels.Length];
			for (int i = 0; i < m_Pixels.Length; i++)
				result[i] = m_Pixels[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < m_Pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = Store(colors[i]);
		}

		private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") for a " + m_Width + "x" + m_Height + " texture.");
		}

		public void Apply() { Apply(true, false); }

		public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { m_AppliedCount++; }

		// Resizing drops the old contents, as Unity does.
		public bool Resize(int width, int height) { return Resize(width, height, m_Format, m_MipMap); }

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			Allocate(width, height, format, hasMipMap);
			return true;
		}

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
		private static RenderTexture s_Active;

		public int depth;
		public RenderTextureFormat format;
		public bool isPowerOfTwo;
		public bool useMipMap;
		public bool isCubemap;
		private bool m_Created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
		public bool IsCreated() { return m_Created; }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
	}
}
