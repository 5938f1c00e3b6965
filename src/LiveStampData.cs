/*
 * Keeps a static list of live stamps read once from live_stamp_list.csv, each with an ID and
 * display text, plus a code-built reset entry that is the only one with IsForReset true. The list
 * properties and both Get overloads call Create before reading the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class LiveStampData
{
    #region フィール定義
	private static LiveStampData m_InitData;
	private static LiveStampData m_ResetData;
    private static List<LiveStampData> m_StampList;
    #endregion

    #region プライベートメソッド
    private LiveStampData()
    {
    }
	public static void Create()
    {
        if (m_StampList != null)
        {
            return;
        }

        // ResetData has ID 0 and is held outside m_StampList, so neither lookup ever returns it.
        if (m_ResetData == null)
        {
            m_ResetData = new LiveStampData();
            m_ResetData.ID = 0;
            m_ResetData.DisplayName = string.Empty;
            m_ResetData.IsForReset = true;
        }
        m_StampList = new List<LiveStampData>();

        using (AFileBase afile = GameUty.FileSystem.FileOpen("live_stamp_list.csv"))
        {
            using (ixtador.CsvReader csv = new ixtador.CsvReader())
            {
                bool bRet = csv.Open(afile);
                NDebug.Assert(bRet, "live_stamp_list.csv\nopen failed.");

                // Rows are not checked against an enabled-ID list here; only an empty first cell
                // or empty display text skips a row.
                for (int i = 1; i < csv.max_cell_y; ++i)
                {
                    if (!csv.IsCellToExistData(0, i))
                    {
                        continue;
                    }

                    int n = 0;
					LiveStampData data = new LiveStampData();
                    data.ID = csv.GetCellAsInteger(n++, i);
                    data.DisplayName = csv.GetCellAsString(n++, i);
                    data.IsForReset = false;
					if(string.IsNullOrEmpty(data.DisplayName))
					{
						continue;
					}
					// InitData is the first row with non-empty display text, so it stays null when
					// the CSV yields no such row.
					if(m_InitData == null)
					{
						m_InitData = data;
					}
					m_StampList.Add (data);
                }
            }
        }
    }
    #endregion

    #region プロパティ定義
    public int ID { get; private set; }
    public string DisplayName { get; private set; }
    /// <summary>
    /// Lets callers tell the reset entry from CSV stamps, all of which set this to false.
    /// </summary>
    public bool IsForReset { get; private set; }
    #endregion

    #region パブリックメソッド
	

    public void Apply()
    {
    }
    #endregion

    #region プロパティ定義
    public static List<LiveStampData> StampList
    {
        get
        {
            Create();
            return m_StampList;
        }
    }
    public static LiveStampData InitData
    {
        get
        {
            Create();
            return m_InitData;
        }
    }
    public static LiveStampData ResetData
    {
        get
        {
            Create();
            return m_ResetData;
        }
    }
    #endregion

    #region スタティック取得
    public static LiveStampData Get(int id)
    {
        Create();
        for (int i = 0; i < m_StampList.Count; i++)
        {
            if (m_StampList[i].ID != id)
            {
                continue;
            }
            return m_StampList[i];
        }
        return null;
    }
    public static LiveStampData Get(string comment)
    {
        Create();
        for (int i = 0; i < m_StampList.Count; i++)
        {
            // Compares the display text exactly; the first match is returned, and a miss gives
            // null.
            if (m_StampList[i].DisplayName != comment)
            {
                continue;
            }
            return m_StampList[i];
        }
        return null;
    }
    #endregion
}
