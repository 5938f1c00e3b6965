/*
 * Loads the edit scene's camera targets once per run into a static table keyed by part. It also
 * loads the set of enabled Ids, and callers read both through DataDic and EnabledList.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// Where the edit scene's camera looks for a part, read from edit_attention_point_list.csv
/// (Id, MPN, bone name, offset x/y/z, angle x/y, distance);
/// edit_attention_point_enabled_list names the Ids in use.
/// </summary>
public class EditAttentionPointData
{
	private static Dictionary<MPN, EditAttentionPointData> m_dataDic;
	private static HashSet<int> m_enabledList;

	public static Dictionary<MPN, EditAttentionPointData> DataDic { get { return m_dataDic; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int Id { get; private set; }
	public MPN Mpn { get; private set; }
	public string LookBoneName { get; private set; }
	public Vector3 OffsetPos { get; private set; }
	public Vector2 Angle { get; private set; }
	public float Distance { get; private set; }

	private EditAttentionPointData()
	{
	}

	/// <summary>Reads the table once; later calls keep what was read.</summary>
	public static void Load()
	{
		// Both statics are assigned only at the end, so if reading throws, m_dataDic stays null
		// and a later call reads again.
		if (m_dataDic != null)
		{
			return;
		}

		var enabledList = new HashSet<int>();
		// The enabled Ids are stored as read and are not used to filter the rows here.
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_attention_point_enabled_list", ref enabledList);

		var dataDic = new Dictionary<MPN, EditAttentionPointData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_attention_point_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_attention_point_list.csv\nopen failed.");

				// Row 0 is the header, and rows with an empty first cell are skipped.
				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditAttentionPointData data = new EditAttentionPointData();
					// The n++ inside the argument lists relies on C# evaluating arguments left to
					// right, so the offset takes columns 3 to 5, the angle columns 6 and 7 and the
					// distance column 8.
					data.Id = csv.GetCellAsInteger(n++, i);
					// An unknown part name makes Enum.Parse throw.
					data.Mpn = (MPN)Enum.Parse(typeof(MPN), csv.GetCellAsString(n++, i));
					data.LookBoneName = csv.GetCellAsString(n++, i);
					data.OffsetPos = new Vector3(csv.GetCellAsReal(n++, i), csv.GetCellAsReal(n++, i), csv.GetCellAsReal(n++, i));
					data.Angle = new Vector2(csv.GetCellAsReal(n++, i), csv.GetCellAsReal(n++, i));
					data.Distance = csv.GetCellAsReal(n++, i);
					// A later row for the same part replaces the earlier one.
					dataDic[data.Mpn] = data;
				}
			}
		}

		m_enabledList = enabledList;
		m_dataDic = dataDic;
	}
}
