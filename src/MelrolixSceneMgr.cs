/*
 * Base for scene controllers that registers the subclass as a static instance. On start it resets
 * characters, camera and light, applies the background, camera and BGM settings, then fades the
 * view in. With character loading on, the screen is faded out in zero time and fade-in waits until
 * loading ends; otherwise characters are turned off and fade-in begins directly. Subscribers hook
 * the public actions to hear when loading, fade-in or fade-out ends.
 */
using UnityEngine;

public class MelrolixSceneMgr<T> : MonoBehaviour where T : MelrolixSceneMgr<T> {

    [SerializeField, Header("背景名")]
    protected string m_BgName;

    [SerializeField, Header("BGM")]
    protected string m_BgmName;

    public System.Action OnPostLoadEnd;

    //======================= カメラ設定 /=======================

    [SerializeField, Header("カメラ設定")]
    protected Vector3 m_TargetPos = Vector3.up * 1.25f;

    [SerializeField]
    protected float m_Distance = 2.15f;

    [SerializeField]
    protected Vector2 m_AroundAngle = new Vector2( -180.0f, 0.0f );

    [SerializeField]
    protected bool m_IsControll = true;

    //======================= /カメラ設定 =======================

    /// <summary>キャラクターロード</summary>
    [SerializeField, Header("キャラクターロードするか")]
    protected bool m_IscharaLoad = true;

    public System.Action OnPostFadeIn;

    public System.Action OnPostFadeOut;

    public static T Instance { get; protected set; }

    /// <summary>
    /// Set in Awake so Instance is ready before any Start runs; a later instance's Awake replaces
    /// it.
    /// </summary>
    protected virtual void Awake()
    {
        Instance = this as T;
    }

    // Use this for initialization
    protected virtual void Start () {

        MainRecet();

        // An empty or null name leaves the current background in place, and the BGM check below
        // works the same way.
        if (!string.IsNullOrEmpty(m_BgName))
        {
           GameMain.Instance.BgMgr.ChangeBg(m_BgName);
        }

        //カメラをデフォルトの位置に戻す。
        GameMain.Instance.MainCamera.SetControl( m_IsControll );
        SetCamera();

        if (!string.IsNullOrEmpty(m_BgmName))
        {
            GameMain.Instance.SoundMgr.BGM_Play(m_BgmName);
        }

        if ( m_IscharaLoad ) {
            GameMain.Instance.MainCamera.FadeOut( 0.0f );
            StartCoroutine( EvretecUtility.CharaLoadWait( LoadEnd ) );
        } else {
            GameMain.Instance.CharacterMgr.DeactivateCharaAll();
            GameMain.Instance.MainCamera.FadeIn( Misc.DEFAULT_FADE_TIME, onComplete: FadeInEnd );
        }
    }

    protected virtual void FadeInEnd() {
        if ( null != OnPostFadeIn ) {
            OnPostFadeIn();
        }
    }

    /// <summary>
    /// Reached after character loading; OnPostLoadEnd runs before the fade-in starts, so
    /// OnPostFadeIn comes after it.
    /// </summary>
    protected virtual void LoadEnd()
    {
        if ( null != OnPostLoadEnd ) {
            OnPostLoadEnd();
        }

        GameMain.Instance.MainCamera.FadeIn( Misc.DEFAULT_FADE_TIME, onComplete: FadeInEnd );
    }

    public void SetCamera() {
        GameMain.Instance.MainCamera.SetTargetPos( m_TargetPos, true );
        GameMain.Instance.MainCamera.SetDistance( m_Distance, true );
        GameMain.Instance.MainCamera.SetAroundAngle( m_AroundAngle, true );
    }

    protected void MainRecet()
    {
        GameMain.Instance.CharacterMgr.ResetCharaPosAll();
        GameMain.Instance.CharacterMgr.CharaAllOfsetRot( Vector3.zero );

        GameMain.Instance.MainCamera.Reset( CameraMain.CameraType.Target, true );
        GameMain.Instance.MainLight.Reset();
    }

    /// <summary>
    /// Exit path: FadeOut, then FadeOutEnd, then OnPostFadeOut, mirroring the fade-in chain.
    /// </summary>
    public virtual void FadeOut()
    {
         GameMain.Instance.MainCamera.FadeOut( Misc.DEFAULT_FADE_TIME, onComplete: FadeOutEnd );
    }

    protected virtual void FadeOutEnd()
    {
        if ( null != OnPostFadeOut ) OnPostFadeOut();
    }
}
