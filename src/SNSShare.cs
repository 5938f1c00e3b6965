/*
 * Shares a screenshot of the game to Facebook, Twitter or LINE. Init wires the share button, the
 * dialog's UI toggle and one button per service. A service button calls StartScreenCapture, which
 * picks one of two coroutines based on the saved toggle value. Both coroutines save the image to
 * the device gallery and pass the gallery path to DoSNSShare. The m_CaptureNow flag blocks a
 * second capture until the running one finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SNS共有クラス
/// </summary>
public class SNSShare : MonoBehaviour
{
    /// <summary>
    /// This folder name is used twice: relative for ScreenCapture, and appended to
    /// persistentDataPath in TempScreenShotPath. Both uses must name the same folder.
    /// </summary>
    private const string TEMP_SCREENSHOT_FOLDER = "ScreenShot";

    [SerializeField]
    private Button m_ShareButton;

    [SerializeField]
    private uGUIWindow m_SNSDialog;
    /// <summary>
    /// Found among the dialog's children in Init, not assigned in the inspector.
    /// </summary>
    private Toggle m_IncludeUIToggle;

    [SerializeField]
    private Button m_CancelButton;

    /// <summary>
    /// The order of this grid's children decides which service each button shares to.
    /// </summary>
    private GridLayoutGroup m_SNSGroup;

    /// <summary>
    /// The values must follow the child order of m_SNSGroup: child 0 is FaceBook, 1 is Twitter, 2
    /// is Line.
    /// </summary>
    public enum SNSType
    {
        FaceBook,
        Twitter,
        Line,
    }

    private Dictionary<SNSType, Button> m_SNSTypeButtonPair = new Dictionary<SNSType, Button>();

    /// <summary>
    /// Creates the folder on every read if it is missing. The polling loop therefore has a
    /// directory to check, and a read after Directory.Delete makes it again.
    /// </summary>
    private static string TempScreenShotPath
    {
        get
        {
            string temp_screen_shot =
                Application.persistentDataPath +
                "/" + TEMP_SCREENSHOT_FOLDER + "/";

            if (!Directory.Exists(temp_screen_shot))
            {
                Directory.CreateDirectory(temp_screen_shot);
            }
            return temp_screen_shot;
        }
    }

    /// <summary>
    /// Set to true by StartScreenCapture and cleared by whichever capture coroutine is running.
    /// </summary>
    private bool m_CaptureNow;
    private bool m_DoInit;

    /// <summary>
    /// Call this once before the component is used. A second call would add listeners again and
    /// throw on the duplicate keys in m_SNSTypeButtonPair.
    /// </summary>
    public void Init()
    {
        m_DoInit = true;
        m_ShareButton.gameObject.SetActive(true);
        m_ShareButton.onClick.AddListener(() =>
        {
            // Permission is checked on every press, and the dialog opens only when it is granted.
            if(NativeGallery.CheckPermission() != NativeGallery.Permission.Granted)
            {
                uGUISystemDialog.OpenOK("写真へのアクセスが許可されてません", uGUISystemDialog.Close);
                return;
            }

            // Does nothing while another settings window is open, so the dialog never opens on top
            // of one.
            if(GameMain.Instance.SettingUIMgr.AnyWindowOpen)
            {
                return;
            }

            m_SNSDialog.Open();
        });

        m_CancelButton.onClick.AddListener(() =>
        {
            m_SNSDialog.Close();
        });

        m_IncludeUIToggle = m_SNSDialog.GetComponentInChildren<Toggle>();
        m_IncludeUIToggle.isOn = MobileConfigData.config.captureIncludeUI;
        // Changes go into the config at once and are written to disk by the OnClose handler below.
        m_IncludeUIToggle.onValueChanged.AddListener(isOn =>
        {
            MobileConfigData.config.captureIncludeUI = isOn;
        });

        m_SNSGroup = m_SNSDialog.GetComponentInChildren<GridLayoutGroup>();
        for(int i = 0; i < m_SNSGroup.transform.childCount; i++)
        {
            Transform trans = m_SNSGroup.transform.GetChild(i);
            // Copying the index into a loop-local variable gives each listener its own value. A
            // lambda that captured i would see the final count. With three children, the buttons
            // at indices 0, 1 and 2 share to FaceBook, Twitter and Line.
            var sns = (SNSType)i;
            Button button = trans.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                StartScreenCapture(sns);
            });

            m_SNSTypeButtonPair.Add(sns, button);
        }

        // The dialog starts hidden, and this happens before the OnOpen handler is attached.
        m_SNSDialog.Close(0f);

        m_SNSDialog.OnOpen += () =>
        {
            var settingMgr = GameMain.Instance.SettingUIMgr;
            settingMgr.HelpWindow.OpenForFirstTime("SNS連携");
        };

        m_SNSDialog.OnClose += () =>
        {
            MobileConfigData.config.Write();
        };

        // Asks for permission up front. The share button still re-checks it on every press.
        if (NativeGallery.CheckPermission() != NativeGallery.Permission.Granted)
        {
            NativeGallery.RequestPermission();
        }
    }

    /// <summary>
    /// Ignores the call while a capture runs and stops with a message if the target app is missing.
    /// Otherwise it starts the with-UI or no-UI coroutine, chosen by the saved toggle.
    /// </summary>
    public void StartScreenCapture(SNSType sns_type)
    {
        // 撮影中はキャプチャボタンを押しても何も起こらないように
        if (m_CaptureNow)
        {
            Debug.Log("既にキャプチャを開始しています");
            return;
        }

        // Defaults to true, so a value outside the three cases skips the install check.
        bool isAppInstalled = true;
        switch (sns_type)
        {
            case SNSType.FaceBook:
                isAppInstalled = SocialConnector.SocialConnector.IsFaceBookInstalled();
                break;
            case SNSType.Twitter:
                isAppInstalled = SocialConnector.SocialConnector.IsTwitterInstalled();
                break;
            case SNSType.Line:
                isAppInstalled = SocialConnector.SocialConnector.IsLineInstalled();
                break;
        }

        if (!isAppInstalled)
        {
            // The enum name is used in the message, for example "Twitter".
            uGUISystemDialog.OpenOK(sns_type.ToString() + "がインストールされてません", uGUISystemDialog.Close);
            return;
        }

        if (MobileConfigData.config.captureIncludeUI)
        {
            // UIを含むキャプチャを撮る
            StartCoroutine(ScreenCaptureShareCO(sns_type));
        }
        else
        {
            // UIなしのキャプチャを撮る
            StartCoroutine(ScreenCaptureShareNoUICO(sns_type));
        }
        
        // The flag is set after StartCoroutine. Both coroutines yield at WaitForEndOfFrame before
        // clearing it, so this assignment always runs before the clear.
        m_CaptureNow = true;
    }

    /// <summary>
    /// Sends to the service's share call. A value outside the three cases does nothing.
    /// </summary>
    public void DoSNSShare(SNSType sns_type, string text, string url, string image_url)
    {
        switch (sns_type)
        {
            case SNSType.FaceBook:
                SocialConnector.SocialConnector.FaceBookShare(text, url, image_url);
                break;
            case SNSType.Twitter:
                SocialConnector.SocialConnector.TwitterShare(text, url, image_url);
                break;
            case SNSType.Line:
                SocialConnector.SocialConnector.LineShare(text, url, image_url);
                break;
        }
    }

    /// <summary>
    /// Unityが実行しているUI付きでスクリーンのキャプチャを撮る
    /// </summary>
    private IEnumerator ScreenCaptureShareCO(SNSType sns_type)
    {
        // Hides the dialog and the share button before the frame ends, so they are not in the
        // captured frame.
        m_SNSDialog.Close();
        m_ShareButton.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();

        string image_name = DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        // The file is written later, not during this call. On mobile the relative path lands under
        // persistentDataPath, where the loop below polls once per frame. A supersize of 2 doubles
        // each side, so a 1280x720 screen gives 2560x1440.
        ScreenCapture.CaptureScreenshot(TEMP_SCREENSHOT_FOLDER + "/" + image_name, 2);
        // キャプチャが終わるのを待つ
        while (!File.Exists(TempScreenShotPath + image_name))
        {
            yield return null;
        }

        //NativeGalleryインポートだと権限確認を自動でやってくれる
        NativeGallery.SaveImageToGallery(TempScreenShotPath + image_name, "CustomCast", image_name);

        // Restores the button and clears the guard before the share sheet is shown.
        m_ShareButton.gameObject.SetActive(true);
        m_CaptureNow = false;
        // Sharing uses the gallery path, not the temporary file. The temporary folder is deleted
        // right after sharing.
        string image_path = GetImagePath(image_name);
        // LINE gets empty text. The other services get a newline followed by a hashtag.
        if (sns_type == SNSType.Line)
        {
            // Lineだけハッシュタグの扱いが違うのでちゅうい（130字制限内ならツイッターと同じ要領でもいけるようだ）
            DoSNSShare(sns_type, string.Empty, string.Empty, image_path);
        }
        else
        {
            DoSNSShare(sns_type, "\n#カスタムキャスト", string.Empty, image_path);
        }

        // 一時保存したデータの削除
        Directory.Delete(TempScreenShotPath, true);
        m_SNSDialog.Close();
    }

    /// <summary>
    /// Unityが実行しているUIを含まないでスクリーンのキャプチャを撮る
    /// </summary>
    private IEnumerator ScreenCaptureShareNoUICO(SNSType sns_type)
    {
        // UIが更新されるのを待ってキャプチャを撮る必要があるので一瞬待つ
        yield return new WaitForEndOfFrame();

        // A screen-sized target with a 24-bit depth buffer.
        RenderTexture rend_tex = new RenderTexture(Screen.width, Screen.height, 24);
        rend_tex.isPowerOfTwo = false;
        // Uses the quality setting when it is nonzero and 2 otherwise: a setting of 4 gives 4, and
        // 0 gives 2.
        rend_tex.antiAliasing = QualitySettings.antiAliasing != 0 ? QualitySettings.antiAliasing : 2;

        Camera main_cam = GameMain.Instance.MainCamera.camera;

        // カメラの描画先を保存しておく（キャプチャしおわったら戻す）
        RenderTexture origin_rendtex = main_cam.targetTexture;

        // ここ tex.ReadPixelsでGPUからCPUで呼んでキャプチャからTextrue2Dの作成するときActiveのRenderTextureを参照しているらしく、それをキャプチャ用のrend_texに変更する
        RenderTexture active_tex = RenderTexture.active;

        // ReadPixels reads from RenderTexture.active, so both it and the camera's target must
        // point at rend_tex before Render and ReadPixels.
        RenderTexture.active = rend_tex;
        main_cam.targetTexture = rend_tex;

        // UIが表示されていない状態でレンダリング
        main_cam.Render();

        // Same size as rend_tex, so the Rect below covers the whole render. RGB24 drops alpha.
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // Texture2Dにカメラが描画対象としていたRendererTextureのピクセルのデータを読み込む
        tex.ReadPixels(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        string image_name = DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        // Computed before the save and used only as the share path.
        string image_path = GetImagePath(image_name);

        var bytes = tex.EncodeToPNG();
        // Saves the PNG bytes directly, so this path needs no temporary file or polling.
        NativeGallery.SaveImageToGallery(bytes, "CustomCast", image_name);

        // 描画先を戻す
        main_cam.targetTexture = origin_rendtex;

        // activeRTを戻す
        RenderTexture.active = active_tex;

        // キャプチャ用に作ったやつを削除する
        Destroy(rend_tex);
        // Both objects were made per capture, so each run frees its own.
        Destroy(tex);

        m_CaptureNow = false;

        if (sns_type == SNSType.Line)
        {
            // Lineだけハッシュタグの扱いが違うのでちゅうい（130字制限内ならツイッターと同じ要領でもいけるようだ）
            DoSNSShare(sns_type, string.Empty, string.Empty, image_path);
        }
        else
        {
            DoSNSShare(sns_type, "\n#カスタムキャスト", string.Empty, image_path);
        }
        m_SNSDialog.Close();
    }

    /// <summary>
    /// Both coroutines save to the album name used here, so the returned path is the one passed to
    /// the share call.
    /// </summary>
    public static string GetImagePath(string image_name)
    {
        return NativeGallery.GetSavePath("CustomCast", image_name);
    }
}
