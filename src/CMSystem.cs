/*
 * Keeps the graphics settings and the per-background desktop screen placements, and reads and
 * writes them as text ini files. The constructor loads the placements at once. LoadIni reads the
 * settings and then pushes them to the engine through ConfigScreenApply. SaveIni and SaveSystem
 * each rewrite their whole file from the current fields. Both readers go through ReadIni, and
 * numbers always use the invariant culture, so the ',' between Pos, Rot and Scale components never
 * meets a decimal comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// System settings. The screen settings live in config.ini (LoadIni / SaveIni) and the desktop
/// screen placements per background in system.ini (read on creation, SaveSystem), both in the
/// save folder. Lines are "key=value" under "[section]" headers.
/// </summary>
public class CMSystem
{
	/// <summary>
	/// Written to config.ini by name, so renaming a member breaks older files while reordering the
	/// members does not.
	/// </summary>
	public enum AntiAliasType
	{
		None,
		X2,
		X4,
	}

	/// <summary>
	/// Cast by position onto the engine's shadow resolution in ConfigScreenApply, so Low, Middle
	/// and High must stay 0, 1 and 2.
	/// </summary>
	public enum ShadowQualityType
	{
		Low,
		Middle,
		High,
	}

	/// <summary>デスクトップ画面の配置</summary>
	public class TransDD
	{
		public bool m_bShow = true;
		public Vector3 m_vPos = Vector3.zero;
		public Quaternion m_qRot = Quaternion.identity;
		public Vector3 m_vScale = Vector3.one;
	}

	public class SerialConfig
	{
		public bool OvrDDtoBG = true;	// 背景毎にデスクトップ画面の配置を持つ
	}

	public AntiAliasType Antialias = AntiAliasType.X2;
	public ShadowQualityType ShadowQuality = ShadowQualityType.Low;
	public bool Bloom = false;
	public int BloomValue = 0;
	public float FadeSpeedRate = 1.0f;
	public SerialConfig SConfig = new SerialConfig();
	/// <summary>
	/// Placements keyed by the section name in system.ini; SaveSystem writes one section per entry.
	/// </summary>
	public Dictionary<string, TransDD> OvrDDBG = new Dictionary<string, TransDD>();

	private static string IniPath
	{
		get { return Path.Combine(Application.persistentDataPath, "config.ini"); }
	}

	private static string SystemPath
	{
		get { return Path.Combine(Application.persistentDataPath, "system.ini"); }
	}

	public CMSystem()
	{
		// Each section must hold Show, Pos, Rot and Scale, or the dictionary lookup throws; Pos
		// and Scale need at least three numbers and Rot needs four. A missing file gives no
		// sections and no placements.
		foreach (KeyValuePair<string, Dictionary<string, string>> sec in ReadIni(SystemPath))
		{
			Dictionary<string, string> kv = sec.Value;
			TransDD dd = new TransDD();
			dd.m_bShow = bool.Parse(kv["Show"]);
			float[] p = ParseFloats(kv["Pos"]);
			float[] r = ParseFloats(kv["Rot"]);
			float[] s = ParseFloats(kv["Scale"]);
			dd.m_vPos = new Vector3(p[0], p[1], p[2]);
			dd.m_qRot = new Quaternion(r[0], r[1], r[2], r[3]);
			dd.m_vScale = new Vector3(s[0], s[1], s[2]);
			OvrDDBG[sec.Key] = dd;
		}
	}

	public void LoadIni()
	{
		Dictionary<string, Dictionary<string, string>> ini = ReadIni(IniPath);
		Dictionary<string, string> kv;
		// Only the Config section is read and every key in it is optional, so a field without a
		// line keeps its current value.
		if (ini.TryGetValue("Config", out kv))
		{
			string val;
			// Enum names are matched as SaveIni writes them, e.g. Antialias=X4.
			if (kv.TryGetValue("Antialias", out val)) Antialias = (AntiAliasType)Enum.Parse(typeof(AntiAliasType), val);
			if (kv.TryGetValue("ShadowQuality", out val)) ShadowQuality = (ShadowQualityType)Enum.Parse(typeof(ShadowQualityType), val);
			if (kv.TryGetValue("Bloom", out val)) Bloom = bool.Parse(val);
			if (kv.TryGetValue("BloomValue", out val)) BloomValue = int.Parse(val, CultureInfo.InvariantCulture);
			if (kv.TryGetValue("FadeSpeedRate", out val)) FadeSpeedRate = float.Parse(val, CultureInfo.InvariantCulture);
			if (kv.TryGetValue("OvrDDtoBG", out val)) SConfig.OvrDDtoBG = bool.Parse(val);
		}
		// The screen settings are applied even when config.ini is missing or empty, in which case
		// the defaults are used.
		ConfigScreenApply(true);
	}

	public void SaveIni()
	{
		List<string> lines = new List<string>();
		lines.Add("[Config]");
		// Enums and bools go out through ToString, which gives names such as X2 and True that the
		// parsers in LoadIni accept.
		lines.Add("Antialias=" + Antialias);
		lines.Add("ShadowQuality=" + ShadowQuality);
		lines.Add("Bloom=" + Bloom);
		lines.Add("BloomValue=" + BloomValue.ToString(CultureInfo.InvariantCulture));
		lines.Add("FadeSpeedRate=" + FadeSpeedRate.ToString(CultureInfo.InvariantCulture));
		lines.Add("OvrDDtoBG=" + SConfig.OvrDDtoBG);
		// The file is replaced on each save, never merged.
		File.WriteAllLines(IniPath, lines.ToArray());
	}

	public void SaveSystem()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, TransDD> pair in OvrDDBG)
		{
			TransDD dd = pair.Value;
			lines.Add("[" + pair.Key + "]");
			lines.Add("Show=" + dd.m_bShow);
			// The round-trip format keeps the exact floats, e.g. position (0.5, 1, -2) becomes
			// Pos=0.5,1,-2.
			lines.Add("Pos=" + JoinFloats(dd.m_vPos.x, dd.m_vPos.y, dd.m_vPos.z));
			lines.Add("Rot=" + JoinFloats(dd.m_qRot.x, dd.m_qRot.y, dd.m_qRot.z, dd.m_qRot.w));
			lines.Add("Scale=" + JoinFloats(dd.m_vScale.x, dd.m_vScale.y, dd.m_vScale.z));
		}
		File.WriteAllLines(SystemPath, lines.ToArray());
	}

	/// <summary>
	/// Hands the anti-aliasing and shadow settings to the engine; immediate is accepted for the
	/// callers, the engine takes them at once either way.
	/// </summary>
	public void ConfigScreenApply(bool immediate = false)
	{
		// X4 maps to 4 samples, X2 to 2 and None to 0.
		QualitySettings.antiAliasing = Antialias == AntiAliasType.X4 ? 4 : (Antialias == AntiAliasType.X2 ? 2 : 0);
		QualitySettings.shadowResolution = (ShadowResolution)(int)ShadowQuality;
	}

	private static Dictionary<string, Dictionary<string, string>> ReadIni(string path)
	{
		Dictionary<string, Dictionary<string, string>> ini = new Dictionary<string, Dictionary<string, string>>();
		// A missing file gives an empty result, not an error.
		if (!File.Exists(path))
		{
			return ini;
		}
		Dictionary<string, string> sec = null;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			// A repeated header starts a fresh dictionary that replaces the earlier section of
			// that name.
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				sec = new Dictionary<string, string>();
				ini[line.Substring(1, line.Length - 2)] = sec;
			}
			else if (sec != null && line.IndexOf('=') > 0)
			{
				// Lines before the first header, and lines with no '=' or starting with one, are
				// skipped. The key keeps any spaces before '='. The value is everything after the
				// first '=', so 'a=b=c' gives key a and value b=c. A repeated key keeps the last
				// value.
				int eq = line.IndexOf('=');
				sec[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
		return ini;
	}

	private static float[] ParseFloats(string text)
	{
		// An empty string yields one empty part, which float.Parse rejects.
		string[] parts = text.Split(',');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	private static string JoinFloats(params float[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			parts[i] = values[i].ToString("R", CultureInfo.InvariantCulture);
		}
		return string.Join(",", parts);
	}
}
