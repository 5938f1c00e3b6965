/*
 * Provides one shared yes/no or OK dialog on a uGUI window. The static Open methods load the
 * prefab from Resources once, create the instance on first use, show or hide the No button, attach
 * the callbacks and open the window. Callbacks do not close the dialog; callers call Close, which
 * clears the open flag and every button listener. Opening while a dialog is already open throws.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class uGUISystemDialog : MonoBehaviour
{
    [SerializeField]
    Button m_ButtonYes;
    [SerializeField]
    Button m_ButtonNo;
    [SerializeField]
    Text m_TextMessage;

    [SerializeField]
    Text m_TextTitle;

    [SerializeField]
    uGUIWindow m_Window;

    bool m_IsOpen = false;

    const string STR_PATH_PREFAB = "SystemUI/Prefab/Canvas System Dialog";
    static uGUISystemDialog m_Instance;
    static GameObject m_PrefabThis = null;


    public static void OpenYesNo(string message, Action onClickYes, Action onClickNo)
    {
        OpenYesNo(string.Empty, message, onClickYes, onClickNo);
    }

    public static void OpenYesNo(string title, string message, Action onClickYes, Action onClickNo)
    {
        if (m_Instance != null && m_Instance.m_IsOpen)
            throw new System.Exception("ダイアログは既に開かれています。");

        if (m_PrefabThis == null)
            m_PrefabThis = Resources.Load<GameObject>(STR_PATH_PREFAB);

        if (m_Instance == null)
        {
            m_Instance = GameObject.Instantiate(m_PrefabThis).GetComponentInChildren<uGUISystemDialog>();
            m_Instance.CacheItemUI();

            // A new instance starts fully transparent before its first Open.
            m_Instance.m_Window.MyCanvas.alpha = 0;
        }

        m_Instance.CacheItemUI();
        m_Instance._SetButtonActive(m_Instance.m_ButtonYes, true);
        m_Instance._SetButtonActive(m_Instance.m_ButtonNo, true);

        // Listeners pile up across opens unless _Close runs, which removes them all.
        m_Instance.m_ButtonYes.onClick.AddListener(() =>
        {
            onClickYes();
        });
        m_Instance.m_ButtonNo.onClick.AddListener(() =>
        {
            onClickNo();
        });

        m_Instance.m_TextMessage.text = message;
        m_Instance.m_TextTitle.text = title;

        m_Instance._Open();
    }

    public static void OpenOK(string message, Action onClickOK)
    {
        OpenOK(string.Empty, message, onClickOK);
    }

    public static void OpenOK(string title, string message, Action onClickOK)
    {
        if (m_Instance != null && m_Instance.m_IsOpen)
            throw new System.Exception("ダイアログは既に開かれています。");

        if (m_PrefabThis == null)
            m_PrefabThis = Resources.Load<GameObject>(STR_PATH_PREFAB);

        if (m_Instance == null)
        {
            m_Instance = GameObject.Instantiate(m_PrefabThis).GetComponentInChildren<uGUISystemDialog>();
            m_Instance.CacheItemUI();

            m_Instance.m_Window.MyCanvas.alpha = 0;
        }

        m_Instance.CacheItemUI();
        m_Instance._SetButtonActive(m_Instance.m_ButtonYes, true);
        m_Instance._SetButtonActive(m_Instance.m_ButtonNo, false);

        m_Instance.m_ButtonYes.onClick.AddListener(() =>
        {
            onClickOK();
        });

        m_Instance.m_TextMessage.text = message;
        m_Instance.m_TextTitle.text = title;

        m_Instance._Open();
    }

    public static void Close()
    {
        // Throws if no dialog has ever been opened.
        if (m_Instance == null)
            throw new System.Exception("ダイアログのインスタンスは存在していません");
        m_Instance._Close();
    }

    public static bool IsOpen
    {
        get { return m_Instance != null && m_Instance.m_IsOpen; }
    }

    void Start()
    {
        CacheItemUI();
    }

    void CacheItemUI()
    {
        FindAndCacheChildObject(ref m_ButtonYes, "Yes");
        FindAndCacheChildObject(ref m_ButtonNo, "No");
        FindAndCacheChildObject(ref m_TextTitle, "Title");
        FindAndCacheChildObject(ref m_TextMessage, "Message");

        if (m_Window == null)
            m_Window = GetComponent<uGUIWindow>();
    }

    void FindAndCacheChildObject<T>(ref T cache, string path, bool enableOverwrite = false)
    {
        // Serialized references win: a child is looked up only when the field is empty or
        // overwrite is requested. A missing child makes GetComponent run on null and throw, and
        // the catch passes the exception on.
        if (!enableOverwrite && cache != null)
            return;

        try
        {
            Transform tf = transform.Find(path);
            cache = tf.GetComponent<T>();
        }
        catch
        {
            throw;
        }
    }

    void _Open()
    {
        m_IsOpen = true;
        // Coroutines still running on the window are stopped before the new state is applied.
        m_Window.StopAllCoroutines();
        m_Window.Open();
    }
    void _Close()
    {
        // The flag drops before the window finishes closing, so a new dialog can be opened right
        // after Close, for example from inside a callback.
        m_IsOpen = false;
        m_Window.StopAllCoroutines();
        if (m_ButtonNo != null)
            m_ButtonNo.onClick.RemoveAllListeners();
        if (m_ButtonYes != null)
            m_ButtonYes.onClick.RemoveAllListeners();
        m_Window.Close();
    }

    void _SetButtonActive(Button button, bool active)
    {
        if (button != null)
            button.gameObject.SetActive(active);
    }
}
