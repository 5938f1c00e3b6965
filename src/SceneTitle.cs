/*
 * Runs the title screen. A coroutine initialises the managers and starts the title music, then
 * wires the buttons and fades in. Start fades out, runs a second initialisation stage, waits for
 * the characters and loads SceneMain. Data repair downloads a file list, compares it with local
 * files, asks before downloading what differs, and reports each outcome in a modal dialog.
 * m_loadedFinish gates repair so it works only between the end of loading and the start of the
 * fade to the main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using System;

public class SceneTitle : MonoBehaviour
{
    [SerializeField]
    Button m_ButtonStart;
    [SerializeField]
    Button m_ButtonDataRepair;
    [SerializeField]
    Text m_TextGameVersion;

    [SerializeField]
    AssetDownloaderChecker m_DownloadChecker;
    [SerializeField]
    uGUIWindow m_WindowDownloader;


    private WebViewObject m_webViewObject;

    private bool m_loadedFinish;

    void Start()
    {
        m_TextGameVersion.text = "Ver : " + GameUty.GetGameVersionTextMobile();
        GameMain.Instance.MainCamera.FadeOut(0);
        StartCoroutine(WaitLoad());
    }

    IEnumerator WaitLoad()
    {
        yield return null;
        // A failing InitMgr is logged rather than thrown, so the buttons below are still wired and
        // the repair path stays reachable.
        try
        {
            GameMain.Instance.InitMgr();
            GameMain.Instance.SoundMgr.BGM_Play("cc_bgm_main");
        }
        catch (Exception e)
        {
            Debug.LogError("初期化に失敗。ファイル修復の為に続行します。" + e.Message);
        }

        m_ButtonStart.onClick.AddListener(() =>
        {
            GameMain.Instance.MainCamera.FadeOut(1.0f, false, OnEndFadeOut);
        });

        m_ButtonDataRepair.onClick.AddListener(OnClickDataRepair);

        m_WindowDownloader.Close(0);

        GameMain.Instance.MainCamera.FadeIn(1);

        m_loadedFinish = true;
    }

    void OnEndFadeOut()
    {
        // Clearing the flag makes OnClickDataRepair ignore clicks from here on.
        m_loadedFinish = false;

        StartCoroutine(WaitEnd());
    }

    IEnumerator WaitEnd()
    {
        // InitMgr2 runs a frame after the fade ends. The scene loads only once the character
        // manager reports it is not busy, checked once a second.
        yield return null;
        GameMain.Instance.InitMgr2();
        yield return null;
        while (true)
        {
            if (!GameMain.Instance.CharacterMgr.IsBusy())
                break;
            yield return new WaitForSeconds(1);
        }

        GameMain.Instance.LoadScene("SceneMain");
    }

    void Update()
    {
    }

    void OnClickDataRepair()
    {
        // Clicks are ignored before WaitLoad finishes and after Start has begun the transition.
        if (!m_loadedFinish)
            return;

        // 確認メッセージを表示
        uGUISystemDialog.OpenYesNo("ファイルチェックを開始します。\n（Wi-Fiの利用をおすすめします）",
            // 「はい」クリック時
            () =>
            {
                // Each dialog is closed before the next one opens, because uGUISystemDialog throws
                // when opened while already open.
                uGUISystemDialog.Close();

                m_DownloadChecker.Init();
                m_DownloadChecker.SetupInfoUI();

                m_DownloadChecker.strPathsFileName = "path_list.json";
                m_WindowDownloader.Open();

                // ファイルリストをダウンロード
                m_DownloadChecker.DownloadPathListFile((bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        // ダウンロードしたファイルリストと既に存在しているファイルと比較して
                        // 更新が必要なファイルのリストを取得
                        m_DownloadChecker.CheckAndGetUpdateRequiredFileDataList(OnFinishSearchUpdateRequiredFileList);
                    }
                    else
                    {
                        uGUISystemDialog.OpenOK(
                            "更新ファイルリストの\nダウンロードに失敗しました。\nインターネット接続を確認し、\nしばらく時間を置いてから再試行して下さい。",
                            () =>
                            {
                                uGUISystemDialog.Close();
                                m_WindowDownloader.Close();
                            });
                    }
                });
            },
            // 「いいえ」クリック時
            () =>
            {
                uGUISystemDialog.Close();
            });

    }

    void OnFinishSearchUpdateRequiredFileList(bool isSuccess, List<FilePathListSerializer.Data> result)
    {
        if (!isSuccess)
        {
            uGUISystemDialog.OpenOK(
                "ファイルチェックに失敗しました。",
                () =>
                {
                    uGUISystemDialog.Close();
                    m_WindowDownloader.Close();
                });
            return;
        }

        // 更新が必要なファイル名のリスト
        List<string> allUpdateRequiredFileNameList = new List<string>();
        // A null result counts as an empty list and leads to the no-update message. Past that
        // check, result is non-null, so the size loop below never sees null.
        if (result != null)
        {
            foreach (var resultItem in result)
            {
                allUpdateRequiredFileNameList.Add(resultItem.strFileName);
            }
        }

        // 更新が必要なファイルがない場合は終了
        if (allUpdateRequiredFileNameList.Count <= 0)
        {
            uGUISystemDialog.OpenOK(
                "ファイルの更新は必要ありません。",
                () =>
                {
                    uGUISystemDialog.Close();
                    // The downloaded path list is confirmed only here and after all downloads
                    // succeed. Failure paths close the window without confirming it.
                    m_DownloadChecker.ConfirmPathListTempFile();
                    m_WindowDownloader.Close();
                });
            return;
        }

        // 更新が必要なファイルが存在する場合は、全ファイルダウンロードするかどうか確認
        long totalFileSize = 0;
        foreach (var resultItem in result)
        {
            totalFileSize += resultItem.fileSize;
        }

        // Converts bytes to decimal megabytes with a floor of 0.01. For example, 2,500,000 bytes
        // shows as 2.5, 3,000 bytes as 0.01, and 1,234,567,890 bytes as 1,234.57.
        uGUISystemDialog.OpenYesNo(
            string.Format("ダウンロードが必要なファイルが\n{0:#,##0.##} MBあります。\nダウンロードを開始しますか？\n（Wi-Fiの利用をおすすめします）",
                Math.Max(0.01, totalFileSize * 0.000001)),//ダウンロードサイズをMBで表示 
            () =>
            {
                uGUISystemDialog.Close();
                m_DownloadChecker.DownloadAllFiles(allUpdateRequiredFileNameList.ToArray(), OnFinishAllFileDownload);
            },
            () =>
            {
                uGUISystemDialog.Close();
                m_WindowDownloader.Close();
            });
    }

    void OnFinishAllFileDownload(bool isSuccess)
    {
        if( isSuccess )
        {
            uGUISystemDialog.OpenOK(
                "ファイルの更新が完了しました。",
                () =>
                {
                    uGUISystemDialog.Close();
                    m_DownloadChecker.ConfirmPathListTempFile();
                    m_WindowDownloader.Close();
                });
        }
        else
        {
            // The downloader's own error takes priority over the checker's error. A generic
            // message is used when both are empty.
            string error = string.Empty;

            // ダウンロードに失敗した理由の把握
            if( !string.IsNullOrEmpty(m_DownloadChecker.downloaderError))
            {
                error = m_DownloadChecker.downloaderError;
            }
            else if (!string.IsNullOrEmpty(m_DownloadChecker.error))
            {
                error = m_DownloadChecker.error;
            }
            if( string.IsNullOrEmpty(error))
            {
                error = "ファイルの更新に失敗しました。";
            }

            uGUISystemDialog.OpenOK(
                error,
                () =>
                {
                    uGUISystemDialog.Close();
                    m_WindowDownloader.Close();
                });
        }

    }

    /// <summary>
    /// Calls method after tim seconds of scaled game time, using a coroutine on this component. The
    /// call is lost if the object is deactivated or destroyed first.
    /// </summary>
    void Wait(float tim, Action method)
    {
        StartCoroutine(CoWait(tim, method));
    }

    IEnumerator CoWait(float tim, Action method)
    {
        yield return new WaitForSeconds(tim);
        method();
    }

}
