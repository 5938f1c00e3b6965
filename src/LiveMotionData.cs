/*
 * Keeps a static cache of live motions read once from live_motion_list.csv and filtered by the
 * enabled-ID list, plus a code-built reset entry that plays the standing animation once. Apply
 * crossfades a maid into the entry's animation file, optionally followed by a second file that
 * carries the loop flag. The lookups and list properties call Create first.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;


/// <summary>
/// モーションのデータ
/// </summary>
public class LiveMotionData {
	#region フィール定義
	private static LiveMotionData m_InitData;
	private static LiveMotionData m_ResetData;
    private static List<LiveMotionData> m_MotionList;
    #endregion

    #region プライベートメソッド
    private LiveMotionData() {
    }
    /// <summary>
    /// モーションデータを1回作成
    /// </summary>
	public static void Create() {
        if (m_MotionList != null) {
            return;
        }

        // リセット用データを作成
        if (m_ResetData == null) {
            // ResetData is not in m_MotionList, so Get(0) cannot return it.
            m_ResetData = new LiveMotionData();
            m_ResetData.ID = 0;
            m_ResetData.DisplayName = "通常立ち";
            m_ResetData.MotionFile = "maid_stand01.anm";
			m_ResetData.NextMotion = string.Empty;		//次とループはリセット用なので切る。
			m_ResetData.IsLoop = false;
        }

		m_MotionList = new List<LiveMotionData>();

		HashSet<int> idList = new HashSet<int> ();
		// Fills idList from the enabled-ID list. An ID missing there is skipped below even when
		// the CSV has it.
		wf.CsvCommonIdManager.ReadEnabledIdList (wf.CsvCommonIdManager.FileSystemType.Normal, true, "live_motion_enabled_list", ref idList);

		using (AFileBase afile = GameUty.FileSystem.FileOpen("live_motion_list.csv")) {
			using (CsvReader csv = new CsvReader ()) {
				bool bRet = csv.Open (afile);
				NDebug.Assert (bRet, "live_motion_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i) {
					if (!csv.IsCellToExistData (0, i)) {
						continue;
					}

					if(!idList.Contains (csv.GetCellAsInteger (0, i))){
						//有効なIDでなければ飛ばす
						continue;
					}

					int n = 0;

					//初期化
					LiveMotionData data = new LiveMotionData ();
					data.ID = csv.GetCellAsInteger (n++, i);
					data.DisplayName = csv.GetCellAsString (n++, i);
					data.MotionFile = csv.GetCellAsString (n++, i);
					data.NextMotion = csv.GetCellAsString (n++, i);
					// Only a cell holding exactly ○ turns looping on; any other text, including an
					// empty cell, leaves it false.
					data.IsLoop = csv.GetCellAsString (n++, i) == "○";
					// InitData is the first row that passed the enabled-ID filter.
					if (m_InitData == null) {
						m_InitData = data;
					}

					//List追加
					m_MotionList.Add (data);
				}
			}
		}
    }
    #endregion

    #region プロパティ定義
    public int ID { get; private set; }

    public string DisplayName { get; private set; }

    public string MotionFile { get; private set; }

	public string NextMotion { get; private set; }

	public bool IsLoop {get; private set;}
    #endregion

    #region パブリックメソッド
    public void Apply(Maid maid) {
		// Leaves the maid untouched when she is missing, has no body or bones, or is busy.
		if (maid == null || maid.body0 == null || maid.body0.m_Bones == null || maid.IsBusy) {
            return;
        }
        // If either animation file is absent from the game file system, the method returns before
        // any crossfade starts.
        if (!GameUty.FileSystem.IsExistentFile(MotionFile)) {
            return;
        }

        if (!string.IsNullOrEmpty(NextMotion)) {
            if (!GameUty.FileSystem.IsExistentFile(NextMotion)) {
                return;
            }
            // The first file plays without looping. The second call passes IsLoop as its third
            // argument and true as its fourth, so the loop flag applies only to NextMotion.
            maid.CrossFade(MotionFile, false, false, false, 0.5f, 1f);
            maid.CrossFade(NextMotion, false, IsLoop, true, 0.5f, 1f);
        }
        else{
            // With no follow-up motion, the loop flag applies to MotionFile itself; ResetData
            // takes this path with IsLoop false.
            maid.CrossFade(MotionFile, false, IsLoop, false, 0.5f, 1f);
        }
    }
    #endregion

    #region プロパティ定義
    public static List<LiveMotionData> MotionList {
        get {
            Create();
            return m_MotionList;
        }
    }
    public static LiveMotionData InitData {
        get {
            Create();
            return m_InitData;
        }
    }
    public static LiveMotionData ResetData {
        get {
            Create();
            return m_ResetData;
        }
    }
    #endregion

    #region スタティック取得
    public static LiveMotionData Get(int id) {
        Create();
        for (int i = 0; i < m_MotionList.Count; i++) {
            if (m_MotionList[i].ID != id) {
                continue;
            }
            return m_MotionList[i];
        }
        return null;
    }
    public static LiveMotionData Get(string name) {
        Create();
        for (int i = 0; i < m_MotionList.Count; i++) {
            // Matches DisplayName; duplicates resolve to the first entry, and a miss returns null.
            if (m_MotionList[i].DisplayName != name) {
                continue;
            }
            return m_MotionList[i];
        }
        return null;
    }
    #endregion
}
