// Stand-in for the Unity engine: the PNG writer and reader behind Texture2D.EncodeToPNG and Texture2D.LoadImage (zlib via System.IO.Compression, CRC32, the five row filters).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	internal static class PngCodec
	{
		private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] s_CrcTable;

		// rgba: 8-bit RGBA samples, top row first.
		public static byte[] Encode(int width, int height, byte[] rgba)
		{
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, Signature.Length);

			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;  // bit depth
			header[9] = 6;  // colour type: RGBA
			header[10] = 0; // deflate
			header[11] = 0; // adaptive filtering
			header[12] = 0; // no interlace
			WriteChunk(png, "IHDR", header);

			// Each row goes with filter 0 (None): plain, and every reader knows it.
			int stride = width * 4;
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				for (int y = 0; y < height; y++)
				{
					z.WriteByte(0);
					z.Write(rgba, y * stride, stride);
				}
			}
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Non-interlaced PNGs of every colour type, bit depths 1 to 16; the result is 8-bit RGBA, top row first.
		public static bool TryDecode(byte[] data, out int width, out int height, out byte[] rgba)
		{
			width = height = 0;
			rgba = null;
			try
			{
				return Decode(data, out width, out height, out rgba);
			}
			catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException || e is EndOfStreamException)
			{
				return false;
			}
		}

		private static bool Decode(byte[] data, out int width, out int height, out byte[] rgba)
		{
			width = height = 0;
			rgba = null;
			if (data == null || data.Length < Signature.Length)
				return false;
			for (int i = 0; i < Signature.Length; i++)
				if (data[i] != Signature[i])
					return false;

			int bitDepth = 0, colourType = 0, interlace = 0;
			byte[] palette = null;
			byte[] paletteAlpha = null;
			int[] transparentGrey = null;
			int[] transparentRgb = null;
			MemoryStream idat = new MemoryStream();
			bool sawHeader = false;

			int pos = Signature.Length;
			while (pos + 8 <= data.Length)
			{
				int length = ReadInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (length < 0 || body + length + 4 > data.Length)
					return false;
				uint storedCrc = (uint)ReadInt(data, body + length);
				if (storedCrc != Crc(data, pos + 4, length + 4))
					return false;

				if (type == "IHDR")
				{
					width = ReadInt(data, body);
					height = ReadInt(data, body + 4);
					bitDepth = data[body + 8];
					colourType = data[body + 9];
					interlace = data[body + 12];
					sawHeader = true;
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, body, palette, 0, length);
				}
				else if (type == "tRNS")
				{
					if (colourType == 3)
					{
						paletteAlpha = new byte[length];
						Array.Copy(data, body, paletteAlpha, 0, length);
					}
					else if (colourType == 0)
						transparentGrey = new int[] { (data[body] << 8) | data[body + 1] };
					else if (colourType == 2)
						transparentRgb = new int[] { (data[body] << 8) | data[body + 1], (data[body + 2] << 8) | data[body + 3], (data[body + 4] << 8) | data[body + 5] };
				}
				else if (type == "IDAT")
					idat.Write(data, body, length);
				else if (type == "IEND")
					break;
				pos = body + length + 4;
			}

			if (!sawHeader || width <= 0 || height <= 0 || interlace != 0)
				return false;
			int channels;
			switch (colourType)
			{
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return false;
			}
			if (bitDepth != 1 && bitDepth != 2 && bitDepth != 4 && bitDepth != 8 && bitDepth != 16)
				return false;
			if (colourType == 3 && palette == null)
				return false;

			int bitsPerPixel = channels * bitDepth;
			int stride = (width * bitsPerPixel + 7) / 8;
			int bytesPerPixel = Math.Max(1, bitsPerPixel / 8);

			byte[] raw = Inflate(idat.ToArray());
			if (raw.Length < (stride + 1) * height)
				return false;

			byte[] previous = new byte[stride];
			byte[] current = new byte[stride];
			rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				int rowStart = y * (stride + 1);
				int filter = raw[rowStart];
				Array.Copy(raw, rowStart + 1, current, 0, stride);
				Unfilter(filter, current, previous, bytesPerPixel);
				for (int x = 0; x < width; x++)
				{
					int o = (y * width + x) * 4;
					if (colourType == 3)
					{
						int index = Sample(current, x, 0, channels, bitDepth);
						rgba[o] = palette[index * 3];
						rgba[o + 1] = palette[index * 3 + 1];
						rgba[o + 2] = palette[index * 3 + 2];
						rgba[o + 3] = paletteAlpha != null && index < paletteAlpha.Length ? paletteAlpha[index] : (byte)255;
						continue;
					}
					int max = (1 << bitDepth) - 1;
					if (colourType == 0 || colourType == 4)
					{
						int grey = Sample(current, x, 0, channels, bitDepth);
						byte g = To8(grey, max);
						rgba[o] = rgba[o + 1] = rgba[o + 2] = g;
						if (colourType == 4)
							rgba[o + 3] = To8(Sample(current, x, 1, channels, bitDepth), max);
						else
							rgba[o + 3] = transparentGrey != null && grey == transparentGrey[0] ? (byte)0 : (byte)255;
					}
					else
					{
						int r = Sample(current, x, 0, channels, bitDepth);
						int g = Sample(current, x, 1, channels, bitDepth);
						int b = Sample(current, x, 2, channels, bitDepth);
						rgba[o] = To8(r, max);
						rgba[o + 1] = To8(g, max);
						rgba[o + 2] = To8(b, max);
						if (colourType == 6)
							rgba[o + 3] = To8(Sample(current, x, 3, channels, bitDepth), max);
						else
							rgba[o + 3] = transparentRgb != null && r == transparentRgb[0] && g == transparentRgb[1] && b == transparentRgb[2] ? (byte)0 : (byte)255;
					}
				}
				byte[] swap = previous;
				previous = current;
				current = swap;
			}
			return true;
		}

		private static byte To8(int value, int max)
		{
			return max == 255 ? (byte)value : (byte)((value * 255 + max / 2) / max);
		}

		// One sample of pixel x: packed bits below 8, big-endian pairs at 16.
		private static int Sample(byte[] row, int x, int channel, int channels, int bitDepth)
		{
			if (bitDepth == 8)
				return row[x * channels + channel];
			if (bitDepth == 16)
			{
				int i = (x * channels + channel) * 2;
				return (row[i] << 8) | row[i + 1];
			}
			int bit = (x * channels + channel) * bitDepth;
			int shift = 8 - bitDepth - (bit & 7);
			return (row[bit >> 3] >> shift) & ((1 << bitDepth) - 1);
		}

		private static void Unfilter(int filter, byte[] row, byte[] previous, int bpp)
		{
			switch (filter)
			{
				case 0:
					break;
				case 1: // Sub
					for (int i = bpp; i < row.Length; i++)
						row[i] = (byte)(row[i] + row[i - bpp]);
					break;
				case 2: // Up
					for (int i = 0; i < row.Length; i++)
						row[i] = (byte)(row[i] + previous[i]);
					break;
				case 3: // Average
					for (int i = 0; i < row.Length; i++)
					{
						int left = i >= bpp ? row[i - bpp] : 0;
						row[i] = (byte)(row[i] + ((left + previous[i]) >> 1));
					}
					break;
				case 4: // Paeth
					for (int i = 0; i < row.Length; i++)
					{
						int a = i >= bpp ? row[i - bpp] : 0;
						int b = previous[i];
						int c = i >= bpp ? previous[i - bpp] : 0;
						row[i] = (byte)(row[i] + Paeth(a, b, c));
					}
					break;
				default:
					throw new InvalidDataException("Unknown PNG filter " + filter);
			}
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a);
			int pb = Math.Abs(p - b);
			int pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
				return a;
			return pb <= pc ? b : c;
		}

		private static byte[] Inflate(byte[] zlib)
		{
			using (ZLibStream z = new ZLibStream(new MemoryStream(zlib), CompressionMode.Decompress))
			using (MemoryStream result = new MemoryStream())
			{
				z.CopyTo(result);
				return result.ToArray();
			}
		}

		private static void WriteChunk(Stream png, string type, byte[] body)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, body.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			png.Write(head, 0, 8);
			png.Write(body, 0, body.Length);

			byte[] typeAndBody = new byte[4 + body.Length];
			Array.Copy(head, 4, typeAndBody, 0, 4);
			Array.Copy(body, 0, typeAndBody, 4, body.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc(typeAndBody, 0, typeAndBody.Length));
			png.Write(crc, 0, 4);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static int ReadInt(byte[] buffer, int offset)
		{
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		// CRC-32 (polynomial 0xEDB88320) over a chunk's type and data.
		private static uint Crc(byte[] buffer, int offset, int count)
		{
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_CrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
				crc = s_CrcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
