// Stand-in for the game engine (UnityEngine): textures, shaders, materials, meshes, fonts and audio clips, kept as plain data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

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
		BGRA32 = 14
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		// The copy that Object.Instantiate makes of a texture, which then takes over its size and pixels.
		Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			// mipmap and linear are ignored and only one level of pixels is kept, while Unity
			// allocates a mip chain when mipmap is true.
			this.format = format;
			Allocate(width, height);
		}

		public TextureFormat format { get; private set; }


		void Allocate(int w, int h)
		{
			width = Math.Max(0, w);
			height = Math.Max(0, h);
			mPixels = new Color[width * height];
			for (int i = 0; i < mPixels.Length; i++)
				mPixels[i] = new Color(1f, 1f, 1f, 1f);
		}

		int Index(int x, int y)
		{
			int w = width, h = height;
			if (w == 0 || h == 0)
				return -1;
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			else
			{
				x = Math.Clamp(x, 0, w - 1);
				y = Math.Clamp(y, 0, h - 1);
			}
			return y * w + x;
		}

		public Color GetPixel(int x, int y)
		{
			int i = Index(x, y);
			return i < 0 ? new Color(0f, 0f, 0f, 0f) : mPixels[i];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			mPixels[y * width + x] = color;
		}

		public Color GetPixelBilinear(float u, float v)
		{
			int w = width, h = height;
			if (w == 0 || h == 0)
				return new Color(0f, 0f, 0f, 0f);
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
			return new Color(
				Bilerp(a.r, b.r, c.r, d.r, tx, ty),
				Bilerp(a.g, b.g, c.g, d.g, tx, ty),
				Bilerp(a.b, b.b, c.b, d.b, tx, ty),
				Bilerp(a.a, b.a, c.a, d.a, tx, ty));
		}

		static float Bilerp(float a, float b, float c, float d, float tx, float ty)
		{
			float top = a + (b - a) * tx;
			float bottom = c + (d - c) * tx;
			return top + (bottom - top) * ty;
		}

		public Color[] GetPixels()
		{
			return (Color[])mPixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, width, height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
				{
					int k = j * blockWidth + i;
					if (colors != null && k < colors.Length)
						SetPixel(x + i, y + j, colors[k]);
				}
		}

		/// <summary>
		/// Empty here, unlike Unity, where Apply uploads pixel changes to the GPU; reads in this
		/// stub already see SetPixel results without it.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>Reads pixels of the active render target: there is no rendering here, so the block turns clear black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 1f));
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		/// <summary>Takes a PNG's size from its IHDR header; its pixels are not decoded (they turn white).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				Allocate(w, h);
			}
			// Any non-empty data returns true here, even when it is not a PNG and the size stays
			// unchanged, while Unity returns false for data it cannot decode.
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return Png.Encode(width, height, mPixels);
		}

	}

	/// <summary>Writes an 8-bit RGBA PNG (rows top to bottom, the engine's pixel rows are bottom to top).</summary>
	static class Png
	{
		static uint[] sCrcTable;

		public static byte[] Encode(int width, int height, Color[] pixels)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
				raw.WriteTo(z);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Clamp((int)Math.Round(v * 255f), 0, 255);
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void Chunk(Stream stream, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			byte[] number = new byte[4];
			WriteInt(number, 0, data.Length);
			stream.Write(number, 0, 4);
			stream.Write(body, 0, body.Length);
			WriteInt(number, 0, (int)Crc(body));
			stream.Write(number, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			if (sCrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				sCrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
				crc = sCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }

		/// <summary>
		/// Empty here; Unity frees the texture's GPU memory.
		/// </summary>
		public void Release()
		{
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			// Always a new texture here, while Unity hands out pooled temporaries and may reuse
			// one that was released.
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null)
				temp.Release();
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> sGlobals = new Dictionary<string, object>();

		/// <summary>Every name finds a shader: there is no shader compiler here to fail.</summary>
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			if (!sShaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				sShaders[name] = shader;
			}
			return shader;
		}


		/// <summary>
		/// Globals are only stored: materials here never fall back to them, unlike Unity, where a
		/// shader reads the global for a property the material does not set.
		/// </summary>
		public static void SetGlobalFloat(string propertyName, float value) { sGlobals[propertyName] = value; }
		public static void SetGlobalTexture(string propertyName, Texture value) { sGlobals[propertyName] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProperties = new Dictionary<string, object>();
		int mRenderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			if (source == null)
				return;
			shader = source.shader;
			name = source.name;
			mRenderQueue = source.mRenderQueue;
			foreach (KeyValuePair<string, object> pair in source.mProperties)
				mProperties[pair.Key] = pair.Value;
		}

		public Shader shader { get; set; }

		public int renderQueue
		{
			// An unset queue (-1) always reads as 2000 here, while Unity then returns the queue
			// declared by the material's shader.
			get { return mRenderQueue >= 0 ? mRenderQueue : 2000; }
			set { mRenderQueue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return Get<Texture>("_MainTex", null); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		T Get<T>(string key, T fallback)
		{
			object value;
			return key != null && mProperties.TryGetValue(key, out value) && value is T ? (T)value : fallback;
		}

		/// <summary>Nothing is drawn here, so every pass can be set.</summary>
		public bool SetPass(int pass)
		{
			return true;
		}

		public bool HasProperty(string propertyName)
		{
			// Unity checks the shader's declared properties; here a name counts if it was set on
			// this material or is _Color or _MainTex.
			return propertyName != null && (mProperties.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex");
		}

		public void SetColor(string propertyName, Color value) { mProperties[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, new Color(1f, 1f, 1f, 1f)); }
		public void SetFloat(string propertyName, float value) { mProperties[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { mProperties[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value) { mProperties[propertyName] = value; }
		public void SetMatrix(string propertyName, Matrix4x4 value) { mProperties[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 value) { mProperties[propertyName + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", new Vector2(0f, 0f)); }
		public void SetTextureScale(string propertyName, Vector2 value) { mProperties[propertyName + "_ST.scale"] = value; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", new Vector2(1f, 1f)); }
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public sealed class Font : Object
	{
	}

	public enum AudioType
	{
		UNKNOWN = 0,
		ACC = 1,
		AIFF = 2,
		MOD = 12,
		MPEG = 13,
		OGGVORBIS = 14,
		WAV = 20
	}

	/// <summary>A clip holds no sound here: its length is 0.</summary>
	public sealed class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
