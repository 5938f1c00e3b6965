/*
 * Holds the stamp display area's serialized objects, animator trigger names and coroutine handles,
 * and finds maid 0's head on demand.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// スタンプが表示される範囲の管理クラス
/// </summary>
public class StampMgr : MonoBehaviour
{
    #region 定数
    private const string EXPAND_TRIGGER_NAME = "Expand";
    private const string SHRINK_TRIGGER_NAME = "Shrink";
    #endregion

    #region シリアライズフィールド
    [SerializeField] GameObject m_StampObj;
    [SerializeField] RectTransform m_CanvasRect;

    [Header("表示されたらこの時間後に非表示")]
    [SerializeField] float m_HideWaitTime = 0.5f;
    [SerializeField] bool m_ScreenRimmit;
    #endregion

    #region フィールド
    RectTransform m_StampRect;
    Vector2 m_StampSize;
    Animator m_StampAnim;

    UnityEngine.UI.Text m_CommentUI;

    Vector3 m_lastHeadPos = Vector3.zero;

    IEnumerator m_ObjDeactiveCo;
    IEnumerator m_HideWaitCo;

    PermTempAction m_OnPostShrink = new PermTempAction();
    #endregion

    #region プロパティ
    public static StampMgr Instance { get; private set; }

    /// <summary>
    /// Looks up maid 0 on every access and yields null when there is no maid; m_MaidHead is null in
    /// turn when the body is.
    /// </summary>
    TBody m_MaidBody
    {
        get
        {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            return maid ? maid.body0 : null;
        }
    }
    Transform m_MaidHead
    {
        get
        {
            return m_MaidBody ? m_MaidBody.trsHead : null;
        }
    }

    public PermTempAction onPostShrink
    {
        get { return m_OnPostShrink; }
    }
    #endregion
}
