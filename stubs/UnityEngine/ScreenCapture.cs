// Stands in for the Unity engine's ScreenCapture (nothing is rendered, so captures are blank images of the screen's size).
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			CaptureScreenshot(filename, 1);
		}

		// A relative name goes under persistentDataPath, as on a phone. The file is written at once
		// rather than at the end of the frame; its folder is made when missing.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			if (superSize < 1)
				superSize = 1;
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			// A new builder's pixels are all zero: an opaque black image without an alpha channel.
			PngBuilder builder = PngBuilder.Create(Screen.width * superSize, Screen.height * superSize, false);
			File.WriteAllBytes(path, builder.Save(new PngBuilder.SaveOptions()));
		}

		public static Texture2D CaptureScreenshotAsTexture()
		{
			return CaptureScreenshotAsTexture(1);
		}

		public static Texture2D CaptureScreenshotAsTexture(int superSize)
		{
			if (superSize < 1)
				superSize = 1;
			int w = Screen.width * superSize;
			int h = Screen.height * superSize;
			Texture2D tex = new Texture2D(w, h, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0f, 0f, w, h), 0, 0);
			return tex;
		}
	}
}
