// Stands in for the Unity engine's ImageConversion (PNG encode/decode handed on to BigGustave).
using System;
using BigGustave;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			Color32[] pixels = tex.GetPixels32();
			int w = tex.width;
			int h = tex.height;
			PngBuilder builder = PngBuilder.Create(w, h, true);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					// PNG rows run top down, the texture's bottom up.
					builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, h - 1 - y);
				}
			}
			return builder.Save(new PngBuilder.SaveOptions());
		}

		// Reads PNG data into the texture, which takes the image's size; other data leaves it unchanged.
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			return LoadImage(tex, data, false);
		}

		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 8 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47)
				return false;
			Png png;
			try
			{
				png = Png.Open(data, (IChunkVisitor)null);
			}
			catch (Exception)
			{
				return false;
			}
			int w = png.Width;
			int h = png.Height;
			Color32[] pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Pixel p = png.GetPixel(x, h - 1 - y);
					pixels[y * w + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			}
			tex.SetDecoded(w, h, pixels);
			return true;
		}
	}
}
