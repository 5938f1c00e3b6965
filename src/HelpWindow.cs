/*
 * Settings window that shows help pages by category and records, in a binary save file, which
 * categories have already been opened automatically. Init must run first: it loads the help CSV,
 * passes Load and PreLoadReset to EvretecUtility.BinaryLoad, and wires the back button and menu
 * events. Opening the menu builds one button per category that has pages for this device, and each
 * button shows those pages in the snap view. Save and Load share one layout: header name, version,
 * count, then a category and flag per entry.
 */
using rentara;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class HelpWindow : SettingUIWindow, ixtador.ISaveLoadBinary
{
    [SerializeField]
    FadePanel m_menuWindow;

    [SerializeField]
    ScrollRect m_menuView;

    [SerializeField]
    Button m_menuButtonPrefab;

    [SerializeField]
    ScrollSnapViewH m_snapView;

    [SerializeField]
    Button m_buttonBackSnap;

    /// <summary>
    /// True while OpenForFirstTime opened the window. The back button then closes the whole window
    /// instead of returning to the menu.
    /// </summary>
    bool m_CategorySpecifyOpen = false;
    public string FileHeaderName
    {
        get
        {
            return "HelpSaveData";
        }
    }

    public float SaveVersion
    {
        get
        {
            return 1f;
        }
    }

    public string SaveFileName
    {
        get
        {
            return "HelpSaveData";
        }
    }

    public string SaveFolder
    {
        get
        {
            return AFileSystemBase.base_path + "HelpData/";
        }
    }

    public string SaveFilePath
    {
        get
        {
            return this.SaveFolder + this.SaveFileName;
        }
    }

    public void Init()
    {
        base.Awake();
        // The CSV loads first so that forFirstOpenInfo holds every category before Load runs,
        // because Load only updates keys that are already present.
        HelpWindowData.Load();
        EvretecUtility.BinaryLoad(this.SaveFilePath, this.Load, this.PreLoadReset);

        m_buttonBackSnap.onClick.AddListener(() =>
        {
            if (!m_CategorySpecifyOpen)
            {
                m_snapView.Close();
                m_menuWindow.Open();
            }
            else
            {
                Close();
            }
            // Cleared after either branch so a later open from the menu goes back to the menu.
            m_CategorySpecifyOpen = false;
            
        });

        m_menuWindow.OnOpen.AddListener(OnOpenMenuWindow);
        m_menuWindow.OnClose.AddListener(OnCloseMenuWindow);        

        // The prefab is only a template. It stays hidden, is cloned for each category, and is
        // excluded from the child cleanup.
        m_menuButtonPrefab.gameObject.SetActive(false);

        AddOnClose(() =>
        {
            m_snapView.Close();
            m_menuWindow.Close();
        });
    }

    public override void Open(float time = 0.25f , System.Action callback = null, bool button_on = true, bool next_on = false, bool close_on = true)
    {
        base.Open(time, callback, button_on, next_on, close_on);
        m_menuWindow.Open();
        // Each open starts on the category menu with the page view hidden immediately.
        m_snapView.CloseFast();
    }

    void OnOpenMenuWindow()
    {
        //メニュー画面の初期化処理
        m_menuView.content.DestroyFindAllChild(child => child != m_menuButtonPrefab.transform);        
        HelpWindowData.Load();

        foreach(string category in HelpWindowData.DataDic.Keys)
        {
            // A category whose pages are all filtered out for this device gets no button.
            if (HelpWindowData.GetDataList(category).Count > 0)
            {
                Button newMenuButton = Instantiate(m_menuButtonPrefab, m_menuView.content);
                newMenuButton.gameObject.SetActive(true);
                newMenuButton.GetChildComponent<Text>("Label").text = category;
                newMenuButton.onClick.AddListener(() =>
                {
                    // The filtered list is fetched again at click time rather than reusing the
                    // list from the check above.
                    m_snapView.Open(HelpWindowData.GetDataList(category));
                    m_menuWindow.Close();
                });                
            }
        }

        // A value of 1 scrolls the list back to the top.
        m_menuView.verticalNormalizedPosition = 1f;
    }

    //最初のみ開くようにする
    public void OpenForFirstTime(string category)
    {
        if (!HelpWindowData.DataDic.ContainsKey(category))
        {
            Debug.LogFormat("カテゴリ「{0}」のヘルプは存在しません", category);
            return;
        }

        // Load adds every DataDic category to forFirstOpenInfo, so this lookup finds the key.
        bool isFirstOpen = HelpWindowData.forFirstOpenInfo[category];
        if(isFirstOpen)
        {
            Debug.LogFormat("カテゴリ「{0}」のヘルプはすでに一度開いています", category);
            return;
        }

        // The flag is set before opening and saved at the end, so each category opens
        // automatically at most once across sessions.
        HelpWindowData.forFirstOpenInfo[category] = true;

        this.gameObject.SetActive(true);
        m_CategorySpecifyOpen = true;
        // Opens in zero time with close_on false. The menu is then closed so only this category's
        // pages show.
        Open(0.0f , null , true , false , false);
        m_snapView.Open(HelpWindowData.GetDataList(category));
        m_menuWindow.Close();
        EvretecUtility.BinarySave(SaveFileName , SaveFolder , Save);
    }

    void OnCloseMenuWindow()
    {
        m_menuView.content.DestroyFindAllChild(child => child != m_menuButtonPrefab.transform);
    }

    /// <summary>
    /// The order must match Load: string header, float version, int count, then a string and a bool
    /// per category.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        //ヘッダー名
        writer.Write(this.FileHeaderName);
        //ヘッダー
        writer.Write(this.SaveVersion);

        //Ｄｉｃの要素数
        writer.Write(HelpWindowData.forFirstOpenInfo.Count);
        foreach (KeyValuePair<string, bool> info in HelpWindowData.forFirstOpenInfo)
        {
            writer.Write(info.Key);
            writer.Write(info.Value);
        }
    }

    public void Load(BinaryReader reader)
    {
        //ヘッダー名が違えば終了
        string _name = reader.ReadString();
        // On a header mismatch nothing more is read, and the flags are left as they were.
        if (_name != this.FileHeaderName)
        {
            Debug.LogErrorFormat("ヘッダー名{0}は不正です", _name);
            return;
        }
        float _version = reader.ReadSingle();

        //Ｄｉｃの要素数
        int itemCount = reader.ReadInt32();
        for (int i = 0; i < itemCount; i++)
        {
            string category = reader.ReadString();
            bool isFirstOpen = reader.ReadBoolean();
            // Categories no longer in the CSV are still read, which keeps the stream position
            // correct, and then dropped.
            if (HelpWindowData.forFirstOpenInfo.ContainsKey(category))
            {
                HelpWindowData.forFirstOpenInfo[category] = isFirstOpen;
            }
        }
    }

    //外的要因で再読み込みされたときにpublicStaticの値だけがリセットされないので、明示的にリセットを行う必要がある
    public void PreLoadReset()
    {
        // Uses ElementAt instead of foreach, because assigning through the indexer while a foreach
        // runs over the same dictionary can invalidate the enumerator.
        for (int i = 0; i < HelpWindowData.forFirstOpenInfo.Count; i++)
        {
            string key = HelpWindowData.forFirstOpenInfo.ElementAt(i).Key;
            HelpWindowData.forFirstOpenInfo[key] = false;
        }
    }
}
