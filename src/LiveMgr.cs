using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using NicocasBridge;

/// <summary>
/// カスタム用に変更してます
///生主仕様のマネージャー
/// </summary>
public class LiveMgr: MonoBehaviour
{

	/// <summary>
	/// Remembered selection: a backdrop name and a character GUID. The character record is looked
	/// up again from the current file list on every read, so a deleted character gives null instead
	/// of a stale record.
	/// </summary>
	public class LiveData
	{
		#region フィール定義
		public string BgName = string.Empty;
		string m_DataGUID = string.Empty;

		CharacterMgr.MaidFileData m_MaidData;
		#endregion

		#region プロパティ定義
		/// <summary>
		/// Every get rescans the character file list, so cache the result when reading it in a
		/// loop.
		/// </summary>
		public CharacterMgr.MaidFileData	MaidData		{
			get{
				UpdateMaiddata();
				return m_MaidData;
			}
		}
		public string		DataGUID		{
			get{ return m_DataGUID; }
			set{
				m_DataGUID = value;
				UpdateMaiddata();
			}
		}
		/// <summary>
		/// 毎回メイド個人のデータを取るようにする。
		/// </summary>
		public void UpdateMaiddata()
		{
			List<CharacterMgr.MaidFileData> listData = GameMain.Instance.CharacterMgr.MaidFileListLoad ();
			
			// Cleared first so that an empty or unmatched GUID leaves no earlier record behind.
			m_MaidData = null;

			foreach (var item in listData)
			{
				if (item!=null)
				{
					if (item.guid == m_DataGUID)
					{		//GUIDが保存されているGUIDと一緒なら
						m_MaidData = item;
						break;
					}
				}
			}

		}

		/// <summary>
		/// 背景データが存在するか
		/// </summary>
		/// <value><c>true</c> if background exist; otherwise, <c>false</c>.</value>
		public bool BgExist		{
			get{ return !string.IsNullOrEmpty(BgName); }
		}
		/// <summary>
		/// メイドデータが存在するか
		/// </summary>
		/// <value><c>true</c> if maid data exist; otherwise, <c>false</c>.</value>
		public bool MaidDataExist		{
			// False when the GUID is empty or no longer matches any saved character.
			get{ return MaidData!=null && !string.IsNullOrEmpty(DataGUID); }
		}
		#endregion
	}


	private const float FADE_START_TIME = 0.5f;
	/// <summary>
	/// セーブデータのバージョン
	/// </summary>
	public const float SAVE_VERSION   = 1.1f;
	/// <summary>
	/// セーブデータの名前
	/// </summary>
	public const string SAVE_NAME = "LiveData.save";

	float m_TouchTimer;

	NicoasAndroidBridge m_NicoasAndroid;
	LiveData m_liveData = new LiveData ();

	/// <summary>
	/// Invoked with the broadcasting flag each time the bridge reports a state.
	/// </summary>
	public PermTempAction<bool> OnGetLiveStateCall = new PermTempAction<bool>();

