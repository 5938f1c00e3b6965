using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using rentara;
using UnityEngine.UI;
using System.IO;
using System;
using UnityEngine.U2D;
using UnityEngine.EventSystems;
using SCENE_EDIT;
using UnityEngine.Rendering;

public class SceneEdit : MonoBehaviour
{
	public static readonly string SAVE_FOLDER_NAME = "EditSaveData";
	public static readonly string RESOURCES_PATH = "SceneEdit/";
	public static readonly string PREFAB_PATH = RESOURCES_PATH + "Prefab/";

	private static SceneEdit m_instance = null;
	public static SceneEdit Instance
	{
		get
		{
			if (m_instance == null) m_instance = GameObject.FindObjectOfType<SceneEdit>();
			return m_instance;
		}
	}

	public static string GUID;

	private static string RootFilePath
	{
		get { return Application.persistentDataPath; }
	}

	[SerializeField]
	private GameObject m_awakeBlocker;

	[SerializeField]
	[Space]
	private WfCameraMoveSupport m_wfCameraMoveSupport;

	[SerializeField]
	[Header("自動ビューまでの待機時間(秒)")]
	private float m_autoViewModeWaitTimeSec = 5f;
	public float AutoViewModeWaitTimeSec { get { return m_autoViewModeWaitTimeSec; } }

	[SerializeField]
	[Header("テクスチャローダー")]
	private SceneEditTextureLoader m_textureLoader;

	[SerializeField]
	[Header("自動フェードクラス")]
	private SceneEditUIAutoFade m_uiAutoFade;

	[SerializeField]
	[Header("メインメニュー")]
	private SceneEditMainMenuUI m_mainMenuUI;

	[SerializeField]
	[Header("エディットウィンドウ")]
	private FadePanel m_editWindow;

	[SerializeField]
	private SceneEditEditMenuUI m_editMenuUI;

	[SerializeField]
	private SceneEditOptionMenuUI m_optionMenuUI;

	[SerializeField]
	private SceneEditBgWindow m_bgWindow;

	[SerializeField]
	private SceneEditPoseWindow m_poseWindow;

	[SerializeField]
	private SceneEditCategoryWindow m_categoryWindow;

	[SerializeField]
	private SceneEditMenuItemWindow m_menuItemWindow;

	[SerializeField]
	private SceneEditBodyFigureWindow m_bodyFigureWindow;

	[SerializeField]
	private SceneEditCharacterPresetWindow m_characterPresetWindow;

	[SerializeField]
	private SceneEditColorPaletteWindow m_colorPaletteWindow;

	[SerializeField]
	private SceneEditPartsCustomWindow m_partsCustomWindow;

	[SerializeField]
	private SceneEditRandomWindow m_randomWindow;

	[SerializeField]
	private SystemMessageWindow m_systemMessageWindow;

	// Atlas.
	[SerializeField]
	[Header("Atlas")]
	private SpriteAtlas m_atlasSceneEdit;

	PhysicsRaycaster m_physicsRaycaster;


	[SerializeField]
	private int m_subPropMax = 5;
	public int SubPropMax
	{
		get { return m_subPropMax; }
		set {m_subPropMax = value;}
	}

