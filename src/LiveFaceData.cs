/*
 * Builds a static cache of facial expressions from live_face_list.csv on first use, plus a fixed
 * reset entry with ID 0 that is made in code and never added to FaceList. The lookups and list
 * properties all call Create first. Apply hands the entry's face name to a maid.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;


/// <summary>
/// 表情表示クラス(LiveMotionDataを参考にしている)
/// </summary>
public class LiveFaceData
{
    #region フィール定義
	private static LiveFaceData m_InitData;
	private static LiveFaceData m_ResetData;
    private static List<LiveFaceData> m_FaceList;
    #endregion

    #region プライベートメソッド
    private LiveFaceData()
    {
    }
	public static void Create()
    {
        if (m_FaceList != null)
        {
            return;
        }

        // ResetData lives outside m_FaceList, so Get(0) can only find a CSV row with ID 0, never
        // this entry.
        if (m_ResetData == null)
        {
            m_ResetData = new LiveFaceData();
            m_ResetData.ID = 0;
			m_ResetData.DisplayName = "平常・基本";
            m_ResetData.FaceName = "通常";
        }
        m_FaceList = new List<LiveFaceData>();

        using (AFileBase afile = GameUty.FileSystem.FileOpen("live_face_list.csv"))
        {
            using (CsvReader csv = new CsvReader())
            {
                bool bRet = csv.Open(afile);
                NDebug.Assert(bRet, "live_face_list.csv\nopen failed.");

                // Unlike the background and motion lists, rows here are not filtered by an
                // enabled-ID list or an empty name; every row with a first cell is added.
                for (int i = 1; i < csv.max_cell_y; ++i)
                {
                    if (!csv.IsCellToExistData(0, i))
                    {
                        continue;
                    }

                    int n = 0;
					LiveFaceData data = new LiveFaceData();
                    data.ID = csv.GetCellAsInteger(n++, i);
                    data.DisplayName = csv.GetCellAsString(n++, i);
                    data.FaceName = csv.GetCellAsString(n++, i);
					// InitData is the first CSV row read, which may differ from ResetData.
					if(m_InitData == null)
					{
						m_InitData = data;
					}
                    m_FaceList.Add(data);
                }

            }
        }
    }
    #endregion

    #region プロパティ定義
    public int ID { get; private set; }

    public string DisplayName { get; private set; }

    public string FaceName { get; private set; }
    #endregion

    #region パブリックメソッド


    public void Apply(Maid maid)
    {
		// Returns without change when the maid, her body or her bone set is missing, or while
		// maid.IsBusy is true.
		if (maid == null || maid.body0 == null || maid.body0.m_Bones == null || maid.IsBusy)
        {
            return;
        }
        maid.FaceAnime(FaceName, 0.5f, 0);
    }
    #endregion

    #region プロパティ定義
    public static List<LiveFaceData> FaceList
    {
        get
        {
            Create();
            return m_FaceList;
        }
    }
    public static LiveFaceData InitData
    {
        get
        {
            Create();
            return m_InitData;
        }
    }
    public static LiveFaceData ResetData
    {
        get
        {
            Create();
            return m_ResetData;
        }
    }
    #endregion

    #region スタティック取得
    public static LiveFaceData Get(int id)
    {
        Create();
        for (int i = 0; i < m_FaceList.Count; i++)
        {
            if (m_FaceList[i].ID != id)
            {
                continue;
            }
            return m_FaceList[i];
        }
        return null;
    }
    public static LiveFaceData Get(string name)
    {
        Create();
        for (int i = 0; i < m_FaceList.Count; i++)
        {
            // Matches DisplayName, not FaceName; the first match wins, and null is returned if
            // nothing matches.
            if (m_FaceList[i].DisplayName != name)
            {
                continue;
            }
            return m_FaceList[i];
        }
        return null;
    }
    #endregion
}
