using System;
using System.Collections.Generic;
using ixtador;
using SCENE_EDIT;
using UnityEngine;

/// <summary>
/// One preset button of the edit scene's category window, read from
/// edit_category_chara_preset_list.csv (Id, button label, icon file, preset mode, preset type,
/// header label); edit_category_chara_preset_enabled_list names the Ids shown.
/// </summary>
public class EditCategoryCharaPresetData
{
	private static List<EditCategoryCharaPresetData> m_dataList;
	private static HashSet<int> m_enabledList;

	public static List<EditCategoryCharaPresetData> DataList { get { return m_dataList; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int Id { get; private set; }
	public string ButtonLabel { get; private set; }
	public string IconFileName { get; private set; }
	public SceneEditCharacterPresetWindow.PresetMode Mode { get; private set; }
	public CharacterMgr.PresetType PresetType { get; private set; }
	public string HeaderLabel { get; private set; }

	private EditCategoryCharaPresetData()
	{
	}

	/// <summary>Reads the table once; later calls keep what was read.</summary>
	public static void Load()
	{
		if (m_dataList != null)
		{
			return;
		}

		var enabledList = new HashSet<int>();
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_category_chara_preset_enabled_list", ref enabledList);

		var dataList = new List<EditCategoryCharaPresetData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_category_chara_preset_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_category_chara_preset_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditCategoryCharaPresetData data = new EditCategoryCharaPresetData();
					data.Id = csv.GetCellAsInteger(n++, i);
					data.ButtonLabel = csv.GetCellAsString(n++, i);
					data.IconFileName = csv.GetCellAsString(n++, i);
					data.Mode = (SceneEditCharacterPresetWindow.PresetMode)Enum.Parse(typeof(SceneEditCharacterPresetWindow.PresetMode), csv.GetCellAsString(n++, i));
					data.PresetType = (CharacterMgr.PresetType)Enum.Parse(typeof(CharacterMgr.PresetType), csv.GetCellAsString(n++, i));
					data.HeaderLabel = csv.GetCellAsString(n++, i);
					dataList.Add(data);
				}
			}
		}

		m_enabledList = enabledList;
		m_dataList = dataList;
	}

	/// <summary>Run by the category button: lists the presets of this mode, pointed at the button.</summary>
	public void ExecEvent(GameObject button)
	{
		SceneEdit.Instance.CharacterPresetWindow.Open(this);
		SceneEdit.Instance.CharacterPresetWindow.Arrow.Target = button.transform;
	}
}
