using System;
using System.Collections.Generic;
using System.IO;
using SCENE_EDIT;

/// <summary>
/// The colour preset slots of the edit scene's palette, kept in ColorPreset.csv in the save
/// folder: one line per slot, the ten fields of the colour then the ten of its outline
/// (m_bUse as 0 or 1).
/// </summary>
public class ColorPresetData
{
	private const string FILE_NAME = "ColorPreset.csv";

	private static List<ColorPresetData> m_dataList = new List<ColorPresetData>();

	/// <summary>Always ColorPresetMgr.COLOR_PRESET_MAX slots once loaded.</summary>
	public static List<ColorPresetData> DataList { get { return m_dataList; } }

	public MaidParts.PartsColor PartsColor { get; set; }
	public MaidParts.PartsColor OutLineColor { get; set; }

	private static string FilePath { get { return Path.Combine(SceneEdit.SaveFilePath, FILE_NAME); } }

	/// <summary>Reads the slots from the save folder; slots the file lacks are empty.</summary>
	public static void Load()
	{
		var dataList = new List<ColorPresetData>();
		string[] lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];
		for (int i = 0; i < ColorPresetMgr.COLOR_PRESET_MAX; i++)
		{
			ColorPresetData data = new ColorPresetData();
			if (i < lines.Length && !string.IsNullOrEmpty(lines[i]))
			{
				string[] cells = lines[i].Split(',');
				data.PartsColor = ReadColor(cells, 0);
				data.OutLineColor = ReadColor(cells, 10);
			}
			dataList.Add(data);
		}
		m_dataList = dataList;
	}

	public static void Save()
	{
		Directory.CreateDirectory(SceneEdit.SaveFilePath);
		var lines = new List<string>();
		foreach (ColorPresetData data in m_dataList)
		{
			lines.Add(WriteColor(data.PartsColor) + "," + WriteColor(data.OutLineColor));
		}
		File.WriteAllLines(FilePath, lines.ToArray());
	}

	private static MaidParts.PartsColor ReadColor(string[] cells, int n)
	{
		MaidParts.PartsColor color = new MaidParts.PartsColor();
		color.m_bUse = int.Parse(cells[n++]) != 0;
		color.m_nMainHue = int.Parse(cells[n++]);
		color.m_nMainChroma = int.Parse(cells[n++]);
		color.m_nMainBrightness = int.Parse(cells[n++]);
		color.m_nMainContrast = int.Parse(cells[n++]);
		color.m_nShadowRate = int.Parse(cells[n++]);
		color.m_nShadowHue = int.Parse(cells[n++]);
		color.m_nShadowChroma = int.Parse(cells[n++]);
		color.m_nShadowBrightness = int.Parse(cells[n++]);
		color.m_nShadowContrast = int.Parse(cells[n++]);
		return color;
	}

	private static string WriteColor(MaidParts.PartsColor c)
	{
		return string.Join(",", new int[] {
			c.m_bUse ? 1 : 0, c.m_nMainHue, c.m_nMainChroma, c.m_nMainBrightness, c.m_nMainContrast,
			c.m_nShadowRate, c.m_nShadowHue, c.m_nShadowChroma, c.m_nShadowBrightness, c.m_nShadowContrast });
	}
}
