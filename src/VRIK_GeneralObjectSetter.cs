/*
 * Sets up a window that lists file paths. On Awake it registers the window's open callback, fills
 * the list viewer from m_FullPathList and wires the reload and delete buttons found by path under
 * the window. Each entry's button shows only the file name of its path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// vrikに一般オブジェクトを持たせるための設定画面
/// </summary>
public class VRIK_GeneralObjectSetter : MonoBehaviour
{
    //アタッチしたウィンドウをリスト表示する領域
    [SerializeField]
    private uGUIListViewerWindow m_WindowListData;

    private uGUIWindow window
    {
        get
        {
            // Looks up the uGUIWindow on first access and reuses the cached reference after that.
            return m_Window ?? (m_Window = GetComponent<uGUIWindow>());
        }
    }
    private uGUIWindow m_Window;

    /// <summary>
    /// CreateList passes this list straight to the viewer, so its count is the number of entries
    /// shown.
    /// </summary>
    private List<string> m_FullPathList = new List<string>();

    private void Awake()
    {
        window.OnOpen = OnOpen;//アクティブになった

        CreateList();

        // Both buttons are located by path below the window object.
        Button reload = UTY.GetChildObject(window.gameObject, "data list window/button reload", false)
            .GetComponent<Button>();
        Button delete = UTY.GetChildObject(window.gameObject, "data list window/button delete", false)
            .GetComponent<Button>();
        reload.onClick.AddListener(OnClickReload);
        delete.onClick.AddListener(OnClickDelete);
    }

    /// <summary>
    /// ウィンドウが開いたときの処理
    /// </summary>
    private void OnOpen()
    {
    }

    /// <summary>
    /// パスのリストからデータの一覧を作成
    /// 各ボタンにはファイル名を表示する
    /// </summary>
    private void CreateList()
    {
        var pathList = m_FullPathList;

        m_WindowListData.Show(
          pathList,
          (int index, string path, Button button) =>
          {
              Text label = button.GetComponentInChildren<Text>();
              if (label != null)
              {
                  // Path.GetFileName drops the directory part, so "dir/sub/item.txt" is shown as
                  // "item.txt".
                  label.text = Path.GetFileName(path);
              }

              button.onClick.AddListener(() =>
              {
                  
              });
          }
        );

        Debug.Log("[VRIK_GeneralObjectSetter] 一般オブジェクト一覧の読み込み完了" + "\n要素数 : " + pathList.Count);

    }
    
    private void OnClickReload()
    {

    }


    private void OnClickDelete()
    {
        
    }

}
