using System;
using System.Collections.Generic;
using ixtador;
using SCENE_EDIT;
using UnityEngine;

/// <summary>
/// One part button of the edit scene's category window, read from edit_category_parts_list.csv
/// (ID, category type, MPN, icon file); edit_category_parts_enabled_list names the IDs shown.
/// </summary>
public class EditCategoryPartsData
{
	private static List<EditCategoryPartsData> m_dataList;
	private static HashSet<int> m_enabledList;

	public static List<EditCategoryPartsData> DataList { get { return m_dataList; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int ID { get; private set; }
	public SceneEditCategoryWindow.CategoryType Type { get; private set; }
	public MPN Mpn { get; private set; }
	public string IconFileName { get; private set; }

	private EditCategoryPartsData()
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
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_category_parts_enabled_list", ref enabledList);

		var dataList = new List<EditCategoryPartsData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_category_parts_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_category_parts_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditCategoryPartsData data = new EditCategoryPartsData();
					data.ID = csv.GetCellAsInteger(n++, i);
					data.Type = (SceneEditCategoryWindow.CategoryType)Enum.Parse(typeof(SceneEditCategoryWindow.CategoryType), csv.GetCellAsString(n++, i));
					data.Mpn = (MPN)Enum.Parse(typeof(MPN), csv.GetCellAsString(n++, i));
					data.IconFileName = csv.GetCellAsString(n++, i);
					dataList.Add(data);
				}
			}
		}

		m_enabledList = enabledList;
		m_dataList = dataList;
	}

	/// <summary>
	/// Run by the category button: custom parts open the parts custom window in place of the
	/// main menu and edit window; the others open the item picker pointed at the button.
	/// </summary>
	public void ExecEvent(GameObject button)
	{
		if (Type == SceneEditCategoryWindow.CategoryType.CUSTOM_PARTS)
		{
			SceneEdit.Instance.EditWindow.Close(0.25f);
			SceneEdit.Instance.MainMenuUI.Close(0.25f);
			SceneEdit.Instance.PartsCustomWindow.Open(Mpn);
		}
		else
		{
			SceneEdit.Instance.MenuItemWindow.Show(Mpn);
			SceneEdit.Instance.MenuItemWindow.ArrowMain.Target = button.transform;
			SceneEdit.Instance.LookToMpn(Mpn, 0.5f);
		}
	}
}
