/*
 * Sets a maid's three face lip-sync morphs each frame, using the shared LipSyncMgr switch. In
 * microphone mode it counts peaks in the voice spectrum to decide whether anyone is speaking, then
 * divides the SALSA large, medium and small amounts by a divisor taken from sensitivity. In camera
 * mode only the first morph follows the face tracker's mouth-open value.
 */
using UnityEngine;
using TMorph = CharacterMorph;

[RequireComponent(typeof(CrazyMinnow.SALSA.Salsa3D))]
public class SalsaMorph : MonoBehaviour
{
    /// <summary>
    /// 距離感で使用する閾値
    /// </summary>
    const float DIVIDE_MIN = 25.0f;
    const float DIVIDE_MAX = 100.0f;

    [SerializeField]
    private Maid m_TgtMaid;
    [SerializeField]
    private CrazyMinnow.SALSA.Salsa3D m_Salsa3D;

    [SerializeField]
    [Header("波形の山の数")]
    private int m_WaveCount = 0;
    [SerializeField]
    private bool m_NotInput = false;
    [SerializeField]
    private string m_curState = nameof(SalsaMgr.SayState.Rest);
    [SerializeField]
    private FFTWindow m_FFT = FFTWindow.BlackmanHarris;
    [SerializeField]
    private MinMax m_saySmall = new MinMax(0.00035f, 0.0005f);
    [SerializeField]
    private MinMax m_sayMedium = new MinMax(0.001f, 0.003f);
    [SerializeField]
    private MinMax m_sayLarge = new MinMax(0.0022f, 0.005f);
    private bool m_IsInit;

    [SerializeField]
    [Header("入力有りとする山の数")]
    private int m_CheckWave = 3;

    private TMorph m_Morph
    {
        get
        {
            // Returns null when no maid is assigned.
            return m_TgtMaid ? m_TgtMaid.body0.Face.morph : null;
        }
    }

    private SalsaMgr.VariableData m_Variable {
        get
        {
            return GameMain.Instance.LipSyncMgr.Variable;
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {

        // Nothing runs until both the maid and the SALSA component are set, by Init or in the
        // inspector.
        if (!m_TgtMaid || !m_Salsa3D)
        {
            return;
        }

        //設定情報
        var conf = MobileConfigData.config;

        //リップシンクが有効か
        m_Morph.boLipSync = GameMain.Instance.LipSyncMgr.DoLipSync;

        // While lip sync is off, the weights are zeroed every frame so no mouth shape lingers.
        if (!GameMain.Instance.LipSyncMgr.DoLipSync)
        {
            m_Morph.LipSync1 = 0;
            m_Morph.LipSync2 = 0;
            m_Morph.LipSync3 = 0;
            return;
        }

        if (conf.lipsyncFromMic)//マイク
        {
            //変数初期化
            float[] spectrums = new float[512];
            m_TgtMaid.audioVoice.GetSpectrumData(spectrums, 0, m_FFT);

            bool reset = false;
            m_WaveCount = 0;

            //波形数を算出
            for (int i = 0; i < spectrums.Length - 1; ++i)
            {
                //cur = 現在のような表記では無いため、別名称で対応
                var cur = spectrums[i + 1];
                // A peak counts when the previous step rose and this bin is above the next one and
                // above 0.002. For example, bins 0.001, 0.003, 0.002 give one peak, at the middle
                // bin.
                if (reset && spectrums[i] > cur && spectrums[i] > 0.002f)
                {
                    m_WaveCount++;
                    //指定数を超える場合は終了
                    if (m_WaveCount == m_CheckWave)
                    {
                        break;
                    }
                }

                reset = spectrums[i] < cur;
            }

            //閾値を超えない場合は入力無しと判断
            if (m_WaveCount < m_CheckWave)
            {
                m_NotInput = true;
                m_curState = nameof(SalsaMgr.SayState.Rest);
            }
            else
            {
                m_NotInput = false;
                m_curState = m_Salsa3D.say;
            }

            // The MinMax values are copied into the SALSA trigger thresholds on every microphone
            // frame.
            m_Salsa3D.saySmallTrigger = m_saySmall.Value;
            m_Salsa3D.sayMediumTrigger = m_sayMedium.Value;
            m_Salsa3D.sayLargeTrigger = m_sayLarge.Value;

            //感度が0でないなら更新処理
            if(!m_NotInput && m_Variable.MicSensitivity != 0)
            {
                // 値が小さいほど入力の振れ幅が小さいので、割る値も小さくする
                float value = Mathf.Lerp(DIVIDE_MIN, DIVIDE_MAX, 1.0f - Mathf.InverseLerp(SalsaMgr.SensitivityMin, SalsaMgr.SensitivityMax, m_Variable.MicSensitivity));
                // Sensitivity 1 gives a divisor of 100 and sensitivity 10 gives 25. Sensitivity
                // 5.5 gives 62.5, so a sayLarge of 50 sets LipSync1 to 0.8. Values between 0 and 1
                // clamp to a divisor of 100.
                m_Morph.LipSync1 = m_Salsa3D.sayAmount.sayLarge / value;
                m_Morph.LipSync2 = m_Salsa3D.sayAmount.sayMedium / value;
                m_Morph.LipSync3 = m_Salsa3D.sayAmount.saySmall / value;
            }
            else
            {
                // Zero sensitivity or too few spectrum peaks closes the mouth.
                m_Morph.LipSync1 = 0;
                m_Morph.LipSync2 = 0;
                m_Morph.LipSync3 = 0;
            }
        }
        else
        {
            
            var lipSyncMgr = GameMain.Instance.LipSyncMgr;

            // morphfromCam is treated as a percentage, so 50 halves the tracker's mouth-open
            // value.
            var transValue = conf.morphfromCam / DIVIDE_MAX;
            var faceTracker = lipSyncMgr.faceTracker;

            // Without a face tracker LipSync1 falls back to 0, and the other two morphs stay at 0
            // in camera mode.
            m_Morph.LipSync1 = faceTracker ? faceTracker.mouthOpenVal * transValue : 0;
            m_Morph.LipSync2 = 0;
            m_Morph.LipSync3 = 0;

        }
    }

    /// <summary>
    /// 音声解析状態の取得
    /// </summary>
    /// <returns>音声解析状態</returns>
    private SalsaMgr.SayState GetSayState()
    {
        // The largest amount picks the state. Ties go to Large and then Medium, and an all-zero
        // reading is Rest.
        float value = Mathf.Max(
            m_Salsa3D.sayAmount.saySmall,
            m_Salsa3D.sayAmount.sayMedium,
            m_Salsa3D.sayAmount.sayLarge);

        if (value == 0)
        {
            return SalsaMgr.SayState.Rest;
        }
        else if (value == m_Salsa3D.sayAmount.sayLarge)
        {
            return SalsaMgr.SayState.Large;
        }
        else if (value == m_Salsa3D.sayAmount.sayMedium)
        {
            return SalsaMgr.SayState.Medium;
        }
        return SalsaMgr.SayState.Small;
    }

    public void Init(Maid maid)
    {
        m_IsInit = true;
        m_TgtMaid = maid;
        // RequireComponent ensures this object carries the SALSA component fetched here.
        m_Salsa3D = GetComponent<CrazyMinnow.SALSA.Salsa3D>();
    }
}