	public SceneEditTextureLoader TextureLoader { get { return this.m_textureLoader; } }
	public SceneEditUIAutoFade UIAutoFade { get { return this.m_uiAutoFade; } }
	public SceneEditMainMenuUI MainMenuUI { get { return this.m_mainMenuUI; } }
	public FadePanel EditWindow { get { return this.m_editWindow; } }
	public SceneEditEditMenuUI EditMenuUI { get { return this.m_editMenuUI; } }
	public SceneEditOptionMenuUI OptionMenuUI { get { return this.m_optionMenuUI; } }
	public SceneEditBgWindow BgWindow { get { return this.m_bgWindow; } }
	public SceneEditPoseWindow PoseWindow { get { return this.m_poseWindow; } }
	public SceneEditCategoryWindow CategoryWindow { get { return this.m_categoryWindow; } }
	public SceneEditMenuItemWindow MenuItemWindow { get { return this.m_menuItemWindow; } }
	public SceneEditBodyFigureWindow BodyFigureWindow { get { return this.m_bodyFigureWindow; } }
	public SceneEditCharacterPresetWindow CharacterPresetWindow { get { return this.m_characterPresetWindow; } }
	public SceneEditColorPaletteWindow ColorPaletteWindow { get { return m_colorPaletteWindow; } }
	public SceneEditPartsCustomWindow PartsCustomWindow { get { return m_partsCustomWindow; } }
	public SceneEditRandomWindow RandomWindow { get { return m_randomWindow; } }
	public SystemMessageWindow SystemMessageWindow { get { return m_systemMessageWindow; } }

	public static string SaveFilePath
	{
		get
		{
			return Path.Combine(RootFilePath, SAVE_FOLDER_NAME);
		}
	}

	
	public Sprite GetAtlasSprite(string fileName)
	{
		try {
			return m_atlasSceneEdit.GetSprite(fileName);
		} catch (Exception) {
			
		}
		return null;
	}


	private Maid m_editMaid = null;
	public Maid EditMaid { get { return this.m_editMaid; } }

	private bool m_isUseEyeToCam = true;
	public bool IsUseEyeToCam
	{
		get { return m_isUseEyeToCam; }
		set
		{
			m_isUseEyeToCam = value;
			if (m_isUseEyeToCam) EditMaid.EyeToCamera(Maid.EyeMoveType.目と顔を向ける, 0.8f);
			else EditMaid.EyeToCamera(Maid.EyeMoveType.無視する, 0.8f);
		}
	}

	private bool m_isUseAutoCam = true;
	public bool IsUseAutoCam
	{
		get { return m_isUseAutoCam; }
		set
		{
			m_isUseAutoCam = value;
		}
	}

	void Awake()
	{
		m_instance = this;

		if (m_awakeBlocker != null && m_awakeBlocker.activeSelf)
		{
			NDebug.MessageBox("AwakeBlocker がアクティブの状態でシーンが開始されました。", "AwakeBlocker を正しく機能させるには、シーン開始時に AwakeBlocker を非アクティブにしておく必要があります。");
		}

		m_textureLoader = this.SafeGetComponent<SceneEditTextureLoader>();
		m_uiAutoFade = this.SafeGetComponent<SceneEditUIAutoFade>();
	}

	void Start()
	{
		CoroutineHandler.StartCoroutine(SetUp());
	}

	void OnDestroy()
	{
		// The maid is set by SetUp, which may not have got that far.
		if (EditMaid != null)
		{
			EditMaid.MayuDrawPriority = false;
			EditMaid.OpenMouthLookTooth(false);
		}

		if(m_physicsRaycaster != null)
		{
			UnityEngine.Object.Destroy(m_physicsRaycaster);
		}

		m_instance = null;
	}