	/// <summary>
	/// Gets the folder path.
	/// </summary>
	/// <value>The folder path.</value>
	public static string	FolderPath		{
		get{
			// Under the game's base path. Awake creates this folder before anything is loaded or
			// saved.
			return AFileSystemBase.base_path + "LiveData/";
		}
	}
	/// <summary>
	/// Gets the save data path.
	/// </summary>
	/// <value>The save data path.</value>
	public static string	SaveDataPath		{
		get{
			return FolderPath + SAVE_NAME;
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="LiveMgr"/> is live.
	/// </summary>
	/// <value><c>true</c> if is live; otherwise, <c>false</c>.</value>
	public bool IsLive { get; private set; }
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="LiveMgr"/> is installed.
	/// </summary>
	/// <value><c>true</c> if is installed; otherwise, <c>false</c>.</value>
	public bool IsInstalled { get; private set; }

	public NicoasAndroidBridge		nicoasAndroid		{
		get{ return m_NicoasAndroid; }
	}

	public LiveData		liveData		{
		get{
			return m_liveData;
		}
	}

	/// <summary>
	/// ゲームを立ち上げた時の処理
	/// </summary>
	void Awake ()
	{

		// セーブフォルダが無ければ作る.
		if (Directory.Exists (FolderPath) == false)
		{
			Directory.CreateDirectory (FolderPath);
		}

		// Load runs before the bridge component is added, so it must not touch nicoasAndroid.
		Load ();
		m_NicoasAndroid = gameObject.AddComponent<NicoasAndroidBridge>();
	}

	/// <summary>
	/// ゲームを閉じるときの処理 
	/// </summary>
	void OnApplicationQuit ()
	{
		
		//一貫性を保つためセーブを行う。
		Save ();
	}
	/// <summary>
	/// 配信取得時コールバック
	/// </summary>
	/// <param name="do_live"></param>
	void GetLiveState(bool do_live){
		IsLive = do_live;
		IsInstalled = true;
		if (OnGetLiveStateCall != null)
		{
			OnGetLiveStateCall.Invoke (do_live);
		}
		// Starts another check after every successful answer, so polling goes on for as long as
		// the bridge keeps replying.
		CheckLiveState ();
	}
	/// <summary>
	/// 配信取得失敗時コールバック
	/// </summary>
	/// <param name="e"></param>
	void LiveStateError(Exception e){
		// This flag gates the dialog. CheckLiveState sets it true before each check, so a failure
		// shows the prompt once and then clears it until the next explicit check.
		if (IsInstalled) {

			string strMes = "nicocasがインストールされていません。\nストアからnicocasをインストールして下さい。";
			uGUISystemDialog.OpenOK (strMes,
				() => {
					// Stops the polling coroutines before leaving for the store.
					nicoasAndroid.StopAllCoroutines ();
					uGUISystemDialog.Close ();

					Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.dwango.nicocas");
				}
			);
			nicoasAndroid.StopAllCoroutines ();
			IsInstalled = false;
		}
	}
	/// <summary>
	/// 生主状態かチェック
	/// </summary>
	public void CheckLiveState()
	{
		// Set optimistically; LiveStateError clears it when the check fails.
		IsInstalled = true;
		// Stops any earlier check so that only one request is outstanding.
		nicoasAndroid.StopAllCoroutines ();
		nicoasAndroid.CheckBroadcastingAsync (GetLiveState,LiveStateError);
	}


	/// <summary>
	/// nicocasを開く
	/// </summary>
	public void NicocasOpen()
	{
		nicoasAndroid.OpenNicocas ();
	}
	/// <summary>
	/// 外部ファイルへの書き込み
	/// </summary>
	public void Save()
	{
		try {

			// Binaryファイルの書き込み.
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (BinaryWriter bw = new BinaryWriter(memoryStream))
				{
					// The field order is the file format: version, backdrop name, character GUID.
					// Load reads them in the same order.
					bw.Write (SAVE_VERSION);	//バージョン番号
					bw.Write(liveData.BgName);		//背景
					bw.Write(liveData.DataGUID);		//メイドGUID
					// The whole buffer is written in one call, so an error while serialising
					// leaves the existing file untouched.
					File.WriteAllBytes (SaveDataPath, memoryStream.ToArray ());
				}
			}
			Debug.Log ("セーブ終了");
		} catch (Exception e) {
			Debug.LogErrorFormat ("書き込みに失敗しました。エラー箇所:{0}", e.StackTrace);
			
		}
	}

	public void Load()
	{
		Debug.Log ("LiveSave:"+SaveDataPath);
		// With no file (first run), the defaults are kept: an empty backdrop and an empty GUID.
		if (File.Exists (SaveDataPath) == false)
		{
			return;
		}
		try{
		// Binaryファイルの読み込み.
		using (FileStream fs = new FileStream (SaveDataPath, FileMode.Open, FileAccess.Read))
		{
			using (BinaryReader br = new BinaryReader (fs)) {
				float ver = br.ReadSingle ();

				liveData.BgName = br.ReadString ();
					// Version 1 files store a list index instead of a GUID. The index is clamped
					// into the current list, so index 7 with 3 characters picks the last one.
					if(ver == 1f){
						int maidIndex = br.ReadInt32 ();

						var listData = GameMain.Instance.CharacterMgr.MaidFileListLoad ();
						// With no characters saved, the selection is emptied.
						if(listData.Count == 0){
							liveData.DataGUID = string.Empty;
						}
						else{
							if(maidIndex < 0){
								liveData.DataGUID = listData [0].guid;
							}
							else if(maidIndex >= listData.Count) {
								liveData.DataGUID = listData [listData.Count -1 ].guid;
							}
							else{
								liveData.DataGUID = listData [maidIndex].guid;
							}
						}


					}
					else{
						liveData.DataGUID = br.ReadString();
					}

			}
		}
		}
		catch (Exception e) {
			
			// After a read error, fields read before the failure keep their new values.
			Debug.LogErrorFormat ("読み込みに失敗しました。エラー箇所:{0}", e.StackTrace);
			
		}
	}

	/// <summary>
	/// Setting the GUID resolves the character record at once.
	/// </summary>
	public void SetMaidData(string guid)
	{
		liveData.DataGUID = guid;
	}

	public void SetBgData(string bg_name)
	{
		liveData.BgName = bg_name;
	}
}
