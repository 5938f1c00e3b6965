/*
 * Central singleton component that holds the main camera, the light and the game's managers, and
 * hands them out through read-only properties. OnInitialize checks the scene setup and creates
 * CMSystem, the load icon and the dialog. InitMgr and InitMgr2 then build the other managers in
 * two stages, and InitMgr2 depends on the SettingUIMgr found in InitMgr. Additive scenes are
 * tracked as a name stack, and a scene's build index is broadcast as OnLevelWasLoaded when an
 * added scene finishes loading or one is removed. Save slots map to numbered files under a
 * SaveData folder, and their headers are scanned to find the newest slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Globalization;


public class GameMain : MonoSingleton<GameMain>
{
	CMSystem m_System;
	/// <summary>
	/// Milliseconds since startup, refreshed in each Update and static so it can be read through
	/// tick_count without the instance.
	/// </summary>
	private static int m_TickCount;

	[SerializeField]
	private CameraMain m_camMainCamera = null;
	private CameraMain m_camBackupMainCamera = null;	// メインカメラのバックアップ
	
	[SerializeField]
	private Camera m_camThumCamera = null;	// サムネイル作成用カメラ

	[SerializeField]
	private LightMain m_camMainLight = null;

	private CharacterMgr m_CharacterMgr;
	private BgMgr m_BgMgr;
	private SalsaMgr m_LipSyncMgr; // 口パクを管理する
	private LiveMgr m_LiveMgr;
	private SettingUIMgr m_SettingUIMgr;
	private SNSShare m_SNSShare;	// SNSシェア処理
	private SceneEditCameraMoveMgr m_cameraMoveMgr;
	private CameraOverLimiter m_cameraOverLimiter = null;
	private SystemDialog m_SysDlg; //!< システム警告確認ダイアログ
	private LoadIcon m_LoadIcon; //!< ロードちゅーアイコン
	private SystemShortcut m_SysShortcut = null;
	private FpsCounter m_FpsCounter = null;
	private SoundMgr m_SoundMgr;

	public bool IsDebugCharaLoad { get { return m_boDebugCharaLoad; } }
	[SerializeField]
	private bool m_boDebugCharaLoad = true;
	/// <summary>
	/// Assigned in OnInitialize, so Instance returns null before that runs.
	/// </summary>
	private static GameMain m_objInstance = null;

	private List<KeyValuePair<Material, string>> m_listMozaMat = new List<KeyValuePair<Material, string>>();

	public static GameMain Instance
	{
		get { return m_objInstance; }
	}

	public static int tick_count {
		get { return m_TickCount; }
	}

	public CameraMain MainCamera {
		get { return m_camMainCamera; }
	}
	
	public Camera ThumCamera {
		get { return m_camThumCamera; }
	}

	public LightMain MainLight {
		get { return m_camMainLight; }
	}

	public CMSystem CMSystem {
		get { return m_System;}
	}
	
	public CharacterMgr CharacterMgr {
		get {return m_CharacterMgr;}
	}
	
	public BgMgr BgMgr
	{
		get {return m_BgMgr;}
	}
	public SalsaMgr LipSyncMgr
	{
		get { return m_LipSyncMgr; }
	}

	public LiveMgr LiveMgr
	{
		get { return m_LiveMgr; }
	}
	public SettingUIMgr SettingUIMgr
	{
		get { return m_SettingUIMgr; }
	}

	public SNSShare SNSShare
	{
		get { return m_SNSShare; }
	}

	public SceneEditCameraMoveMgr CameraMoveMgr
	{
		get { return m_cameraMoveMgr; }
	}

	public CameraOverLimiter CameraOverLimiter
	{
		get { return m_cameraOverLimiter; }
	}

	public SystemDialog SysDlg
	{
		get { return m_SysDlg; }
	}
	
	public LoadIcon LoadIcon
	{
		get { return m_LoadIcon; }
	}

	public SystemShortcut SysShortcut
	{
		get { return m_SysShortcut; }
	}

	public FpsCounter FpsCounter
	{
		get { return m_FpsCounter; }
	}

	public SoundMgr SoundMgr
	{
		get { return m_SoundMgr; }
	}

	public bool isQuitting
	{
		get { return m_bQuitting; }
	}
	private bool m_bQuitting = false;

	/// <summary>
	/// Polled at call time; it is true only while either Control key is held.
	/// </summary>
	public bool IsForceSkip()
	{
		return (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
	}

	[SerializeField][Header("VRモード")]
	private bool	m_bVRMode = false;
	public bool VRMode
	{
		get { return m_bVRMode; }
	}
	private bool m_bVRDummyMode = false;
	/// <summary>
	/// Assigning true turns on both dummy and VR mode. Assigning false also clears VR mode only
	/// when dummy mode was on, so a VR mode set in the inspector survives a false assignment made
	/// while dummy mode is off.
	/// </summary>
	public bool VRDummyMode
	{
		set
		{
			if (value || m_bVRDummyMode) {
				m_bVRDummyMode = m_bVRMode = value;
			}
			else {
				m_bVRDummyMode = value;
			}
		}
		get { return m_bVRDummyMode; }
	}

	private bool	m_bIsVRDeviceReady = false;
	public bool IsVRDeviceReady { get { return m_bIsVRDeviceReady; } }

	public enum VRFamilyType
	{
		NON=0,
		Oculus,
		HTC,
		FOVE,
	}
	public enum VRDeviceType
	{
		NON=0,
		VIVE,
		RIFT,
		RIFT_TOUCH,
		FOVE,
	}
	VRFamilyType	m_eVRFamily = VRFamilyType.NON;
	VRDeviceType	m_eVRDeviceType = VRDeviceType.NON;

	public VRFamilyType VRFamily { get { return m_eVRFamily; } }
	public VRDeviceType VRDeviceTypeID { get { return m_eVRDeviceType; }
		set { m_eVRDeviceType = value; } }
	/// <summary>
	/// The instance is assigned first so that later steps and the managers can reach
	/// GameMain.Instance.
	/// </summary>
	override public void OnInitialize()
	{
		string[] arg = Environment.GetCommandLineArgs();

		m_objInstance = this;
		Debug.Log("TestSingleton#OnInitialize");

		// Sets number and date formatting on the current thread to Japanese conventions.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");

		Debug.Log(SystemInfo.operatingSystem);
		Debug.Log(SystemInfo.processorType + " : " + SystemInfo.processorCount + "Core");
		Debug.Log(SystemInfo.systemMemorySize + " MB System Memory ");
		Debug.Log(SystemInfo.graphicsDeviceName + " : " + SystemInfo.graphicsMemorySize + "MB : " + SystemInfo.graphicsDeviceType);

		//------------------------------------------------

		string strGamePath		= Path.GetFullPath(@".\");

		UTY.IsLowercaseAlphanumeric(strGamePath);

		// IsDebugCharaLoad reads false after this point, whatever the inspector held.
		m_boDebugCharaLoad = false;
		//------------------------------------------------
		
		NDebug.Assert(m_camMainCamera != null, "GameMainにメインカメラが設定されていません。");
		NDebug.Assert(m_camThumCamera != null, "GameMainにサムネイル用カメラが設定されていません。");
		NDebug.Assert(m_camMainLight != null, "GameMainにメインライトが設定されていません。");

		// カメラ回りを初期化する.
		UltimateOrbitCamera orbitCamera = m_camMainCamera.GetComponent<UltimateOrbitCamera>();
		// Fixed orbit, zoom and pan speeds, applied before any scene code touches the camera.
		orbitCamera.xSpeed = 0.3f;
		orbitCamera.ySpeed = 0.3f;
		orbitCamera.zoomSpeed = 1.0f;
		orbitCamera.moveSpeed = 0.3f;
		
		m_cameraMoveMgr = m_camMainCamera.gameObject.AddComponent<SceneEditCameraMoveMgr>();
		
		// ---------------  __GameMain__  -------------------
		transform.position = Vector3.zero;		
		
		// BG
		Transform objTemp = transform.Find("BG");
		NDebug.Assert(objTemp != null, "__GameMain__の子にBGが居ません。");
		// The BG and Camera children are moved to the world origin along with this object, so the
		// scene starts from a common origin.
		objTemp.position = Vector3.zero;
		
		// Camera
		Transform objCamera = transform.Find("Camera");
		NDebug.Assert(objCamera != null, "__GameMain__の子にCameraが居ません。");
		objCamera.position = Vector3.zero;
		// -------------------------------------------------

		gameObject.AddComponent<ImmersiveModeEnabler>();

		// OnApplicationQuit saves this object back, so it has to exist before quit.
		m_System = new CMSystem();
		m_System.LoadIni();

		m_LoadIcon = UTY.GetChildObject(gameObject, "LoadIcon", false).GetComponent<LoadIcon>();

		// Passing true also searches inactive children, so the dialog is found while it is hidden.
		m_SysDlg = GetComponentInChildren<SystemDialog>(true);
		m_SysDlg.Init();
	}
	
	bool m_initedMgrs = false;

	/// <summary>
	/// Stage one of manager setup. Its flag is set only after all three managers have initialised,
	/// so later calls return at once.
	/// </summary>
	public void InitMgr()
	{
		if (m_initedMgrs) {
			return;
		}
		GameUty.Init();

		m_SoundMgr = GetComponentInChildren<SoundMgr>();
		m_SoundMgr.Init();

		m_BgMgr = gameObject.AddComponent<BgMgr>().GetComponent<BgMgr>();
		m_BgMgr.Init();

		// Only the first half of the settings UI starts here. Init2nd runs in InitMgr2, so InitMgr
		// must run first or m_SettingUIMgr is null there.
		m_SettingUIMgr = GetComponentInChildren<SettingUIMgr>();
		m_SettingUIMgr.Init1st();

		m_initedMgrs = true;
	}

	bool m_initedMgrs2 = false;
	public void InitMgr2()
	{
		if (m_initedMgrs2) {
			return;
		}
		m_CharacterMgr = gameObject.AddComponent<CharacterMgr>().GetComponent<CharacterMgr>();
		m_CharacterMgr.Init(this);

		// If slot 0 has no maid, a stock maid is created, placed in slot 0, started and made
		// visible.
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		if (maid == null) 
		{
			maid = GameMain.Instance.CharacterMgr.AddStockMaid();
			GameMain.Instance.CharacterMgr.SetActiveMaid(maid, 0);

			maid.AllProcPropSeqStart();
			maid.Visible = true;
		}

		m_LipSyncMgr = gameObject.AddComponent<SalsaMgr> ();
		m_LipSyncMgr.Init ();

		m_LiveMgr = gameObject.AddComponent<LiveMgr>();

		m_SettingUIMgr.Init2nd();
		
		m_SNSShare = GetComponentInChildren<SNSShare>();
		m_SNSShare.Init();
		
		//ローカルのセーブデータリストを参照し、最新のセーブデータを探す
		UpdateSaveDataDay();

		m_initedMgrs2 = true;
	}


	/// <summary>
	/// Returns true without writing any file.
	/// </summary>
	public bool Serialize(int f_nSaveNo, string f_strComment)
	{
// GCまわりがややこしいので、セーブロードは無効化。
		return true;
	}

	/// <summary>
	/// The field order must match DeserializeReadHeader: save time, day, player name, maid count,
	/// comment.
	/// </summary>
	bool SerializeWriteHeader(BinaryWriter bwWrite, SerializeHeader f_head)
	{
		bwWrite.Write(f_head.strSaveTime);
		bwWrite.Write(f_head.nGameDay);
		bwWrite.Write(f_head.strPlayerName);
		bwWrite.Write(f_head.nMaidNum);
		bwWrite.Write(f_head.strComment);
		return true;
	}

	//!< セーブデータファイル名取得関数
	public string MakeSavePathFileName(int f_nSaveNo)
	{
		// The path is relative to the process working directory. The SaveData folder is created if
		// it is missing, so even building a name has that side effect.
		string strFullPath		= Path.GetFullPath(@".\");
		
		string strSaveDataPath = strFullPath + "SaveData";
		if (!Directory.Exists(strSaveDataPath)) {
			Directory.CreateDirectory(strSaveDataPath);
		}

		// D3 pads the number to at least three digits: slot 7 gives SaveData007.save, and slot
		// 1234 gives SaveData1234.save.
		string filename = strSaveDataPath + "/" + string.Format("SaveData{0:D3}", f_nSaveNo) + ".save";

		return filename;
	}

	//!< Saveパスからセーブ番号を取得する
	public int GetSaveFileNameToSaveNo(string f_strFileName)
	{
		// Reverses MakeSavePathFileName. Only a .save name of exactly eleven characters that
		// starts with SaveData passes. SaveData042.save gives 42, while SaveData1234.save fails
		// the length check and returns -1.
		string show_filename = Path.GetFileName(f_strFileName);
		if (Path.GetExtension(show_filename) != Path.GetExtension(".save")) {
			return -1;
		}
		show_filename = Path.GetFileNameWithoutExtension(show_filename);				// 拡張子無し
		if (show_filename.Length != "SaveData000".Length) {
			return -1;
		}

		int nIndexOfTarget = show_filename.IndexOf("SaveData");
		if (nIndexOfTarget != 0) {
			return -1;
		}

		string num = show_filename.Substring("SaveData".Length);
		int n = -1;
		if (int.TryParse(num, out n) == false) {
			return -1;
		}
		return n;
	}

	/// <summary>
	/// A missing file or a failed delete only logs a warning, and the caller gets no result.
	/// </summary>
	public void DeleteSerializeData(int f_nSaveNo)
	{
		string filename = MakeSavePathFileName(f_nSaveNo);

		try
		{
			if (File.Exists(filename)) 
			{
				File.Delete(@filename);
			}
			else
			{
				Debug.LogWarning("SaveDataDelete削除失敗 ファイルが有りません。" + filename);
			}
		}
		catch(Exception e) {
			Debug.LogWarning("SaveDataDelete削除失敗 " + e.Message);
		}
	}
	
	/// <summary>
	/// Returns true without reading anything.
	/// </summary>
	public bool	Deserialize(int f_nSaveNo, bool scriptExec = true)
	{
		// セーブロードは無効化。
		return true;
	}

	/// <summary>
	/// BinaryReader.ReadString reads length-prefixed strings. nVer and lHeaderSize are left for the
	/// caller to fill.
	/// </summary>
	SerializeHeader DeserializeReadHeader(BinaryReader brRead)
	{
		SerializeHeader head	= new SerializeHeader();				// セーブデータ全体の解析用ヘッダー作成
		head.strSaveTime		= brRead.ReadString();
		head.nGameDay			= brRead.ReadInt32();
		head.strPlayerName		= brRead.ReadString();
		head.nMaidNum			= brRead.ReadInt32();
		head.strComment			= brRead.ReadString();
		return head;
	}
	
	//!< セーブデータ概要を読み込んで返す
	public SerializeHeader GetSaveDataHeader(int f_nSaveNo)
	{
		// Returns null when the file is missing or carries the CBL signature. Any other signature
		// except COM3D2_SAVE fails the assertion.
		SerializeHeader head;
		
		string filename = MakeSavePathFileName(f_nSaveNo);
		if (File.Exists(filename))
		{
			//ファイル読み込みプロセスの開始
			using(FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				if(fs == null){
					return null;
				}
				BinaryReader	br	= new BinaryReader(fs);
				string strSignature = br.ReadString();
				if (strSignature == "COM3D2_CBL_SAVE") {
					// セーブデータ以外は操作しない
					return null;
				}
				NDebug.Assert(strSignature == "COM3D2_SAVE", "セーブデータファイルのヘッダーが不正です。_SAVE 2");
				int nVer = br.ReadInt32();
				
				head = DeserializeReadHeader(br);
				head.nVer = nVer;
				// The stream position here is the byte count of the signature, version and header
				// fields together.
				head.lHeaderSize = br.BaseStream.Position;				// この部分の解析結果のサイズ
			}
		}
		else{
			return null;
		}

		return head;
	}
	

	//--------

	private long m_lNewSaveDataNo = -1;

	/// <summary>
	/// m_lNewSaveDataNo is -1 when no save was found, so in that case IsSaveDataNew(-1) returns
	/// true.
	/// </summary>
	public bool IsSaveDataNew(int f_nSaveNo) {
		return (f_nSaveNo == m_lNewSaveDataNo);
	}

	public long NewSaveDataNo()
	{
		return m_lNewSaveDataNo;
	}

	/// <summary>
	/// Skips files whose names do not parse, whose header is null, or whose save time is not a
	/// 64-bit integer. It keeps the slot with the largest save time, so times 20 and 35 select the
	/// slot holding 35, and on a tie the first file found wins. The result is -1 if the folder is
	/// absent.
	/// </summary>
	public void UpdateSaveDataDay()
	{
		string strSavePath		= Path.GetFullPath(@".\");
		string strSaveDataPath = strSavePath + "SaveData";
		int nFileIndex = -1;
		if (Directory.Exists(strSaveDataPath)) 
		{
			string[] paths = Directory.GetFiles(strSaveDataPath, "*.save");
			long nMostRecentnumDataNum = -1;
			foreach(string path in paths)
			{
				int index = GetSaveFileNameToSaveNo(path);
				if (index == -1) {
					continue;
				}
				
				SerializeHeader head = GetSaveDataHeader(index);
				if (head == null) {
					// セーブデータ以外
					continue;
				}
				
				long dataNum = 0;
				if (Int64.TryParse(head.strSaveTime, out dataNum) == false) {
					continue;
				}

				// 最新のセーブデータを得る
				if (nMostRecentnumDataNum < dataNum) {
					nMostRecentnumDataNum = dataNum;
					nFileIndex = index;
				}
			}
		}

		m_lNewSaveDataNo = nFileIndex;
	}

	/// <summary>
	/// nVer and lHeaderSize are set by GetSaveDataHeader after the five stored fields are read.
	/// </summary>
	public class SerializeHeader
	{
		public string strSaveTime;
		public int nGameDay;
		public string strPlayerName;
		public int nMaidNum;
		public string strComment;
		
		public int nVer;
		public long lHeaderSize;
	}
	
	
	
	
	
	/// <summary>
	/// OnPreFinalize reaches this object and its children before CharacterMgr is destroyed, so
	/// receivers can still use it.
	/// </summary>
	override public void OnFinalize()
	{
		Debug.Log("GameMain::OnFinalize Start");
		
		// ほかのソフトウェアに自分の終了を知らせる
		BroadcastMessage( "OnPreFinalize", SendMessageOptions.DontRequireReceiver );
		
		DestroyImmediate(CharacterMgr);

		GameUty.Finish();
		
		UTY.FreeDll();
		
		Debug.Log("GameMain::OnFinalize Finish");
	}

	//--------------------
	private AsyncOperation m_aoLoadScene;
	/// <summary>
	/// Name passed to the last LoadScene call, returned by GetNowSceneName. It is null until
	/// LoadScene runs.
	/// </summary>
	string m_strBeforeSceneName;
	/// <summary>
	/// Additive scene names in the order they were added, with the last entry as the top.
	/// </summary>
	private List<string> m_listStackScene = new List<string>();
	public string GetNowSceneName()
	{
		return m_strBeforeSceneName;
	}
	// シーンの取得
	public List<string> GetAddSceneName()
	{
		return m_listStackScene;
	}
	
	//!< シーン切り替え関数 シーンの置き換え
	public void LoadScene(string f_strSceneName)
	{
		// A Single-mode load replaces every loaded scene, so the additive stack is emptied first.
		m_listStackScene.Clear();
		
		SceneManager.LoadScene(f_strSceneName, LoadSceneMode.Single);
		m_strBeforeSceneName = f_strSceneName;
		
		Debug.Log("GameMain::LoadScene " + f_strSceneName);
	}

	//!< シーン切り替え関数 シーンの追加
	public void AddScene(string f_strSceneName)
	{
		// A name already on the stack is rejected after the assertion, so each additive scene
		// appears at most once.
		if( m_listStackScene.Contains(f_strSceneName) == true )
		{
			NDebug.Assert("AddScene 既に同名のシーンがロードされています。" + f_strSceneName, false);
			return;
		}
		
		SceneManager.LoadScene(f_strSceneName, LoadSceneMode.Additive);
		m_listStackScene.Add(f_strSceneName);

		// The scene handle is taken right after the load request. The coroutine polls isLoaded
		// once per frame and broadcasts the build index once loading completes.
		StartCoroutine(CoAddScene(SceneManager.GetSceneByName(f_strSceneName)));
	}
	IEnumerator CoAddScene(Scene f_scene)
	{
		while(f_scene.isLoaded == false)
		{
			yield return null;
		}
		
		// 追加シーンが読み込み完了したとき、ロードしたシーン内のプロセスに通知
		BroadcastMessage( "OnLevelWasLoaded", f_scene.buildIndex, SendMessageOptions.DontRequireReceiver );
	}
	
	//!< アクティブ化するシーンを変える
	public void SceneActivate(string f_strSceneName)
	{
	    bool boResult;
	    // SetActiveScene needs a loaded scene, so this works only after the target has finished
	    // loading.
	    Scene targetScene = SceneManager.GetSceneByName(f_strSceneName);	    
	    
	    NDebug.Assert(true, "" + f_strSceneName + " シーンはありません。");
	    NDebug.Assert(targetScene.isLoaded == true, "未だ " + f_strSceneName + " はロードされていません。Start()以降で利用可能です。");
	    
	    boResult = SceneManager.SetActiveScene(targetScene);
	    NDebug.Assert(boResult == true, "シーンをアクティブ化できませんでした。");
	}
	
	//!< 追加したシーンを破棄する
	public void UnloadScene(string f_strSceneName)
	{
		// A name not on the stack only produces a warning and is still unloaded.
		if( m_listStackScene.Contains(f_strSceneName) == false )
		{
			Debug.LogWarning("追加シーンではないシーンを破棄しようとしました。" + f_strSceneName);
		}
		
		SceneManager.UnloadScene(f_strSceneName);
		m_listStackScene.Remove(f_strSceneName);
		
		// The new top, the last stacked name or the base scene when the stack is empty, is
		// announced. With a stack of A and B, unloading B broadcasts A's index.
		string stackSceneName;
		if(m_listStackScene.Count() == 0) {
			stackSceneName = m_strBeforeSceneName;
		} else {
			stackSceneName = m_listStackScene.Last();
		}
		
		// スタックしてるシーンの最上位にアタッチされているオブジェクトにメッセージ送信
		Scene scene = SceneManager.GetSceneByName(stackSceneName);
		BroadcastMessage( "OnLevelWasLoaded", scene.buildIndex, SendMessageOptions.DontRequireReceiver );
		
		Debug.Log("シーンを破棄しました。" + f_strSceneName);
	}
	
	// 記録しているシーンの中で最上位のシーンを破棄する
	public void UnloadPopScene()
	{
		// Does nothing when the stack is empty.
		if(m_listStackScene.Count() == 0) {
			return;
		}
		
		string stackSceneName = m_listStackScene.Last();
		UnloadScene(stackSceneName);
	}


	public void OnLevelWasLoaded( int level )
	{
		Debug.Log("シーン切り替え完了 Level=" + level);
		if (GameMain.Instance != null)
		{
		}
	}
	
	void Update()
	{
		// VR input is refreshed each frame in VR mode. With a real headset (not dummy mode),
		// Escape frees the cursor and a click inside the window hides and locks it again.
		if (GameMain.Instance.VRMode) {
			NInput.SelfUpdateVR();
		}

		if (GameMain.Instance.VRMode && !GameMain.Instance.VRDummyMode) {

			if( Input.GetKeyUp(KeyCode.Escape) ) {
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
			if( NInput.GetMouseButtonUp(0) ){
				// A mouse-up outside the window bounds leaves the cursor as it is.
				if( 0 <= Input.mousePosition.x && Input.mousePosition.x < Screen.width ){
					if( 0 <= Input.mousePosition.y && Input.mousePosition.y < Screen.height ){
						Cursor.visible = false;
						Cursor.lockState = CursorLockMode.Locked;
					}
				}
			}

		}


		// Tick取得
		m_TickCount = (int)(Time.realtimeSinceStartup * 1000f);
	}
	
	//----------

	/// <summary>
	/// アプリケーション終了させる。
	/// </summary>
	public void ToApplicationQuit(bool f_bForceQuit = false)
	{
		// A forced quit skips the dialog. Otherwise OK leads to OnToEnd and Cancel leads to
		// OnCancel.
		if (f_bForceQuit) {
			Application.Quit();
		}
		else {
			Instance.SysDlg.Show("終了しますか？", SystemDialog.TYPE.OK_CANCEL, OnToEnd, OnCancel);
		}
	}


	/// <summary>
	/// アプリケーションを終了させる。
	/// </summary>
	public void OnToEnd()
	{
		// The dialog is closed before quitting.
		Instance.SysDlg.Close();
		Application.Quit();
	}

	/// <summary>
	/// アプリケーションを終了させるのをキャンセル。
	/// </summary>
	public void OnCancel()
	{
		Instance.SysDlg.Close();
	}

	// デストラクタ処理
	protected override void OnApplicationQuit()
	{
		// The BG manager's OnSaveDD is called only in VR mode. System data and ini are then saved,
		// and m_bQuitting is set before the base call, so isQuitting is true from then on.
		if (GameMain.Instance.VRMode) {
			BgMgr.OnSaveDD();
		}

		CMSystem.SaveSystem();
		CMSystem.SaveIni();				//CMSystemはSingletonではない。
		m_bQuitting = true;
		base.OnApplicationQuit();
		Debug.Log("GameMain::OnApplicationQuit");
	}
}
