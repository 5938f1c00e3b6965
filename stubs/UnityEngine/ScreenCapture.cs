// Stands in for the Unity engine's ScreenCapture (nothing is rendered, so captures are blank images of the screen's size).
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public static class ScreenCapture
	{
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
	}
}
