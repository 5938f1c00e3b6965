// Stands in for the Unity engine's Texture2D (pixels kept in memory, row 0 at the bottom as in the engine).
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] m_Pixels;
		private TextureFormat m_Format;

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
			m_Pixels = new Color[width * height];
			// A new texture starts filled with the engine's default grey-white.
			Color initial = new Color(0.8039216f, 0.8039216f, 0.8039216f, 0.8039216f);
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = Store(initial);
		}

		public override int width { get { return m_Width; } set { throw new Exception("Texture2D width is read-only; use Resize."); } }
		public override int height { get { return m_Height; } set { throw new Exception("Texture2D height is read-only; use Resize."); } }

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

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = Store(color);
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
