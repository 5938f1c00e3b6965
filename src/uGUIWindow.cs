/*
 * A window faded through its CanvasGroup. Open activates the object and fades it in; Close and
 * CloseOnly fade it out and then deactivate it. The close coroutine is kept so that a later Open
 * can cancel a pending fade-out. A name-keyed ObjectCacheDic stores looked-up child objects.
 */
using UnityEngine;
using System;
using Kasizuki;

[RequireComponent(typeof(CanvasGroup))]
public class uGUIWindow : MonoBehaviour {

    private ObjectCacheDic m_CachedObjectDic;
    protected CanvasGroup m_MyCanvas;
    private Coroutine m_CloseCoroutine;

    public Action OnOpen { get; set; }

    public Action OnClose { get; set; }

    virtual protected void Awake() {
        // The cache may already exist when AddCache or GetChildObject ran before Awake.
        if(m_CachedObjectDic == null) {
            m_CachedObjectDic = new ObjectCacheDic();
        }
        m_MyCanvas = GetComponent<CanvasGroup>();
    }

    public void Open(float time = 0.25f, Action callback = null) {
        if(!this.gameObject.activeSelf) {
            this.gameObject.SetActive(true);
        } else {
            // Already active, interactable and above 0.9 alpha, for example 0.95, counts as open:
            // no OnOpen and no callback run.
            if(this.MyCanvas.alpha > 0.9f && this.MyCanvas.interactable) {
                return;
            }
        }

        if(OnOpen != null) {
            OnOpen();
        }
        // Wrapping lets the fade run a callback even when none was given.
        Action f = () => {
            if(callback != null) {
                callback();
            }
        };
        // A fade-out still running would hide the window at its end, so it is stopped.
        if(m_CloseCoroutine != null) {
            StopCoroutine(m_CloseCoroutine);
        }
        StartCoroutine(EvretecUtility.FadeCoroutine(MyCanvas, false, time, f));
    }

    public void Close(float time = 0.25f, Action callback = null) {
        // Inside an inactive parent nothing happens, and OnClose is not raised.
        if(!this.gameObject.activeInHierarchy) {
            return;
        }

        if(OnClose != null) {
            OnClose();
        }
        // Deactivation is chained after the caller's callback, so both run once the fade ends.
        callback += () => {
            this.gameObject.SetActive(false);
        };
        Action f = () => {
            if(callback != null) {
                callback();
            }
        };
        // Kept so that Open can stop this fade before it hides the window.
        m_CloseCoroutine = StartCoroutine(EvretecUtility.FadeCoroutine(MyCanvas, true, time, f));
    }
    /// <summary>
    /// Fades out and deactivates without raising OnClose or running any callback.
    /// </summary>
    public void CloseOnly(float time = 0.25f) {
        if(!this.gameObject.activeInHierarchy) {
            return;
        }

        Action f = () => {
            this.gameObject.SetActive(false);
        };
        m_CloseCoroutine = StartCoroutine(EvretecUtility.FadeCoroutine(MyCanvas, true, time, f));
    }

    public T AddCache<T>(string name, T Obj) where T : UnityEngine.Object {
        if(m_CachedObjectDic == null) {
            m_CachedObjectDic = new ObjectCacheDic();
        }
        m_CachedObjectDic.AddCache(name, Obj);
        return Obj;
    }

    public T GetCache<T>(string name) where T : UnityEngine.Object {
        return m_CachedObjectDic.GetCache<T>(name);
    }

    public void RemoveCache(string name) {
        m_CachedObjectDic.RemoveCache(name);
    }

    public GameObject GetChildObject(string name) {
        return UTY.GetChildObject(this.gameObject, name, false);
    }

    public T GetChildObject<T>(string name) where T : UnityEngine.Object {
        if(m_CachedObjectDic == null) {
            m_CachedObjectDic = new ObjectCacheDic();
        }
        return m_CachedObjectDic.GetChildObject<T>(this.gameObject, name);
    }

    public T CacheChildObject<T>(string path, string name) where T : UnityEngine.Object {
        // Looks the object up by path, stores it under name and returns it.
        return AddCache(name, GetChildObject<T>(path));
    }

    public ObjectCacheDic cachedObjectDic {
        get { return m_CachedObjectDic; }
    }

    public CanvasGroup MyCanvas {
        get {
            // Unity's null test also catches a destroyed component, and refetching covers access
            // before Awake.
            if(!m_MyCanvas) {
                m_MyCanvas = GetComponent<CanvasGroup>();
            }
            return m_MyCanvas;
        }
    }
}
