// Stands in for the Unity engine's Texture2D (pixels kept in memory, row 0 at the bottom as in the engine).
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] m_Pixels;
		private TextureFormat m_Format;
		private bool m_MipChain;

		private static Texture2D s_WhiteTexture;
		private static Texture2D s_BlackTexture;

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
			: this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width;
			m_Height = height;
			m_Format = textureFormat;
			m_MipChain = mipChain;
			m_Pixels = new Color[width * height];
			// A new texture starts filled with the engine's default grey-white.
			Color initial = new Color(0.8039216f, 0.8039216f, 0.8039216f, 0.8039216f);
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = Store(initial);
		}

		public override int width { get { return m_Width; } set { throw new Exception("Texture2D width is read-only; use Resize."); } }
		public override int height { get { return m_Height; } set { throw new Exception("Texture2D height is read-only; use Resize."); } }

		public TextureFormat format { get { return m_Format; } }

		public int mipmapCount
		{
			get
			{
				if (!m_MipChain)
					return 1;
				int size = Math.Max(m_Width, m_Height);
				int count = 1;
				while (size > 1)
				{
					size >>= 1;
					count++;
				}
				return count;
			}
		}

		public static Texture2D whiteTexture
		{
			get
			{
				if (s_WhiteTexture == null)
					s_WhiteTexture = Filled(Color.white);
				return s_WhiteTexture;
			}
		}

		public static Texture2D blackTexture
		{
			get
			{
				if (s_BlackTexture == null)
					s_BlackTexture = Filled(new Color(0f, 0f, 0f, 0f));
				return s_BlackTexture;
			}
		}

		private static Texture2D Filled(Color c)
		{
			Texture2D tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			for (int i = 0; i < tex.m_Pixels.Length; i++)
				tex.m_Pixels[i] = c;
			return tex;
		}

		private bool HasAlpha
		{
			get
			{
				return m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565 && m_Format != TextureFormat.DXT1 && m_Format != TextureFormat.ETC_RGB4 && m_Format != TextureFormat.ETC2_RGB
					&& m_Format != TextureFormat.R16 && m_Format != TextureFormat.RHalf && m_Format != TextureFormat.RGHalf && m_Format != TextureFormat.RFloat && m_Format != TextureFormat.RGFloat;
			}
		}

		private bool IsFloat
		{
			get
			{
				return m_Format == TextureFormat.RHalf || m_Format == TextureFormat.RGHalf || m_Format == TextureFormat.RGBAHalf || m_Format == TextureFormat.RFloat || m_Format == TextureFormat.RGFloat || m_Format == TextureFormat.RGBAFloat;
			}
		}

		// What the texture keeps of a colour: 8 bits per channel unless a float format, alpha 1 without an alpha channel.
		private Color Store(Color c)
		{
			if (!IsFloat)
				c = (Color32)c;
			if (!HasAlpha)
				c.a = 1f;
			return c;
		}

		private int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % m_Width) + m_Width) % m_Width;
				y = ((y % m_Height) + m_Height) % m_Height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, m_Width - 1);
				y = Mathf.Clamp(y, 0, m_Height - 1);
			}
			return y * m_Width + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0)
				return Color.clear;
			return m_Pixels[Index(x, y)];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_Width - 0.5f;
			float fy = v * m_Height - 0.5f;
			int x0 = Mathf.FloorToInt(fx);
			int y0 = Mathf.FloorToInt(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.LerpUnclamped(bottom, top, ty);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = Store(color);
		}

		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_Width, m_Height, colors);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			SetPixels(colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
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

		// Nothing to upload: the pixels are already what reads return.
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			m_MipChain = hasMipMap;
			return Resize(width, height);
		}

		// Nothing is rendered, so the pixels read from the screen or RenderTexture.active are blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			ReadPixels(source, destX, destY, true);
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++)
					SetPixel(destX + i, destY + j, Color.clear);
		}

		internal override Object CloneObject()
		{
			Texture2D copy = (Texture2D)base.CloneObject();
			copy.m_Pixels = (Color[])m_Pixels.Clone();
			return copy;
		}

		// Replaces size and pixels at once (LoadImage).
		internal void SetDecoded(int width, int height, Color32[] pixels)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = Store(pixels[i]);
		}
	}
}
