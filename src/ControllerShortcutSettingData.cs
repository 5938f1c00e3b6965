/*
 * Keeps one static OVR controller configuration and persists it as JSON under
 * AFileSystemBase.base_path. It holds left-hand face and motion shortcut lists, four weights
 * clamped to 0–1, and two on/off switches. The first read of config calls LoadDefault, which runs
 * ReadAndSet once on the initial instance and replaces that instance with the result. ReadAndSet
 * writes a default file first if none exists, then deserializes the file into a new instance.
 * Write serializes the private serialized fields through JsonUtility; the properties are not
 * serialized.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 各種コントローラーのショートカット設定保存用
/// </summary>
public static class ControllerShortcutSettingData
{

	/// <summary>
	/// OVR用のコンフィグファイル
	/// </summary>
	[System.Serializable]
	public class OvrControllerShortcutConfig : ISerializationCallbackReceiver
	{
		/// <summary>オブジェクト名</summary>
		private const string CONF_NAME = "OvrControllerShortcutConfig.json";

		/// <summary>
		/// Set to Misc.GAME_VERSION on creation and again before each serialization, so every
		/// written file carries the current constant. OnAfterDeserialize leaves the loaded value as
		/// read.
		/// </summary>
		[SerializeField]
		private int m_nVersion = Misc.GAME_VERSION;
		[SerializeField]
		private List<PhotoFaceDataShortcut.FaceData>	FaceListLeft	= new List<PhotoFaceDataShortcut.FaceData>();
		[SerializeField]
		private List<PhotoMotionDataShortcut.MotionData> MotionListLeft = new List<PhotoMotionDataShortcut.MotionData>();

		//=====================================================================================================
		// アプリケーション設定

		/// <summary>
		/// ベースとなるミグレーションの位置を固定しておくための重み付け
		/// </summary>
		[SerializeField]
		private float MaintainPelvisPosition = 0.3f;

		/// <summary>
		/// バイラテラルの位置の固定強度
		/// </summary>
		[SerializeField]
		private float BodyPosStiffness = 0.55f;

		/// <summary>
		/// バイラテラルの角度の固定強度
		/// </summary>
		[SerializeField]
		private float BodyRotStiffness = 0.1f;

		/// <summary>
		/// 視線誘導の強度
		/// </summary>
		[SerializeField]
		private float ChestRotationWeight = 0.3f;

		/// <summary>
		/// OVR口パクON(true) or OFF(false)
		/// </summary>
		[SerializeField]
		private bool IsLipSync = true;

		/// <summary>
		/// OVR視線誘導ON(true) or OFF(false)
		/// </summary>
		[SerializeField]
		private bool IsEyeToCam = true;


		public void OnBeforeSerialize()
		{
			m_nVersion = Misc.GAME_VERSION;
		}

		public void OnAfterDeserialize()
		{


		}

		/// <summary>
		/// json形式にして書き出し
		/// </summary>
		public bool Write()
		{
			// json形式にして書き込み
			string json = JsonUtility.ToJson(this, true);

			// Written where ReadAndSet reads it.
			string outPath = AFileSystemBase.base_path + CONF_NAME;
			try
			{
				File.WriteAllText(outPath, json);
			}
			catch
			{
				// Any exception from the file write is caught, logged and reported as false.
				Debug.LogError(CONF_NAME + " の書き込みに失敗。");
				return false;
			}
			return true;
		}

		/// <summary>
		/// コンフィグファイルから設定
		/// </summary>
		public ControllerShortcutSettingData.OvrControllerShortcutConfig ReadAndSet()
		{
			string inPath = AFileSystemBase.base_path + CONF_NAME;
			// When the file is missing, the defaults go into this instance before writing. If the
			// read below then fails, returning this still yields those defaults.
			if (!File.Exists(inPath))
			{//存在しなければデフォルト作ってセーブ
				CreateDefaultData();
				Write();
			}

			//コンフィグ設定
			string json = null;
			try
			{
				json = System.IO.File.ReadAllText(inPath);
			}
			catch
			{
				Debug.LogError(CONF_NAME + " の読込に失敗。");
				return this;
			}

			// The result is a new instance built from the file, not this one. File values go
			// straight into the fields, without the 0–1 clamp the setters apply.
			ControllerShortcutSettingData.OvrControllerShortcutConfig conf
				= JsonUtility.FromJson<ControllerShortcutSettingData.OvrControllerShortcutConfig>(json);

			return conf;
		}

		/// <summary>
		/// デフォルトでの設定を作る
		/// </summary>
		private void CreateDefaultData()
		{
			// アイテムを作る
			List<PhotoFaceData> faceData = new List<PhotoFaceData>();
			// Each name must be a key of its dictionary, or the indexer throws
			// KeyNotFoundException before anything is written.
			faceData.Add(PhotoFaceData.Get(PhotoFaceDataShortcut.ItemData.photoFaceDataNameDic["通常"]));
			faceData.Add(PhotoFaceData.Get(PhotoFaceDataShortcut.ItemData.photoFaceDataNameDic["微笑み"]));
			faceData.Add(PhotoFaceData.Get(PhotoFaceDataShortcut.ItemData.photoFaceDataNameDic["にっこり"]));
			faceData.Add(PhotoFaceData.Get(PhotoFaceDataShortcut.ItemData.photoFaceDataNameDic["優しさ"]));

			FaceListLeft = new List<PhotoFaceDataShortcut.FaceData>();
			for (int i = 0; i < faceData.Count; i++)
			{
				PhotoFaceDataShortcut.FaceData data = new PhotoFaceDataShortcut.FaceData();
				data.data = faceData[i];
				FaceListLeft.Add(data);
			}

			List<PhotoMotionData> motionData = new List<PhotoMotionData>();
			motionData.Add(PhotoMotionData.Get(PhotoMotionDataShortcut.ItemData.photoMotionDataNameDic["素立ち"]));
			motionData.Add(PhotoMotionData.Get(PhotoMotionDataShortcut.ItemData.photoMotionDataNameDic["腰に手を当て立つ"]));
			motionData.Add(PhotoMotionData.Get(PhotoMotionDataShortcut.ItemData.photoMotionDataNameDic["もー！待機"]));
			motionData.Add(PhotoMotionData.Get(PhotoMotionDataShortcut.ItemData.photoMotionDataNameDic["頬を掻く待機"]));

			MotionListLeft = new List<PhotoMotionDataShortcut.MotionData>();
			for (int i = 0; i < motionData.Count; i++)
			{
				PhotoMotionDataShortcut.MotionData data = new PhotoMotionDataShortcut.MotionData();
				data.data = motionData[i];
				MotionListLeft.Add(data);
			}

			//各種カメラ設定
			maintainPelvisPosition = 0.3f;
			bodyPosStiffness = 0.55f;
			bodyRotStiffness = 0.1f;
			chestRotationWeight = 0.3f;
		}



		//=====================================================================================================
		// 外部アクセサ
		/// <summary>
		/// 表情ショートカットリスト
		/// </summary>
		public List<PhotoFaceDataShortcut.FaceData> faceListLeft
		{
			get { return FaceListLeft; }
			set { FaceListLeft = value; }
		}

		/// <summary>
		/// モーションショートカットリスト
		/// </summary>
		public List<PhotoMotionDataShortcut.MotionData> motionListLeft
		{
			get { return MotionListLeft; }
			set { MotionListLeft = value; }
		}

		//カメラ設定
		public float maintainPelvisPosition
		{
			get { return MaintainPelvisPosition; }
			// Clamps to 0–1: 1.4 is stored as 1 and -0.2 as 0.
			set { MaintainPelvisPosition = Mathf.Clamp(value, 0f, 1f); }
		}
		public float bodyPosStiffness
		{
			get { return BodyPosStiffness; }
			set { BodyPosStiffness = Mathf.Clamp(value, 0f, 1f); }
		}
		public float bodyRotStiffness
		{
			get { return BodyRotStiffness; }
			set { BodyRotStiffness = Mathf.Clamp(value, 0f, 1f); }
		}
		public float chestRotationWeight
		{
			get { return ChestRotationWeight; }
			set { ChestRotationWeight = Mathf.Clamp(value, 0f, 1f); }
		}

		/// <summary>
		/// OVR口パクON(true) or OFF(false)
		/// </summary>
		public bool isLipSync
		{
			get { return IsLipSync; }
			set { IsLipSync = value; }
		}
		/// <summary>
		/// OVR視線誘導ON(true) or OFF(false)
		/// </summary>
		public bool isEyeToCam
		{
			get { return IsEyeToCam; }
			set { IsEyeToCam = value; }
		}

	}

	/// <summary>
	/// Every access calls LoadDefault, which reads the file only the first time.
	/// </summary>
	public static OvrControllerShortcutConfig config
	{
		get
		{
			LoadDefault();
			return m_Config;

		}
	}

	/// <summary>各種VRコンフィグ</summary>
	private static OvrControllerShortcutConfig m_Config = new OvrControllerShortcutConfig();
	/// <summary>ファイル読込済み判定</summary>
	private static bool m_IsLoadedDefault = false;


	public static void LoadDefault()
	{
		if (m_IsLoadedDefault) { return; }
		// The flag is set before reading, so a failed read is not retried. m_Config then holds
		// whatever ReadAndSet returned.
		m_IsLoadedDefault = true;

		m_Config = m_Config.ReadAndSet();
	}
}
