// Part of the Unity engine stand-in: UnityEngine.Texture, Texture2D and texture enums (sizes and pixels held; nothing uploaded).
using System;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

	public class Texture : Object
	{
		[SerializeField] protected int m_Width;
		[SerializeField] protected int m_Height;
		[SerializeField] TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
		[SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
		[SerializeField] int m_AnisoLevel = 1;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
		public int anisoLevel { get { return m_AnisoLevel; } set { m_AnisoLevel = value; } }
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f); } }
	}

	public sealed class Texture2D : Texture
	{
		static Texture2D s_White, s_Black;

		[SerializeField] TextureFormat m_Format = TextureFormat.RGBA32;
		[SerializeField] bool m_MipMap = true;
		Color32[] m_Pixels;

		Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_MipMap = mipmap;
			name = "";
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		internal Texture2D(Texture2D source) : this(source.m_Width, source.m_Height, source.m_Format, source.m_MipMap)
		{
			name = source.name;
			if (source.m_Pixels != null) m_Pixels = (Color32[])source.m_Pixels.Clone();
			wrapMode = source.wrapMode;
			filterMode = source.filterMode;
		}

		public static Texture2D whiteTexture { get { return s_White ?? (s_White = Solid("UnityWhite", new Color32(255, 255, 255, 255))); } }
		public static Texture2D blackTexture { get { return s_Black ?? (s_Black = Solid("UnityBlack", new Color32(0, 0, 0, 255))); } }

		static Texture2D Solid(string n, Color32 c)
		{
			Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			t.name = n;
			t.m_Pixels = new Color32[16];
			for (int i = 0; i < 16; i++) t.m_Pixels[i] = c;
			return t;
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return m_MipMap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }

		Color32[] Pixels
		{
			get
			{
				int n = Math.Max(0, m_Width * m_Height);
				if (m_Pixels == null || m_Pixels.Length != n)
				{
					Color32[] p = new Color32[n];
					for (int i = 0; i < n; i++) p[i] = new Color32(255, 255, 255, 255);
					m_Pixels = p;
				}
				return m_Pixels;
			}
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped here, where Unity clamps or repeats them
		/// according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			if (m_Width <= 0 || m_Height <= 0) return new Color();
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return Pixels[y * m_Width + x];
		}
		/// <summary>
		/// This point-samples a single texel, while Unity blends the four nearest texels.
		/// </summary>
		public Color GetPixelBilinear(float u, float v)
		{
			return GetPixel((int)(u * m_Width), (int)(v * m_Height));
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			Pixels[y * m_Width + x] = color;
		}
		public Color[] GetPixels()
		{
			Color32[] p = Pixels;
			Color[] r = new Color[p.Length];
			for (int i = 0; i < p.Length; i++) r[i] = p[i];
			return r;
		}
		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}
		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}
		/// <summary>
		/// Apply does nothing here because pixels are read back directly; Unity copies them to the
		/// GPU only on Apply.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = null;
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			m_MipMap = hasMipMap;
			return Resize(width, height);
		}

		// Reads the size from PNG or JPEG data; the pixels are not decoded (they read as white).
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			m_Pixels = null;
			return true;
		}

		/// <summary>
		/// Always null in this stub; Unity returns the PNG-encoded bytes of the pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return null; }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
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
}
