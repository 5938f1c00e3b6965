/*
 * Sets up a cast scene shared by subclasses, and publishes the running subclass through a static
 * Instance when Awake runs. Start applies the live background, or the initial background when none
 * exists. It then loads the saved maid data into maid 0 if there is any, runs the base start, and
 * stores the camera reset position. LoadEnd puts maid 0 into a standing pose, a face and an eye
 * mode before the base LoadEnd runs.
 */
using UnityEngine;

public class CMCastScenebase<T> : MelrolixSceneMgr<CMCastScenebase<T>> where T : CMCastScenebase<T>
{
    public static T Instance { get; protected set; }

    protected override void Awake()
    {
        // The cast yields null when this object is not a T, so Instance would be null; the log in
        // Start prints whether it was set.
        Instance = this as T;
    }

    protected override void Start()
    {
        //背景のみ読み込むかどうでそれぞれのシーンから呼び出す
        if (GameMain.Instance.LiveMgr.liveData.BgExist)
            LiveBgData.BgApply(GameMain.Instance.LiveMgr.liveData.BgName);
        else
            LiveBgData.InitData.Apply();

        //Maid0があればそれは常に読み込んどく
        if (GameMain.Instance.LiveMgr.liveData.MaidDataExist)
        {
            Maid Maid0 = GameMain.Instance.CharacterMgr.GetMaid(0);
            GameMain.Instance.CharacterMgr.MaidFileLoad(GameMain.Instance.LiveMgr.liveData.MaidData, Maid0);
        }

        // The background and maid 0 are set up before the base start runs.
        base.Start();
        //ダンス終了時にそのままではダンス開始時の立ち絵と表情であったため
        GameMain.Instance.MainCamera.TapCamResetOn = true;
        // The reset flag is turned on before the current camera position is saved as the reset
        // point.
        GameMain.Instance.MainCamera.SaveResetPosition();
        Debug.Log(Instance != null);
    }

    protected override void LoadEnd()
    {
        Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
        maid.CrossFade("maid_stand01.anm", false, true, false, 0f, 1f);
        //試験的に通常表情
        maid.FaceAnime("通常",1f);
        // The config decides whether maid 0 turns her eyes and face to the camera or ignores it;
        // the change takes 0 seconds.
        maid.EyeToCamera(MobileConfigData.config.isEyeToCam ? Maid.EyeMoveType.目と顔を向ける : Maid.EyeMoveType.無視する, 0f);
        base.LoadEnd();
    }
}
