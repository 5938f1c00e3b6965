using UnityEngine;
using UnityEngine.UI;
using TMorph = CharacterMorph;

/// <summary>
/// リップシンク制御
/// </summary>
public class SalsaMgr : MonoBehaviour
{
    /// <summary>
    /// 音声解析状態
    /// </summary>
    public enum SayState
    {
        /// <summary>入力なし</summary>
        Rest,

        /// <summary>小くらい</summary>
        Small,

        /// <summary>中</summary>
        Medium,

        /// <summary>大</summary>
        Large,
    }

    /// <summary>
    /// 感度の最小値
    /// </summary>
    public const float SensitivityMin = 1.00f;

    /// <summary>
    /// 感度の最大値
    /// </summary>
    public const float SensitivityMax = 10.00f;

    /// <summary>
    /// 口パクを有効にするか
    /// </summary>
    public bool DoLipSync;

    /// <summary>
    /// 変数情報
    /// </summary>
    [SerializeField]
    [Header("各数値設定")]
    private VariableData m_Variable = new VariableData();

    /// <summary>
    /// 変数情報
    /// </summary>
    public VariableData Variable { get { return m_Variable; } }

    /// <summary>
    /// マイク入力可能か
    /// </summary>
    public bool UsableMic { get; private set; }

    /// <summary>
    /// カメラ使用可能か
    /// </summary>
    public bool UsableCam { get; private set; }

    /// <summary>
    /// カメラでの口トラッキングスクリプト
    /// </summary>
    public CMDlibFaceTracking faceTracker { get; private set; }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // Permission checks and the face tracker are created five frames later. faceTracker stays
        // null until then, so SetLipSync needs WaitedInit to have run.
        StartCoroutine(EvretecUtility.FrameWait(5, WaitedInit));
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void WaitedInit()
    {
        // Permissions are read only here and are not checked again afterwards.
        UsableCam = UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA);
        UsableMic = UniAndroidPermission.IsPermitted(AndroidPermission.RECORD_AUDIO);
        
        var prefab = wf.Utility.CreatePrefab(gameObject, "OVR/FaceTracker", true);
        faceTracker = prefab.GetComponent<CMDlibFaceTracking>();
        faceTracker.Init();
    }

    /// <summary>
    /// 口パクの有効・無効を設定する
    /// </summary>
    public void SetLipSync(Maid maid, bool is_start = true)
    {
        DoLipSync = is_start;
        maid.SetMicLipSync(is_start);
        // Dereferences faceTracker directly, so this requires WaitedInit to have run first.
        faceTracker.SetActivate(is_start);
    }

    /// <summary>
    /// 口パクの有効・無効を設定する
    /// </summary>
    public void SetLipSync(int maid_no = 0, bool is_start = true)
    {
        var maid = GameMain.Instance.CharacterMgr.GetMaid(maid_no);
        // The Unity bool check also treats a destroyed maid as missing.
        if (!maid)
        {
            Debug.LogErrorFormat("メイド{0}番は存在しません",maid_no);
            return;
        }

        SetLipSync(maid, is_start);
    }

    /// <summary>
    /// 変数設定
    /// </summary>
    [System.Serializable]
    public class VariableData
    {
        [SerializeField]
        [Header("マイクの感度")]
        [Range(SensitivityMin, SensitivityMax)]
        private float m_MicSensitivity = 1f;

        [Header("入力された音声を再生しない")]
        public bool Mute = true;

        [SerializeField]
        [Header("出力するマイクの音量")]
        [Range(0, 1)]
        private float m_MicVolume = 1f;

        /// <summary>
        /// マイクの感度
        /// </summary>
        public float MicSensitivity
        {
            get
            {
                return m_MicSensitivity;
            }
            set
            {
                // Up to 10; 0 (the lip sync settings' lowest volume) keeps the mouth still.
                m_MicSensitivity = Mathf.Clamp(value, 0f, SensitivityMax);
            }
        }

        /// <summary>
        /// 出力するマイクの音量
        /// </summary>
        public float MicVolume
        {
            get
            {
                return m_MicVolume;
            }
            set
            {
                // Volume is kept between 0 and 1.
                m_MicVolume = Mathf.Clamp01(value);
            }
        }
    }
}
