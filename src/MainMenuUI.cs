/*
 * Runs the main menu. Buttons under m_Buttons are matched to MenuList by child index, and each one
 * opens the edit, live or config panel, enters the live scene, or asks whether to quit. Opening
 * any of the three panels closes this window, and leaving one reopens it, through the panel's back
 * button if it has one or else through its close event. Start also asks the help window to open
 * for a first visit.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MainMenu;

public class MainMenuUI : CMCastScenebase<MainMenuUI>
{
    [SerializeField]
    Transform m_Buttons;

    [Space]

    [SerializeField]
    MenuUI m_EditWindow;
    [SerializeField]
    MenuUI m_LiveWindow;
    [SerializeField]
    MenuUI m_ConfigWindow;

    uGUIWindow m_MyWindow;
    public uGUIWindow MyWindow
    {
        get { return m_MyWindow; }
    }

    /// <summary>
    /// The order is the child order under m_Buttons: child 0 is End and child 3 is Edit.
    /// </summary>
    enum MenuList
    {
        End,
        Config,
        Live,
        Edit,
    }

    protected override void Start()
    {
        base.Start();
        m_MyWindow = this.GetComponent<uGUIWindow>();
        for (int ii=0;ii< System.Enum.GetValues(typeof(MenuList)).Length; ++ii)
        {
            // Asks for one child per enum value, so m_Buttons needs at least four children.
            Transform tr = m_Buttons.GetChild(ii);
            if (tr)
            {
                Button button = tr.GetComponent<Button>();
                MenuList menu = (MenuList)ii;
                button.onClick.AddListener(() => { OnMenuClick(menu); });

            }
        }

        m_EditWindow.OnOpen += () => { m_MyWindow.Close(); };
        m_LiveWindow.OnOpen += () => { m_MyWindow.Close(); };
        m_ConfigWindow.OnOpen += () => { m_MyWindow.Close(); };

        Action<MenuUI> set_button = (menu) =>
        {
            if (menu.BackButton)
            {
                menu.BackButton.onClick.AddListener(() => { m_MyWindow.Open(); });
            }
            else
            {
                menu.OnClose += () => { m_MyWindow.Open(); };
            }
        };

        set_button(m_EditWindow);
        set_button(m_LiveWindow);
        set_button(m_ConfigWindow);


        GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("遊び方");
    }


    void OnMenuClick(MenuList menu)
    {
        switch (menu)
        {
            case MenuList.Edit:
                m_EditWindow.Open();
                break;
            case MenuList.Live:
                // While a live is already running, the live panel is skipped and SceneLive is
                // loaded directly after a 0.25 s fade.
                if (GameMain.Instance.LiveMgr.IsLive)
                {
                    GameMain.Instance.MainCamera.FadeOut(0.25f, false, () => { SceneManager.LoadScene("SceneLive"); });
                }
                else
                {
                    m_LiveWindow.Open();
                }
                break;
            case MenuList.Config:
                m_ConfigWindow.Open();
                break;
            case MenuList.End:
                // Yes fades out and then quits; No only closes the system dialog.
                uGUISystemDialog.OpenYesNo("アプリケーションを終了しますか？", () => {
                    GameMain.Instance.MainCamera.FadeOut(0.25f, false, Application.Quit); }, uGUISystemDialog.Close);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses an empty marker file under persistentDataPath/CheckFiles. Help opens only when the
    /// directory or the file had to be created, so later calls find both and show nothing.
    /// </summary>
    void FirstHelp()
    {
        bool write = false;
        string path = Application.persistentDataPath;
        path = Path.Combine(path, "CheckFiles");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            write |= true;
        }

        string filename = UTY.FileNameEscape("first_help_check_file");
        filename += ".check";
        if (!File.Exists(Path.Combine(path, filename)))
        {
            File.WriteAllBytes(Path.Combine(path, filename), new byte[0]);
            write |= true;
        }

        if (write)
        {
            GameMain.Instance.SettingUIMgr.HelpWindow.Open(0.25f, null, true, false, false);
        }
    }
}
