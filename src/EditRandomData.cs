using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// One part of the edit scene's random window, read from edit_random_list.csv (MPN, icon file).
/// </summary>
public class EditRandomData
{
	private static List<EditRandomData> m_dataList;

	public static List<EditRandomData> DataList { get { return m_dataList; } }

	public MPN Mpn { get; private set; }
	public string IconFileName { get; private set; }

	private EditRandomData()
	{
	}

	/// <summary>Reads the table once; later calls keep what was read.</summary>
	public static void Load()
	{
		if (m_dataList != null)
		{
			return;
		}

		var dataList = new List<EditRandomData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_random_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_random_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditRandomData data = new EditRandomData();
					data.Mpn = (MPN)Enum.Parse(typeof(MPN), csv.GetCellAsString(n++, i));
					data.IconFileName = csv.GetCellAsString(n++, i);
					dataList.Add(data);
				}
			}
		}

		m_dataList = dataList;
	}
}
