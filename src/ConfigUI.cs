/*
 * Builds the settings hub panel. The buttons from two grid groups are matched to menu entries by
 * their position, and each click opens an external page, the license panel, or one of the shared
 * settings windows; a settings window also closes this panel behind it. m_UIActive records that
 * the hub was opened and not left through its back button. When a settings window or the license
 * panel closes with is_back true, the hub reopens only if that flag is set; a close without
 * is_back clears the flag and shows the main menu window instead. Close callbacks are registered
 * on the shared windows in Start and removed on each active-scene change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConfigUI : MainMenu.MenuUI
{
    [SerializeField]
    GridLayoutGroup m_TopGroup;
    [SerializeField]
    GridLayoutGroup m_BottomGroup;

    [SerializeField]
    LicenseUI m_license;

    /// <summary>
    /// The order must match the combined child order of the top group and then the bottom group,
    /// because Awake casts each button's list index to this enum; for example, the sixth button
    /// found (index 5) becomes Config.
    /// </summary>
    enum ButtonMenu
    {
        Opinion,
        FAQ_Surpport,
        License,
        Contract,
        Privacy,
        Config,
        LipSync,
        Flick,
        Camera,
        Help,
    }

    bool m_UIActive;

    protected override void Awake()
    {
        base.Awake();

        // includeInactive is true so hidden buttons still take their index; otherwise every later
        // button would shift onto the wrong menu entry.
        var buttons = new List<Button>();
        buttons.AddRange(m_TopGroup.GetComponentsInChildren<Button>(true));
        buttons.AddRange(m_BottomGroup.GetComponentsInChildren<Button>(true));
        Button camera_button = null;
        Button privacy_button = null;
        for (int ii=0;ii< buttons.Count; ++ii){
            // Copied into a loop-local variable so each listener lambda captures its own entry
            // rather than the shared counter.
            ButtonMenu menu = (ButtonMenu)ii;
            if (menu == ButtonMenu.Camera)
            {
                camera_button = buttons[ii];
            }
            else if (menu == ButtonMenu.Privacy)
            {
                privacy_button = buttons[ii];
            }
            buttons[ii].onClick.AddListener(() => { OnClickMenu(menu); });
        }


        // The Privacy button is hidden and both grids are re-laid out so no gap remains where it
        // sat; its click case does nothing.
        if (privacy_button)
        {
            privacy_button.gameObject.SetActive(false);
            m_TopGroup.Reposition();
            m_BottomGroup.Reposition();
        }

        // The flag is set on every open and cleared by the back button, or by a close without
        // is_back from a child window.
        OnOpen += () =>
        {
            m_UIActive = true;
        };
        m_BackButton.onClick.AddListener(() => { m_UIActive = false; });

        Close();

        // Subscribed in Awake, not Start, so the handler is attached before any scene change can
        // happen.
        SceneManager.activeSceneChanged += OnSceneChange;
    }

    /// <summary>
    /// Shared close handler handed to the settings windows. With is_back true the hub reappears
    /// only if it was the one left open; otherwise the flag is cleared and the main menu window is
    /// shown.
    /// </summary>
    void Open(bool is_back)
    {
        if (is_back)
        {
            if (m_UIActive)
            {
                Open();
            }
        }
        else
        {
             m_UIActive = false;
            if (MainMenuUI.Instance)
            {
                MainMenuUI.Instance.MyWindow.Open();
            }
        }
    }

    void Start()
    {
        // Same rule as Open(bool), plus closing this panel first, since the License entry opens
        // that panel on top without closing the hub.
        m_license.OnCloseWindow += (is_back)=>
        {
            if (is_back)
            {
                if (m_UIActive)
                {
                    Open();
                }
            }
            else
            {
                this.Close();
                m_UIActive = false;
                if (MainMenuUI.Instance)
                {
                    MainMenuUI.Instance.MyWindow.Open();
                }
            }
        };

        GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow.AddOnClose(Open);
        GameMain.Instance.SettingUIMgr.LipsyncConfig.MyWindow.AddOnClose(Open);
        GameMain.Instance.SettingUIMgr.ShortcutSet.AddOnClose(Open);
        GameMain.Instance.SettingUIMgr.CameraConfig.MyWindow.AddOnClose(Open);
        GameMain.Instance.SettingUIMgr.HelpWindow.AddOnClose(Open);
    }

    /// <summary>
    /// Passes the same Open method group that Start added, so the delegates compare equal and can
    /// be removed.
    /// </summary>
    void OnSceneChange(Scene prev, Scene next)
    {
        GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow.RemoveOnClose(Open);
        GameMain.Instance.SettingUIMgr.LipsyncConfig.MyWindow.RemoveOnClose(Open);
        GameMain.Instance.SettingUIMgr.ShortcutSet.RemoveOnClose(Open);
        GameMain.Instance.SettingUIMgr.CameraConfig.MyWindow.RemoveOnClose(Open);
        GameMain.Instance.SettingUIMgr.HelpWindow.RemoveOnClose(Open);
        // A panel destroyed with the scene it leaves has now cleaned up, and listens no more.
        if (!this)
        {
            SceneManager.activeSceneChanged -= OnSceneChange;
        }
    }

    void OnClickMenu(ConfigUI.ButtonMenu menu)
    {
        switch(menu)
        {
            case ButtonMenu.Opinion:
                Application.OpenURL("http://www.product.example/feedback/");
                break;
            case ButtonMenu.FAQ_Surpport:
                Application.OpenURL("http://www.product.example/support/");
                break;
            case ButtonMenu.License:
                m_license.Open();
                break;
            case ButtonMenu.Contract:
                Application.OpenURL("http://www.product.example/terms/");
                break;
            case ButtonMenu.Privacy:
                break;
            case ButtonMenu.Config:
                // The settings window opens while the hub closes itself; m_UIActive stays true so
                // the window's close callback can bring the hub back.
                GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow.Open(0.25f,null, true, false,true);
                this.Close();
                break;
            case ButtonMenu.LipSync:
                GameMain.Instance.SettingUIMgr.LipsyncConfig.MyWindow.Open(0.25f, null, true, false, true);
                this.Close();
                break;
            case ButtonMenu.Flick:
                GameMain.Instance.SettingUIMgr.ShortcutSet.Open(0.25f, null, true, false, true);
                this.Close();
                break;
            case ButtonMenu.Camera:
                GameMain.Instance.SettingUIMgr.CameraConfig.MyWindow.Open(0.25f, null, true, false, true);
                this.Close();
                break;
            case ButtonMenu.Help:
                GameMain.Instance.SettingUIMgr.HelpWindow.Open(0.25f, null, true, false, true);
                this.Close();
                break;
    }
}
}
