// Stand-in for the Unity engine (UnityEngine): textures, written from the game's callers. Texture2D keeps real pixels
// (row 0 is the bottom), encodes and decodes PNG; a RenderTexture holds a blank pixel array, since nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
		public TextureWrapMode wrapMode;
	}

	public class RenderTexture : Texture
	{
		Color32[] pixels = new Color32[0];

		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public new int width { get { return w; } set { w = value; } }
		public new int height { get { return h; } set { h = value; } }

		// What the renderer left in the texture: blank, since the stand-in draws nothing; resized with width and height.
		internal Color32[] Pixels
		{
			get { if (pixels.Length != w * h) pixels = new Color32[w * h]; return pixels; }
		}
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height;
			this.format = format;
			pixels = new Color32[width * height];
			if (format == TextureFormat.RGB24) for (int i = 0; i < pixels.Length; i++) pixels[i].a = 255;
		}

		// The asset loader: an empty file is a blank 4x4 placeholder; a PNG is decoded.
		internal static Texture2D FromFile(string file)
		{
			var tex = new Texture2D(4, 4);
			byte[] bytes = File.ReadAllBytes(file);
			// JPG, TGA and PSD files reach here from Resources but are not decoded, so they stay
			// the blank 4x4 texture. Unity imports all of them.
			if (bytes.Length > 0) tex.LoadImage(bytes);
			return tex;
		}

		Color32 Stored(Color32 c) { if (format == TextureFormat.RGB24) c.a = 255; return c; }

		public void SetPixel(int x, int y, Color color)
		{
			// Writes outside the texture are dropped. Unity instead clamps or repeats the
			// coordinates according to the wrap mode.
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = Stored(color);
		}
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
		}
		// Only mip level 0 is kept.
		public void SetPixels(Color[] colors, int miplevel)
		{
			if (miplevel != 0) return;
			if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
		}
		/// <summary>
		/// Empty because the pixels live only in this array. Unity's Apply uploads them to the GPU
		/// and may rebuild the mip levels.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			var rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			// With no active render texture, the screen reads as transparent black. Unity reads
			// the frame it rendered.
			Color32[] src = rt != null ? rt.Pixels : new Color32[sw * sh];
			int x0 = (int)source.x, y0 = (int)source.y;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
					if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
					pixels[dy * w + dx] = Stored(src[sy * sw + sx]);
				}
		}

		public byte[] EncodeToPNG()
		{
			var raw = new byte[h * (w * 4 + 1)];
			for (int row = 0; row < h; row++)
			{
				int o = row * (w * 4 + 1) + 1, src = (h - 1 - row) * w;
				for (int x = 0; x < w; x++)
				{
					var c = pixels[src + x];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
			// Colour type 6, RGBA at 8 bits per channel, is written for every format. Unity's
			// encoder leaves out alpha for RGB24 textures.
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Decodes an 8-bit, non-interlaced grey, grey-alpha, RGB, RGBA or palette PNG; anything else leaves the texture as is.
		public bool LoadImage(byte[] data)
		{
			// JPG data fails here and returns false. Unity's LoadImage reads both PNG and JPG.
			var decoded = DecodePng(data, out int pw, out int ph);
			if (decoded == null) return false;
			w = pw; h = ph;
			format = TextureFormat.RGBA32;
			pixels = decoded;
			return true;
		}

		static Color32[] DecodePng(byte[] data, out int width, out int height)
		{
			width = height = 0;
			byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 33) return null;
			for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return null;
			int depth = 0, colorType = -1, interlace = 0;
			byte[] palette = null, paletteAlpha = null;
			var idat = new MemoryStream();
			try
			{
				for (int p = 8; p + 8 <= data.Length;)
				{
					int len = ReadBigEndian(data, p);
					string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
					int d = p + 8;
					if (len < 0 || (long)d + len > data.Length) return null;
					if (type == "IHDR")
					{
						width = ReadBigEndian(data, d); height = ReadBigEndian(data, d + 4);
						depth = data[d + 8]; colorType = data[d + 9]; interlace = data[d + 12];
					}
					else if (type == "PLTE") palette = data.AsSpan(d, len).ToArray();
					else if (type == "tRNS") paletteAlpha = data.AsSpan(d, len).ToArray();
					else if (type == "IDAT") idat.Write(data, d, len);
					else if (type == "IEND") break;
					p = d + len + 4;
				}
				int bpp = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
				if (depth != 8 || bpp == 0 || interlace != 0 || width <= 0 || height <= 0 || colorType == 3 && palette == null) return null;
				int stride = width * bpp;
				var raw = new byte[height * (stride + 1)];
				idat.Position = 0;
				using (var zs = new ZLibStream(idat, CompressionMode.Decompress))
				{
					int read = 0, n;
					while (read < raw.Length && (n = zs.Read(raw, read, raw.Length - read)) > 0) read += n;
					if (read < raw.Length) return null;
				}
				var prev = new byte[stride];
				var cur = new byte[stride];
				var result = new Color32[width * height];
				for (int row = 0; row < height; row++)
				{
					int o = row * (stride + 1);
					byte filter = raw[o];
					for (int i = 0; i < stride; i++)
					{
						int x = raw[o + 1 + i], a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
						switch (filter)
						{
							case 0: break;
							case 1: x += a; break;
							case 2: x += b; break;
							case 3: x += (a + b) / 2; break;
							case 4:
								int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
								x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
								break;
							default: return null;
						}
						cur[i] = (byte)x;
					}
					int dst = (height - 1 - row) * width;
					for (int x = 0; x < width; x++)
					{
						int s = x * bpp;
						Color32 px;
						switch (colorType)
						{
							case 0: px = new Color32(cur[s], cur[s], cur[s], 255); break;
							case 2: px = new Color32(cur[s], cur[s + 1], cur[s + 2], 255); break;
							case 3:
								int idx = cur[s];
								if (idx * 3 + 2 >= palette.Length) return null;
								byte alpha = paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] : (byte)255;
								px = new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], alpha);
								break;
							case 4: px = new Color32(cur[s], cur[s], cur[s], cur[s + 1]); break;
							default: px = new Color32(cur[s], cur[s + 1], cur[s + 2], cur[s + 3]); break;
						}
						result[dst + x] = px;
					}
					var t = prev; prev = cur; cur = t;
				}
				return result;
			}
			catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException) { return null; }
		}

		static int ReadBigEndian(byte[] b, int o) { return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]; }
		static void BigEndian(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			var tail = new byte[4];
			BigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			s.Write(tail, 0, 4);
		}
	}
}
