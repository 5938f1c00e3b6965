using System;
using System.IO;
using UnityEngine;

/// <summary>
/// General helpers: child lookup, file names, images, curves and random numbers.
/// </summary>
public static class UTY
{
	/// <summary>
	/// The object at path ("a/b/c") under f_goParent; logs an error when it is missing unless
	/// f_bNoError is set.
	/// </summary>
	public static GameObject GetChildObject(GameObject f_goParent, string f_strPath, bool f_bNoError = false)
	{
		Transform t = (f_goParent != null) ? f_goParent.transform.Find(f_strPath) : null;
		if (t == null)
		{
			if (!f_bNoError)
			{
				NDebug.Assert(false, (f_goParent != null ? f_goParent.name : "null") + " の下に " + f_strPath + " が見つかりません。");
			}
			return null;
		}
		return t.gameObject;
	}

	public static GameObject GetChildObjectNoError(GameObject f_goParent, string f_strPath, bool f_bNoError = false)
	{
		return GetChildObject(f_goParent, f_strPath, true);
	}

	/// <summary>
	/// Whether the device is an iPhone X, the one model with a face-tracking camera.
	/// </summary>
	public static bool IsIphoneX()
	{
		string model = SystemInfo.deviceModel;
		return model == "iPhone10,3" || model == "iPhone10,6";
	}

	/// <summary>
	/// Replaces the characters a file name may not hold with '_'.
	/// </summary>
	public static string FileNameEscape(string f_strFileName)
	{
		char[] invalid = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
		foreach (char c in invalid)
		{
			f_strFileName = f_strFileName.Replace(c, '_');
		}
		return f_strFileName;
	}

	/// <summary>
	/// Splits a line into its words at spaces and tabs, e.g. "END   999" gives "END" and "999".
	/// </summary>
	public static string[] GetStringList(string f_strLine)
	{
		return f_strLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static bool IsLowercaseAlphanumeric(string f_str)
	{
		foreach (char c in f_str)
		{
			if (!(('a' <= c && c <= 'z') || ('0' <= c && c <= '9')))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Frees the native libraries; none are loaded on this platform.
	/// </summary>
	public static void FreeDll()
	{
	}

	/// <summary>
	/// Writes the texture as a PNG file. A render texture is read back first. With no file name the
	/// image goes to the ScreenShot folder under a time-stamped name.
	/// </summary>
	public static void SaveImage(Texture f_tex, string f_strFileName, TextureFormat f_format = TextureFormat.ARGB32)
	{
		Texture2D tex = f_tex as Texture2D;
		RenderTexture rt = f_tex as RenderTexture;
		if (rt != null)
		{
			RenderTexture backup = RenderTexture.active;
			RenderTexture.active = rt;
			tex = new Texture2D(rt.width, rt.height, f_format, false);
			tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			tex.Apply();
			RenderTexture.active = backup;
		}
		if (string.IsNullOrEmpty(f_strFileName))
		{
			string folder = Path.Combine(Application.persistentDataPath, Misc.SCREENSHOT_PATH);
			Directory.CreateDirectory(folder);
			f_strFileName = Path.Combine(folder, "img" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Misc.THUMB_EXT);
		}
		File.WriteAllBytes(f_strFileName, tex.EncodeToPNG());
		if (rt != null)
		{
			UnityEngine.Object.Destroy(tex);
		}
	}

	public static Texture2D LoadTexture(string f_strFileName)
	{
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(f_strFileName));
		return tex;
	}

	/// <summary>
	/// Eases 0..1 into 0..1 along a cosine S-curve, applied f_nCount times for a steeper middle.
	/// </summary>
	public static float COSS2(float f_fVal, int f_nCount)
	{
		for (int i = 0; i < f_nCount; i++)
		{
			f_fVal = 0.5f - 0.5f * Mathf.Cos(f_fVal * Mathf.PI);
		}
		return f_fVal;
	}

	/// <summary>
	/// A random integer from 0 to f_nMax - 1.
	/// </summary>
	public static int GetRnd(int f_nMax)
	{
		return UnityEngine.Random.Range(0, f_nMax);
	}

	/// <summary>
	/// Fills the 256-entry colour table (RGB bytes and a 256x1 texture) that maps a part's grey
	/// levels to its colour. Hue and chroma run 0..255, brightness 0..510 with 255 unchanged, and
	/// contrast 0..200 with 100 unchanged. With m_bUse the darker half blends towards the shadow
	/// colour, keeping m_nShadowRate/255 of the main colour.
	/// </summary>
	public static void UpdateColorTableTexture(MaidParts.PartsColor f_color, ref Texture2D f_tex, byte[] f_byTable)
	{
		if (f_tex == null)
		{
			f_tex = new Texture2D(256, 1, TextureFormat.RGBA32, false);
		}
		Color32[] pixels = new Color32[256];
		for (int i = 0; i < 256; i++)
		{
			float level = i / 255f;
			Color col = TableColor(level, f_color.m_nMainHue, f_color.m_nMainChroma, f_color.m_nMainBrightness, f_color.m_nMainContrast);
			if (f_color.m_bUse && level < 0.5f)
			{
				Color shadow = TableColor(level, f_color.m_nShadowHue, f_color.m_nShadowChroma, f_color.m_nShadowBrightness, f_color.m_nShadowContrast);
				float keep = f_color.m_nShadowRate / 255f;
				float rate = (1f - keep) * (1f - level * 2f);
				col = Color.Lerp(col, shadow, rate);
			}
			Color32 c32 = col;
			pixels[i] = c32;
			f_byTable[i * 3] = c32.r;
			f_byTable[i * 3 + 1] = c32.g;
			f_byTable[i * 3 + 2] = c32.b;
		}
		f_tex.SetPixels32(pixels);
		f_tex.Apply();
	}

	private static Color TableColor(float f_fLevel, int f_nHue, int f_nChroma, int f_nBrightness, int f_nContrast)
	{
		float v = 0.5f + (f_fLevel - 0.5f) * (f_nContrast / 100f);
		v = Mathf.Clamp01(v * (f_nBrightness / 255f));
		return Color.HSVToRGB(f_nHue / 255f, f_nChroma / 255f, v);
	}
}
