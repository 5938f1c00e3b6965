using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// One body figure button of the edit scene's category window, read from
/// edit_category_body_figure_list.csv (ID, icon file, then MPN and slider label pairs);
/// edit_category_body_figure_enabled_list names the IDs shown.
/// </summary>
public class EditCategoryBodyFigureData
{
	private static List<EditCategoryBodyFigureData> m_dataList;
	private static HashSet<int> m_enabledList;

	public static List<EditCategoryBodyFigureData> DataList { get { return m_dataList; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int ID { get; private set; }
	public string IconFileName { get; private set; }
	/// <summary>The sliders the button opens, by part, in column order.</summary>
	public Dictionary<MPN, string> MpnDic { get; private set; }

	private EditCategoryBodyFigureData()
	{
		MpnDic = new Dictionary<MPN, string>();
	}

	/// <summary>Reads the table once; later calls keep what was read.</summary>
	public static void Load()
	{
		if (m_dataList != null)
		{
			return;
		}

		var enabledList = new HashSet<int>();
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_category_body_figure_enabled_list", ref enabledList);

		var dataList = new List<EditCategoryBodyFigureData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_category_body_figure_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_category_body_figure_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditCategoryBodyFigureData data = new EditCategoryBodyFigureData();
					data.ID = csv.GetCellAsInteger(n++, i);
					data.IconFileName = csv.GetCellAsString(n++, i);
					while (csv.IsCellToExistData(n, i))
					{
						MPN mpn = (MPN)Enum.Parse(typeof(MPN), csv.GetCellAsString(n++, i));
						data.MpnDic[mpn] = csv.GetCellAsString(n++, i);
					}
					dataList.Add(data);
				}
			}
		}

		m_enabledList = enabledList;
		m_dataList = dataList;
	}

	/// <summary>Run by the category button: opens the sliders pointed at the button.</summary>
	public void ExecEvent(GameObject button)
	{
		SceneEdit.Instance.BodyFigureWindow.Open(MpnDic);
		SceneEdit.Instance.BodyFigureWindow.Arrow.Target = button.transform;
	}
}
