/*
 * Drives a scene that waits for characters to finish loading before fading in, then draws
 * immediate-mode buttons. The buttons export the first maid, play music, toggle the face tracker,
 * mirror, stage and IK, and open an external app through Android calls. Pressing FaceTrack and
 * then Attach Neck creates a dummy object under the tracker's neck. From then on, Update eases the
 * maid's neck toward that dummy each frame and switches her expression when the tracker reports
 * the mouth opening or closing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using VRMExporterCOM3D2;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


using DlibFaceLandmarkDetectorExample;

public class SceneTest : MonoBehaviour
{
    private WebViewObject m_webViewObject;

    #region MoCapTest
    public ARHeadWebCamTextureExample m_headex;

    private float m_fMouthRate;
    /// <summary>
    /// Holds the last mouth state applied, so FaceAnime runs only when the state changes rather
    /// than on every frame.
    /// </summary>
    private bool m_bOpenMouth;
    private GameObject m_goDummyNeck;
    private Transform m_trMaidNeck;

    public GameObject m_goFaceTracker;
    public GameObject m_goMirror;

    /// <summary>
    /// Multiplied by deltaTime to give the per-frame slerp fraction. At 2 and 60 fps, each frame
    /// closes about 3% of the remaining angle.
    /// </summary>
    public float m_fEaseRate = 2f;

    Quaternion m_qInitRot;

    private float m_closeEyeL;
    private float m_closeEyeR;

    #endregion

    GameObject m_goStage;

    void Start()
    {
        GameMain.Instance.MainCamera.FadeOut(0);
        StartCoroutine(WaitLoad());
    }

    IEnumerator WaitLoad()
    {
        while (true)
        {
            if (!GameMain.Instance.CharacterMgr.IsBusy())
                break;
            Debug.Log("wait load chara");
            // Polls once a second. FadeOut(0) in Start keeps the screen dark until the characters
            // are ready.
            yield return new WaitForSeconds(1);
        }

        GameMain.Instance.MainCamera.SetControl(true);
        GameMain.Instance.MainCamera.FadeIn(1.0f, distCameraPos: true, nextIdleMode: true);
    }

    void Update()
    {
        #region MoCapTest
        // This stays null until Attach Neck runs, so neck following and expression switching are
        // both off before that.
        if (m_goDummyNeck != null)
        {
            m_trMaidNeck.transform.rotation = Quaternion.Slerp(m_trMaidNeck.transform.rotation, m_goDummyNeck.transform.rotation,Time.deltaTime*m_fEaseRate);

            if (m_headex != null)
            {
                Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
                if (m_headex.isMouthOpen)
                {
                    if (!m_bOpenMouth)
                    {
                        maid.FaceAnime("あーん", 1);
                        m_bOpenMouth = true;
                    }
                }
                else
                {
                    if (m_bOpenMouth)
                    {
                        maid.FaceAnime("通常", 1);
                        m_bOpenMouth = false;
                    }
                }
            }

        }

        #endregion
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 100), "Export VRM"))
        {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            if (maid != null)
            {
                var output = AFileSystemBase.base_path + "/_out.vrm";
                ExportManager.Execute(maid, output);
            }
        }

        if (GUI.Button(new Rect(10, 120, 150, 100), "Play Sound"))
        {
            var clip = GameUty.FileSystem.GetAudioClip("cc_bgm_edit");
            var source = gameObject.GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.clip = clip;
            source.Play();
        }

        #region MoCapTest
        if (GUI.Button(new Rect(170, 10, 150, 100), "FaceTrack"))
        {
            m_goFaceTracker.SetActive(!m_goFaceTracker.activeSelf);
            m_headex = m_goFaceTracker.GetComponentInChildren<ARHeadWebCamTextureExample>(true);
        }

        if (GUI.Button(new Rect(330, 10, 150, 100), "Attach Neck"))
        {
            var maid = GameMain.Instance.CharacterMgr.GetMaid(0);
            if (maid != null)
            {
                // Disables the body's Animation so it no longer drives the neck that Update now
                // rotates.
                maid.GetComponentInChildren<Animation>().enabled = false;
                maid.EyeToCamera(Maid.EyeMoveType.目だけ向ける, 0);

                Transform trackedNeck = m_goFaceTracker.transform.Find("ARObjects").Find("Neck");

                m_trMaidNeck = maid.body0.trsNeck;
                m_trMaidNeck.localRotation = Quaternion.identity;
                // The dummy is parented to the tracked neck without keeping its world pose. It is
                // then given the maid neck's current world rotation, so it starts matching the
                // maid and afterwards turns as the tracked neck turns.
                m_goDummyNeck = new GameObject("DummyNeck");
                m_goDummyNeck.transform.SetParent(trackedNeck, false);
                m_goDummyNeck.transform.rotation = m_trMaidNeck.rotation;
                m_qInitRot = m_goDummyNeck.transform.rotation;
            }
        }
        #endregion

        // The Mirror button is drawn only while the face tracker is active.
        if (m_goFaceTracker.activeSelf && GUI.Button(new Rect(490, 10, 150, 100), "Mirror"))
        {
            m_goMirror.GetComponent<MeshRenderer>().enabled = !m_goMirror.GetComponent<MeshRenderer>().enabled;
        }

        if (GUI.Button(new Rect(540, 10, 150, 100), "IK"))
        {
            OvrMobileIK.InitStart();
        }

        if (GUI.Button(new Rect(700, 10, 150, 100), "BG"))
        {

            // The stage is looked up once and kept, because GameObject.Find skips inactive objects
            // and could not find it again after it has been hidden.
            m_goStage = m_goStage == null ? GameObject.Find("LiveStage") : m_goStage;
            if (m_goStage != null)
            {
                m_goStage.SetActive(!m_goStage.activeSelf);
            }
        }

        if (GUI.Button(new Rect(860, 10, 150, 100), "Nico"))
        {
            try
            {
                // Reads the running app's package name through the player activity and opens a
                // VIEW intent on a URI built from it. It then binds to an external service with
                // MyServiceConnection as the callback object.
                AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject componentName = activity.Call<AndroidJavaObject>("getComponentName");
                string packageName = componentName.Call<string>("getPackageName");

                string uriStr = "nicocas://screen_publish/" + packageName;
                Debug.Log("すきーむ！ " + uriStr);

                AndroidJavaClass cls_uri = new AndroidJavaClass("android.net.Uri");

                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

                intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                intent.Call<AndroidJavaObject>("setData", cls_uri.CallStatic<AndroidJavaObject>("parse", uriStr));


                activity.Call("startActivity", intent);
                intent.Dispose();


                cls_UnityPlayer.Dispose();



                AndroidJavaObject serviceIntent = new AndroidJavaObject("android.content.Intent");
                serviceIntent.Call<AndroidJavaObject>("setAction", "jp.co.dwango.nicocas.service.NicocasMessageService");
                serviceIntent.Call<AndroidJavaObject>("setPackage", "jp.co.dwango.nicocas");
                AndroidJavaProxy serviceConnection = new MyServiceConnection();
                activity.Call("bindService", serviceIntent, serviceConnection, 1);
                activity.Dispose();

            }
            catch (Exception e)
            {
                // Any exception from these calls is logged, and the button does nothing further.
                Debug.LogError(" Nico Error " + e);
            }
        }
    }
    /// <summary>
    /// Java-side proxy for the ServiceConnection interface. Java calls reach the methods whose
    /// names match the interface methods, and both only log.
    /// </summary>
    class MyServiceConnection : AndroidJavaProxy
    {
        public MyServiceConnection()
            : base("android.content.ServiceConnection")
        { }

        public void onServiceConnected(AndroidJavaObject name, AndroidJavaObject service)
        {
            Debug.Log("onServiceConnected おん！");
        }

        public void onServiceDisconnected(AndroidJavaObject name)
        {
            Debug.Log("onServiceConnected でぃす！");
        }
    }
}
