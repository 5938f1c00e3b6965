/*
 * Loads the live background list once from live_bg_list.csv into a static cache, keeping only rows
 * whose ID is in the enabled-ID list. Lookups and the list properties each call Create first.
 * Apply switches the scene background according to the entry's type and records the entry as
 * curBg.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 背景のデータ
/// </summary>
public class LiveBgData {

	/// <summary>
	/// Parsed from the CSV type column after prefixing "Bg", so a cell holding 3D becomes Bg3D.
	/// </summary>
	public enum BgType{
		Bg2D		,
		Bg3D		,
		BgCamera
	}
    #region フィール定義
	private static LiveBgData m_InitData;
    private static List<LiveBgData> m_BgList;
    #endregion

    #region プライベートメソッド
    private LiveBgData() {
    }
    /// <summary>
    /// 背景データを1回作成
    /// </summary>
    public static void Create()
    {
        if (m_BgList != null)
        {
            return;
        }

        // Set before any row is read, so every later Create call sees it non-null and returns at
        // once.
        m_BgList = new List<LiveBgData>();

		HashSet<int> idList = new HashSet<int> ();
		wf.CsvCommonIdManager.ReadEnabledIdList (wf.CsvCommonIdManager.FileSystemType.Normal, true, "live_bg_enabled_list", ref idList);

        using (AFileBase afile = GameUty.FileSystem.FileOpen("live_bg_list.csv"))
        {
            using (ixtador.CsvReader csv = new ixtador.CsvReader())
            {
                bool bRet = csv.Open(afile);
                NDebug.Assert(bRet, "live_bg_list.csv\nopen failed.");

                // Row 0 is never read; data starts at row 1, and rows with an empty first cell are
                // skipped.
                for (int i = 1; i < csv.max_cell_y; ++i) {
                    if (!csv.IsCellToExistData(0, i)) {
                        continue;
                    }

					if(!idList.Contains (csv.GetCellAsInteger (0, i))){
						//有効なIDでなければ飛ばす
						continue;
					}

					//------= 背景リスト =-------
                    int n = 0;
                    LiveBgData data = new LiveBgData();
                    data.ID = csv.GetCellAsInteger(n++, i);
                    data.Name = csv.GetCellAsString(n++, i);
					if(string.IsNullOrEmpty(data.Name))
					{
						continue;
					}
					data.IconName = csv.GetCellAsString (n++, i);
					// Enum.Parse throws ArgumentException when the prefixed text is not a BgType
					// member.
					data.bgType = (BgType)Enum.Parse (typeof(BgType), "Bg" + csv.GetCellAsString (n++, i));
					//カメラは利用できないのでリストに追加しない
					if(!UTY.IsIphoneX() && data.bgType == BgType.BgCamera){
						continue;
					}
					m_BgList.Add (data);

					// InitData becomes the first row that passed every filter and was added to the
					// list.
					if (m_InitData == null) {
						m_InitData = data;
					}
                }
            }
        }
    }
    #endregion

    #region プロパティ定義
    public int ID { get; private set; }

    public string Name { get; private set; }
	/// <summary>
	/// アイコンの名前
	/// </summary>
	public string IconName { get; private set; }
    public string DisplayName { get; private set; }
    public BgType bgType { get; private set; }
	public static LiveBgData curBg { get; private set; }
    #endregion

    #region パブリックメソッド

    public void Apply()
    {
		switch (bgType) {
		case BgType.Bg2D:
			GameMain.Instance.BgMgr.ChangeBg2D (Name);
			break;
		case BgType.Bg3D:
			GameMain.Instance.BgMgr.ChangeBg (Name);
			break;
		// Acts only where UTY.IsIphoneX is true. With the sensor setting on and a SceneLive
		// instance present, it deletes the background; otherwise it applies InitData instead.
		case BgType.BgCamera:
			if(UTY.IsIphoneX()){
				if (MobileConfigData.config.useSensor && CMCastScenebase<SceneLive>.Instance) {
					GameMain.Instance.BgMgr.DeleteBg ();
				} else {
					InitData.Apply ();
				}
			}
			break;
		default:
			break;
		}
		// Runs even after the InitData fallback, so curBg ends up as this entry rather than
		// InitData.
		curBg = this;
	}

    public static LiveBgData Get(int id) {
        Create();
        // Linear scan: with duplicate IDs the first entry wins, and null is returned when none
        // match.
        for (int i = 0; i < m_BgList.Count; ++i) {
            if (m_BgList[i].ID != id) {
                continue;
            }
            return m_BgList[i];
        }
        return null;
    }
    public static LiveBgData Get(string name) {
        Create();
        for (int i = 0; i < m_BgList.Count; ++i) {
            if (m_BgList[i].Name != name) {
                continue;
            }
            return m_BgList[i];
        }
        return null;
    }

	public static void BgApply(string name)
	{
		var bg = Get (name);
		bg.Apply ();
	}
    #endregion

    #region プロパティ定義
    public static List<LiveBgData> BgList
    {
        get
        {
            Create();
            return m_BgList;
        }
    }
    public static LiveBgData InitData
    {
        get
        {
            Create();
            return m_InitData;
        }
    }

    #endregion
}
