/*
 * Runs the live scene. Start stops the background music and wires the menu button to the live
 * settings window. LoadEnd aims the camera at maid 0's head, starts lip sync and IK, and may
 * narrow the vertical camera angles. OnDestroy undoes those settings, using the original limits
 * that LoadEnd saves before any narrowing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブ配信シーン
/// </summary>
public class SceneLive : CMCastScenebase<SceneLive>
{ 
    [SerializeField]
    float m_AngleYMin=-30f;
    [SerializeField]
    float m_AngleYMax=45f;

	bool m_FirstInfoBack = false;

	[SerializeField]
	Button m_MenuButton;

	   float m_BackMinY;
   float m_BackMaxY;


    protected override void Start() 
    {
        base.Start();

        //BGM停止する。（本体のBGMを止める）
        GameMain.Instance.SoundMgr.BGM_Stop();

		// The listener returns early while any settings window is open, so the live settings never
		// open on top of another window.
		m_MenuButton.onClick.AddListener(
			() => 
			{
				//実行中のwindowがあったら開かないようにする
				if(GameMain.Instance.SettingUIMgr.AnyWindowOpen)return;

					//ライブの設定窓を開く
					GameMain.Instance.SettingUIMgr.LiveConfig.Open (0.25f, null, true, false, true);
					
			}
		);
    }

    void OnDestroy()
    {
		//モーション終了
		OvrMobileIK.UninitEnd();

		// IK is ended before this check, but lip sync, angle limits and camera control are
		// restored only while GameMain and its main camera still exist.
		if (!GameMain.Instance || !GameMain.Instance.MainCamera) {
			return;
		}
		
		//音声口パク
		GameMain.Instance.LipSyncMgr.SetLipSync(0, false);
		if (GameMain.Instance.MainCamera.UOCamera)
		{
			//高さを戻す
			ResetAngleLimit();
		}
		//カメラ操作を戻す
		GameMain.Instance.MainCamera.SetControl(true);
    }
    #region プライベートメソッド 
	/// <summary>
	/// ロード終了
	/// </summary>
    protected override void LoadEnd()
    {
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
        //色々な初期化処理
        base.LoadEnd();

		//メイドの頭をターゲットに持ってくる
        m_TargetPos = maid.body0.trsHead.position;

		//カメラ位置セット
		SetCamera();
		// The camera follows the device while the gyro camera is on (GyroCamMove checks the setting).
		gameObject.AddComponent<GyroCamMove>().Init(GameMain.Instance.MainCamera.GetRealHeadTransform());

		// Tap-to-reset is enabled only when both the sensor and character-tracking settings are
		// off.
		GameMain.Instance.MainCamera.TapCamResetOn = !MobileConfigData.config.useSensor && !MobileConfigData.config.charaTracking;	

		//カメラリセット位置保存
		GameMain.Instance.MainCamera.SaveResetPosition();

		//音声口パク
		GameMain.Instance.LipSyncMgr.SetLipSync(maid, true);
		//モーション初期化
		OvrMobileIK.InitStart();

		GameMain.Instance.CharacterMgr.ResetCharaPosAll();
		// Captured before ApplyAngleLimit runs, so the saved values are the camera's own limits,
		// which OnDestroy puts back.
		m_BackMinY = GameMain.Instance.MainCamera.UOCamera.yMinLimit;
		m_BackMaxY = GameMain.Instance.MainCamera.UOCamera.yMaxLimit;
		// The narrowed limits, -30 and 45 by default, are applied only where UTY.IsIphoneX is
		// false and the sensor or tracking setting is on.
		if(!UTY.IsIphoneX()){
			if (MobileConfigData.config.useSensor || MobileConfigData.config.charaTracking) {
				ApplyAngleLimit ();
			}
		}
		var config = MobileConfigData.config;
		//センサー使用時はカメラを移動できなくする
		GameMain.Instance.MainCamera.SetControl(!config.useSensor);
		GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime ("配信について");
    }
    #endregion


    #region プロパティ定義

	public void ApplyAngleLimit()
	{
		GameMain.Instance.MainCamera.UOCamera.yMinLimit = m_AngleYMin;
		GameMain.Instance.MainCamera.UOCamera.yMaxLimit = m_AngleYMax;
	}

	public void ResetAngleLimit()
	{
		GameMain.Instance.MainCamera.UOCamera.yMinLimit = m_BackMinY;
		GameMain.Instance.MainCamera.UOCamera.yMaxLimit = m_BackMaxY;
	}

    #endregion
}
