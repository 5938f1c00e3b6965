/*
 * Modal message box with an OK button and an optional cancel button. Init caches the child widgets
 * and wires their clicks. Show sets the text, button set and callbacks and fades the panel in, and
 * Close fades it out before Hide deactivates it. Show clears m_bDecided and either button sets it;
 * Show asserts when called before the previous dialog was answered. Callbacks run once and, when
 * not given, close the dialog held by GameMain.
 */
using UnityEngine;

public class SystemDialog : MonoBehaviour
{
    // Prefab アクセス用
    private GameObject m_goOk;
    private UIButton m_uiBtnOk;
    private GameObject m_goCancel;
    private UIButton m_uiBtnCancel;
    private GameObject m_goMsg;
    private UILabel m_uiMsg;
    private UIPanel m_uiPanel;
    private OnClick m_dgOnClickOk = null;
    private OnClick m_dgOnClickCancel = null;

    /// <summary>
    /// Starts true so the first Show passes the double-open check.
    /// </summary>
    private bool m_bDecided = true;

    public bool IsDecided { get { return m_bDecided; } }
    private void Awake() { }

    public void Init()
    {
        // UI系
        m_uiPanel = gameObject.GetComponent<UIPanel>();

        m_goMsg = UTY.GetChildObject(gameObject, "Base/Message");
        m_uiMsg = m_goMsg.GetComponent<UILabel>();
        m_goOk = UTY.GetChildObject(gameObject, "Base/Ok");
        m_uiBtnOk = m_goOk.GetComponent<UIButton>();
        m_goCancel = UTY.GetChildObject(gameObject, "Base/Cancel");
        m_uiBtnCancel = m_goCancel.GetComponent<UIButton>();

        m_goOk.SetActive(false);
        m_goCancel.SetActive(false);

        EventDelegate.Set(m_uiBtnOk.onClick, OnClickOk);
        EventDelegate.Set(m_uiBtnCancel.onClick, OnClickCancel);

        // The dialog stays hidden until Show activates it.
        gameObject.SetActive(false);
    }

    void Start() { }

    public void SetOnClickCallBack(OnClick f_dgOk, OnClick f_dgCancel = null)
    {
        m_dgOnClickOk = f_dgOk;
        m_dgOnClickCancel = f_dgCancel;
    }

    public delegate void OnClick();

    // ダイアログのタイプ
    public enum TYPE
    {
        OK,//OKボタンのみ
        OK_CANCEL,//OK + CANCELのみ
        YES_NO,
    };

    //	自前処理
    /// <summary>OKダイアログ表示</summary>
    /// <param name="f_strMsg">表示するメッセージ</param>
    /// <param name="f_eType">ダイアログの種類</param>
    /// <param name="f_dgOk">OKボタンを押した時に実行される処理</param>
    /// <param name="f_dgCancel">CANCELボタンを押した時に実行される処理</param>
    public void Show(string f_strMsg, TYPE f_eType, OnClick f_dgOk = null, OnClick f_dgCancel = null)
    {
        if (!m_bDecided)
        {
            NDebug.Assert("ダイアログの二重呼出しはできません。", false);
        }

        // A '|' in the message becomes a line break.
        m_uiMsg.text = f_strMsg.Replace('|', '\n');

        m_goOk.SetActive(true);

        // Cancel appears for OK_CANCEL and YES_NO; every type shows OK.
        if (f_eType == TYPE.OK_CANCEL || f_eType == TYPE.YES_NO)
        {
            m_goCancel.SetActive(true);
        }
        else
        {
            m_goCancel.SetActive(false);
        }

        if (f_eType == TYPE.OK || f_eType == TYPE.OK_CANCEL)
        {
            m_goOk.GetComponent<UIButton>().normalSprite = "cm3d2_dialog_buttom_ok";
            m_goCancel.GetComponent<UIButton>().normalSprite = "cm3d2_dialog_buttom_cancel";
        }
        else if (f_eType == TYPE.YES_NO)
        {
            m_goOk.GetComponent<UIButton>().normalSprite = "cm3d2_dialog_buttom_yes";
            m_goCancel.GetComponent<UIButton>().normalSprite = "cm3d2_dialog_buttom_no";
        }

        // A missing callback becomes one that closes the dialog, so every button dismisses it.
        if (f_dgOk == null)
        {
            f_dgOk = new OnClick(OnCloseDefaultEvent);
        }
        if (f_dgCancel == null)
        {
            f_dgCancel = new OnClick(OnCloseDefaultEvent);
        }

        if (f_dgOk != null)
        {
            if (f_dgCancel == null)
            {
                SetOnClickCallBack(f_dgOk, null);
            }
            else
            {
                SetOnClickCallBack(f_dgOk, f_dgCancel);
            }
        }

        gameObject.SetActive(true);

        // Stopping the named tween first keeps a running fade-out from finishing and calling
        // CompleteHide after the dialog has been reopened.
        iTween.StopByName(gameObject, "sysdlg");
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "sysdlg",
            "from", m_uiPanel.alpha,
            "to", 1.0,
            "time", 0.3 * GameMain.Instance.CMSystem.FadeSpeedRate,
            "onUpdate", "UpdateAlpha"
        ));

        m_bDecided = false;
    }

    public void UpdateAlpha(float f_fNewValue)
    {
        m_uiPanel.alpha = f_fNewValue;
    }

    public void CompleteHide()
    {
        this.Hide();
    }

    /*閉じる*/
    public void Hide()
    {
        gameObject.SetActive(false);
        m_goOk.SetActive(false);
        m_goCancel.SetActive(false);

        m_dgOnClickOk = null;
        m_dgOnClickCancel = null;
    }

    public void Close()
    {
        if( gameObject.activeSelf )
        { 
            iTween.StopByName(gameObject, "sysdlg");
            // Fades from the current alpha to 0 over 0.3 times FadeSpeedRate seconds. CompleteHide
            // then deactivates the object and drops the callbacks. An inactive dialog is left as
            // it is.
            iTween.ValueTo(gameObject, iTween.Hash(
                "name", "sysdlg",
                "from", m_uiPanel.alpha,
                "to", 0.0,
                "time", 0.3 * GameMain.Instance.CMSystem.FadeSpeedRate,
                "onUpdate", "UpdateAlpha",
                "onComplete", "CompleteHide"
            ));
        }
    }

    // OKボタンを押した時に呼ばれる
    private void OnClickOk()
    {
        m_bDecided = true;
        if (m_dgOnClickOk != null)
        {
            // The field is cleared before the call, so a callback that opens another dialog keeps
            // the new callbacks Show sets. A second click then finds null and runs nothing.
            OnClick cache = m_dgOnClickOk;
            m_dgOnClickOk = null;
            cache();
        }
    }

    // Cancelボタンを押した時に呼ばれる
    private void OnClickCancel()
    {
        m_bDecided = true;
        if (m_dgOnClickCancel != null)
        {
            OnClick cache = m_dgOnClickCancel;
            m_dgOnClickCancel = null;
            cache();
        }
    }

    private void OnCloseDefaultEvent()
    {
        // Closes the dialog held by GameMain.Instance.SysDlg, which need not be this object.
        GameMain.Instance.SysDlg.Close();
    }
    // Update is called once per frame
    void Update() { }
}
