using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Which parts the edit scene's random button changes, kept in RandomPreset.csv in the save
/// folder as "MPN,True|False" lines.
/// </summary>
public class RandomPresetData
{
	private const string FILE_NAME = "RandomPreset.csv";

	private static Dictionary<MPN, bool> m_dataDic = new Dictionary<MPN, bool>();

	public static Dictionary<MPN, bool> DataDic { get { return m_dataDic; } }

	private static string FilePath { get { return Path.Combine(SceneEdit.SaveFilePath, FILE_NAME); } }

	/// <summary>Reads the choices from the save folder; with no file nothing is chosen.</summary>
	public static void Load()
	{
		var dataDic = new Dictionary<MPN, bool>();
		if (File.Exists(FilePath))
		{
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] cells = line.Split(',');
				if (cells.Length < 2)
				{
					continue;
				}
				dataDic[(MPN)Enum.Parse(typeof(MPN), cells[0])] = bool.Parse(cells[1]);
			}
		}
		m_dataDic = dataDic;
	}

	public static void Save()
	{
		Directory.CreateDirectory(SceneEdit.SaveFilePath);
		var lines = new List<string>();
		foreach (var pair in m_dataDic)
		{
			lines.Add(pair.Key.ToString() + "," + pair.Value.ToString());
		}
		File.WriteAllLines(FilePath, lines.ToArray());
	}

	/// <summary>
	/// Puts a random item of each chosen part on the edited character: for an item with a colour
	/// set, one of its colours, as the item picker does.
	/// </summary>
	public static void RandomExec()
	{
		if (GameMain.Instance.CharacterMgr.IsBusy())
		{
			return;
		}

		Maid maid = SceneEdit.Instance.EditMaid;
		foreach (var pair in m_dataDic)
		{
			if (!pair.Value || !EditMenuItemData.ItemMenuDic.ContainsKey(pair.Key))
			{
				continue;
			}

			List<EditMenuItemData> items = EditMenuItemData.ItemMenuDic[pair.Key].FindAll(item => item.ParentMenu == null && !item.IsDelete);
			if (items.Count <= 0)
			{
				continue;
			}

			EditMenuItemData select = items[UnityEngine.Random.Range(0, items.Count)];
			if (!string.IsNullOrEmpty(select.ColorSetFilesName) && select.ChildlenMenuList.Count > 0)
			{
				EditMenuItemData child = select.ChildlenMenuList[UnityEngine.Random.Range(0, select.ChildlenMenuList.Count)];
				maid.SetProp(select.MpnColorSet, child.MenuFileName, child.MenuRID, false);
			}
			else
			{
				maid.SetProp(select.Mpn, select.MenuFileName, select.MenuRID, false);
			}
		}
		maid.AllProcProp();
	}
}
