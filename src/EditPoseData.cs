using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// One pose of the edit scene's pose window, read from edit_pose_list.csv (ID, icon file, motion
/// file); edit_pose_enabled_list names the IDs shown.
/// </summary>
public class EditPoseData
{
	private static List<EditPoseData> m_dataList;
	private static HashSet<int> m_enabledList;

	public static List<EditPoseData> DataList { get { return m_dataList; } }
	public static HashSet<int> EnabledList { get { return m_enabledList; } }

	public int ID { get; private set; }
	public string IconFileName { get; private set; }
	public string MotionFileName { get; private set; }

	private EditPoseData()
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
		wf.CsvCommonIdManager.ReadEnabledIdList(wf.CsvCommonIdManager.FileSystemType.Normal, true, "edit_pose_enabled_list", ref enabledList);

		var dataList = new List<EditPoseData>();
		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_pose_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_pose_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditPoseData data = new EditPoseData();
					data.ID = csv.GetCellAsInteger(n++, i);
					data.IconFileName = csv.GetCellAsString(n++, i);
					data.MotionFileName = csv.GetCellAsString(n++, i);
					dataList.Add(data);
				}
			}
		}

		m_enabledList = enabledList;
		m_dataList = dataList;
	}

	/// <summary>Plays the pose on the edited character as a loop.</summary>
	public void PoseApply()
	{
		SceneEdit.Instance.EditMaid.CrossFade(MotionFileName, false, true, false, 0.5f);
	}
}
