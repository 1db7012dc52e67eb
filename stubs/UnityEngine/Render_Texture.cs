// Stand-in for Unity's textures: Texture, Texture2D, RenderTexture, RenderBuffer, Cubemap, Sprite and their enums.
// Size and pixels are kept (pixels allocated on first use, else a fill colour); nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		internal Color32[] m_Pixels;
		internal Color32 m_Fill = new Color32(0, 0, 0, 0);

		public virtual int width { get { return m_Width; } set { m_Width = value; m_Pixels = null; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; m_Pixels = null; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		internal bool HasPixels { get { return m_Pixels != null; } }

		internal Color32[] Pixels
		{
			get
			{
				int n = Math.Max(0, m_Width) * Math.Max(0, m_Height);
				if (m_Pixels == null || m_Pixels.Length != n)
				{
					m_Pixels = new Color32[n];
					for (int i = 0; i < n; i++) m_Pixels[i] = m_Fill;
				}
				return m_Pixels;
			}
		}

		internal void Fill(Color c)
		{
			m_Fill = c;
			m_Pixels = null;
		}

		internal Color32 Pixel(int x, int y)
		{
			if (m_Pixels == null || m_Width <= 0 || m_Height <= 0) return m_Fill;
			return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
		}

		// nearest-neighbour copy of all of src onto all of dst
		internal static void Copy(Texture src, Texture dst)
		{
			if (src == null || dst == null || (object)src == (object)dst) return;
			if (!src.HasPixels) { dst.Fill(src.m_Fill); return; }
			Color32[] d = dst.Pixels;
			for (int y = 0; y < dst.m_Height; y++)
			{
				int sy = src.m_Height * y / Math.Max(1, dst.m_Height);
				for (int x = 0; x < dst.m_Width; x++) d[y * dst.m_Width + x] = src.Pixel(src.m_Width * x / Math.Max(1, dst.m_Width), sy);
			}
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			format = textureFormat;
			// mipChain is ignored here and the count is always 1. Unity gives a full chain when it
			// is true, for example 9 levels for 256×256.
			mipmapCount = 1;
			m_Fill = new Color32(255, 255, 255, 255);
		}

		public void Apply() { }

		// reads from the active RenderTexture (the screen, which shows nothing, when none is active)
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture rt = RenderTexture.active;
			Color32 screen = new Color32(0, 0, 0, 255);
			int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
			for (int j = 0; j < h; j++)
			{
				for (int i = 0; i < w; i++)
				{
					int dx = destX + i, dy = destY + j;
					if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
					Pixels[dy * m_Width + dx] = rt != null ? rt.Pixel(sx + i, sy + j) : screen;
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
			return Png.Encode(m_Width, m_Height, alpha, (x, y) => Pixel(x, y));
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// Only the size is read from the PNG or JPEG header and markNonReadable is ignored. Unity
		/// decodes the pixels; here they are not decoded, so the texture reads as its fill colour.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!Png.ReadSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			m_Pixels = null;
			format = TextureFormat.RGBA32;
			return true;
		}
	}

	// PNG writer (zlib stream + CRC32) and header reader
	internal static class Png
	{
		static uint[] s_Crc;

		static uint Crc(byte[] buf, int start, int len)
		{
			if (s_Crc == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				s_Crc = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + len; i++) crc = s_Crc[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void BE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
			Array.Copy(data, 0, buf, 4, data.Length);
			BE(s, (uint)data.Length);
			s.Write(buf, 0, buf.Length);
			BE(s, Crc(buf, 0, buf.Length));
		}

		// Unity's rows run bottom-up; PNG rows run top-down
		internal static byte[] Encode(int w, int h, bool alpha, Func<int, int, Color32> pixel)
		{
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * bpp];
				for (int y = h - 1; y >= 0; y--)
				{
					row[0] = 0;
					for (int x = 0; x < w; x++)
					{
						Color32 c = pixel(x, y);
						int o = 1 + x * bpp;
						row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
						if (alpha) row[o + 3] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			BE(ihdr, (uint)w);
			BE(ihdr, (uint)h);
			ihdr.WriteByte(8);
			ihdr.WriteByte((byte)(alpha ? 6 : 2));
			ihdr.WriteByte(0); ihdr.WriteByte(0); ihdr.WriteByte(0);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		internal static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 137 && d[1] == 80 && d[2] == 78 && d[3] == 71)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				// JPEG: find a start-of-frame marker
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public struct RenderBuffer
	{
		internal RenderTexture m_Texture;
		internal bool m_Depth;
	}

	public class RenderTexture : Texture
	{
		static RenderTexture s_Active;

		public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }

		public RenderTextureFormat format { get; set; }
		public int depth { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}
		public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format) { }

		public RenderBuffer colorBuffer { get { RenderBuffer b; b.m_Texture = this; b.m_Depth = false; return b; } }
		public RenderBuffer depthBuffer { get { RenderBuffer b; b.m_Texture = this; b.m_Depth = true; return b; } }

		public bool Create() { return true; }
	}

	public class Cubemap : Texture
	{
		public TextureFormat format { get; private set; }

		/// <summary>
		/// One pixel store stands for all six faces here. Unity's Cubemap keeps each face
		/// separately.
		/// </summary>
		public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = width;
			format = textureFormat;
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
	}
}
