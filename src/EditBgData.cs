using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// One background of the edit scene's background window, read from edit_bg_list.csv
/// (ID, background name, icon file, type: 2D for a picture, 3D for a prefab);
/// edit_bg_enabled_list names the IDs shown.
/// </summary>
public class EditBgData
{
	private static List<EditBgData> m_dataList;
	private static HashSet<int> m_enabledList;

	public static List<EditBgData> DataList { get { return m_dataList; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int ID { get; private set; }
	public string Name { get; private set; }
	public string IconFileName { get; private set; }
	public bool Is2D { get; private set; }

	private EditBgData()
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
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_bg_enabled_list", ref enabledList);

		var dataList = new List<EditBgData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_bg_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_bg_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditBgData data = new EditBgData();
					data.ID = csv.GetCellAsInteger(n++, i);
					data.Name = csv.GetCellAsString(n++, i);
					data.IconFileName = csv.GetCellAsString(n++, i);
					data.Is2D = csv.GetCellAsString(n++, i) == "2D";
					dataList.Add(data);
				}
			}
		}

		m_enabledList = enabledList;
		m_dataList = dataList;
	}

	public void BgApply()
	{
		if (Is2D)
		{
			GameMain.Instance.BgMgr.ChangeBg2D(Name);
		}
		else
		{
			GameMain.Instance.BgMgr.ChangeBg(Name);
		}
	}
}