	private IEnumerator SetUp()
	{
		GameMain.Instance.MainCamera.FadeOut(0.0f, false, null, true);

		yield return null;
		GameMain.Instance.SoundMgr.BGM_Play("cc_bgm_edit");

		yield return null;
		string saveFolderPath = Path.Combine(RootFilePath, SAVE_FOLDER_NAME);
		if (!Directory.Exists(saveFolderPath))
		{
			Directory.CreateDirectory(saveFolderPath);
		}

		RandomPresetData.Load();
		ColorPresetData.Load();

		yield return null;
		GameMain.Instance.CharacterMgr.PresetListLoad();

		yield return null;
		EditAttentionPointData.Load();
		EditBgData.Load();
		EditPoseData.Load();
		EditCategoryPartsData.Load();
		EditCategoryBodyFigureData.Load();
		EditCategoryCharaPresetData.Load();

		EditRandomData.Load();
		yield return null;
		EditMenuItemData.Load();

		yield return null;
		m_editMaid = GameMain.Instance.CharacterMgr.GetMaid(0);
		if (m_editMaid == null) { NDebug.Assert("GameMain.Instance.CharacterMgr.GetMaid( 0 ) にメイドがいません。"); }

		IsUseEyeToCam = true;
		IsUseAutoCam = true;

		yield return null;

		m_physicsRaycaster = GameMain.Instance.MainCamera.gameObject.AddComponent<PhysicsRaycaster>();
		m_physicsRaycaster.eventMask =  LayerMask.GetMask(new string[]{"AbsolutFront"});

		yield return null;
		m_wfCameraMoveSupport = GetComponent<WfCameraMoveSupport>();
		if(m_wfCameraMoveSupport == null){
			m_wfCameraMoveSupport = gameObject.AddComponent<WfCameraMoveSupport>();
		}
		yield return new WaitWhile(() => { return GameMain.Instance.CharacterMgr.IsBusy(); });
		yield return new WaitForSeconds(0.1f);

		LookToBody(0);

		yield return null;
		if (m_awakeBlocker != null)
		{
			m_awakeBlocker.SetActive(true);
		}

		yield return null;
		yield return null;
		GameMain.Instance.MainCamera.FadeIn(0.5f, false, null, true, true);

		GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("カスタマイズ");
	}

	public void CameraSetDistance(float distance, float time = 0.5f)
	{
		CoroutineHandler.StartCoroutine(CoCameraSetDistance(distance, time));
	}
	private IEnumerator CoCameraSetDistance(float distance, float time = 0.5f)
	{
		if(distance == m_wfCameraMoveSupport.distance)
		{
			yield break;
		}
		float speedPerSec = (distance - m_wfCameraMoveSupport.distance) / time;

		if(distance < m_wfCameraMoveSupport.distance)
		{
			// 縮小.
			while(distance < m_wfCameraMoveSupport.distance)
			{
				m_wfCameraMoveSupport.distance += speedPerSec * Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			// 拡大.
			while(m_wfCameraMoveSupport.distance < distance)
			{
				m_wfCameraMoveSupport.distance += speedPerSec * Time.deltaTime;
				yield return null;
			}
		}
		m_wfCameraMoveSupport.distance = distance;
	}

	public void CameraMoveTo(Vector3 target,float distance,Vector2 angle, float time = 0.5f)
	{
		m_wfCameraMoveSupport.moveTime = time;
		m_wfCameraMoveSupport.StartCameraPosition(target,distance, angle);
	}

	public void LookToBody(float time = 0.5f, string boneName = "Bip01 Pelvis") {
		if (!IsUseAutoCam) return;
		
		var trans = EditMaid.body0.GetBone( boneName );
		if(trans == null)
		{
			return;
		}
		var target = trans.position;
		var distance = 3.5f;
		var angle = new Vector2(180, 11);
		m_wfCameraMoveSupport.moveTime = time;
		CameraMoveTo(target, distance, angle, time);
	}

	public void LookToMpn(MPN mpn, float time = 0.5f)
	{
		if (!IsUseAutoCam)return;

		if(EditAttentionPointData.DataDic == null) {
			return;
		}
		if (EditAttentionPointData.DataDic.ContainsKey(mpn))
		{
			if(!EditAttentionPointData.EnabledList.Contains(EditAttentionPointData.DataDic[mpn].Id))
			{
				return;
			}
			var data = EditAttentionPointData.DataDic[mpn];
			if(string.IsNullOrEmpty(data.LookBoneName))
			{
				return;
			}
			var trans = m_editMaid.body0.GetBone( data.LookBoneName );
			if(trans == null)
			{
				return;
			}
			var target = trans.position + data.OffsetPos;
			var angle = data.Angle;
			var distance = data.Distance;
			m_wfCameraMoveSupport.moveTime = time;
			CameraMoveTo(target, distance, angle, time); 
		}
	}
}
