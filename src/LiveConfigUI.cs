/*
 * Drives the live-scene settings menu. Buttons from three grid groups are mapped in order to menu
 * entries; each click opens a settings window, changes scene or starts the live-switch flow, and
 * the menu then closes itself. UIActive records whether the menu should return: when another
 * settings window closes with its back flag, the menu reopens if UIActive is set. The live-switch
 * icon follows the live state reported by LiveMgr.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LiveConfigUI : SettingUIWindow {
    /// <summary>
    /// Order must match the button order gathered in Init: top, middle, then under group, with the
    /// back button removed. The i-th button becomes (ConfigMenu)i.
    /// </summary>
    enum ConfigMenu {
        GenericConfig,
        LipsyncConfig,
        FlickConfig,
        CamConfig,
        Help,
        ChangeBg,
        FaceSetting,
        ChangePreset,
        LiveSwitch,
        ToMain,
    }

    [SerializeField]
    UnityEngine.UI.GridLayoutGroup m_TopGroup;
    [SerializeField]
    UnityEngine.UI.GridLayoutGroup m_MiddleGroup;
    [SerializeField]
    UnityEngine.UI.GridLayoutGroup m_UnderGroup;
    Image m_LiveIcon;
    Sprite m_LiveStartIcon;
    Sprite m_LiveEndIcon;

    Image m_ToMainIconUI;
    Sprite m_ToMainIcon;
    Sprite m_ToLiveIcon;



    Dictionary<ConfigMenu, UnityEngine.UI.Button> m_MenuButtonPair = new Dictionary<ConfigMenu, UnityEngine.UI.Button>();

    public bool UIActive { get; private set; }

    public void Init() {
        Awake();

        var buttonList = new List<UnityEngine.UI.Button>();
        buttonList.AddRange(m_TopGroup.GetComponentsInChildren<UnityEngine.UI.Button>());
        buttonList.AddRange(m_MiddleGroup.GetComponentsInChildren<UnityEngine.UI.Button>());
        buttonList.AddRange(m_UnderGroup.GetComponentsInChildren<UnityEngine.UI.Button>());
        buttonList.Remove(m_BackButton);

        for(int i = 0; i < buttonList.Count; i++) {
            var menu = (ConfigMenu)i;
            if(menu == ConfigMenu.LiveSwitch) {
                m_LiveIcon = buttonList[i].GetComponent<Image>();
            } else if(menu == ConfigMenu.ToMain) {
                m_ToMainIconUI = buttonList[i].GetComponent<Image>();
            }

            m_MenuButtonPair.Add(menu, buttonList[i]);
            buttonList[i].onClick.AddListener(() => {
                OnClickButton(menu);
            });
        }

        // Here the face-setting button is hidden and the middle group re-laid out; OnClickButton
        // also skips that entry on this path.
        if(UTY.IsIphoneX()) {
            m_MenuButtonPair[ConfigMenu.FaceSetting].gameObject.SetActive(false);
            EvretecUtility.Reposition(m_MiddleGroup);
        }

        m_LiveStartIcon = Resources.Load<Sprite>("SceneLive/icon_system_haishinstart");
        m_LiveEndIcon = Resources.Load<Sprite>("SceneLive/icon_system_haishinend");
        m_ToMainIcon = Resources.Load<Sprite>("SceneLive/icon_system_top");
        m_ToLiveIcon = Resources.Load<Sprite>("SceneLive/icon_system_haishin");

        OnOpen += () => {
            UIActive = true;
        };

        // Shows the end icon while live and the start icon otherwise.
        GameMain.Instance.LiveMgr.OnGetLiveStateCall.Add((is_live) => {
            if(is_live) {
                m_LiveIcon.sprite = m_LiveEndIcon;
            } else {
                m_LiveIcon.sprite = m_LiveStartIcon;
            }
        }, false);

        m_BackButton.onClick.AddListener(() => {
            UIActive = false;
        });

        //MainUIの表示は親窓で制限されてるので考慮必要なし
        foreach(var ui in GameMain.Instance.SettingUIMgr.SettingUIList) {
            if(ui != this) {
                // A child window closed with its back flag reopens this menu if it was open
                // before; any other close clears UIActive so the menu stays shut.
                ui.AddOnClose(
                (is_back) => {
                    if(is_back) {
                        if(UIActive) {
                            Open(0.25f, null, true, false, true);
                        }
                    } else {
                        UIActive = false;
                    }
                });
            }
        }
    }

    protected override void OnSceneChange(Scene prev, Scene next) {
        base.OnSceneChange(prev, next);

        // ContainsKey guards scene changes that arrive before Init fills the map. Inside the
        // face-setting scene, its own button is disabled.
        if(m_MenuButtonPair.ContainsKey(ConfigMenu.FaceSetting)) {
            m_MenuButtonPair[ConfigMenu.FaceSetting].interactable = next.name != "SceneFaceSetting";
        }
    }

    void ToNicocas() {
        System.Action<bool> onclick = (yes) => {
            if(yes) {
                GameMain.Instance.LiveMgr.NicocasOpen();
            }
            uGUISystemDialog.Close();
        };

        uGUISystemDialog.OpenYesNo("nicocasに移動します", () => onclick(true), () => onclick(false));
    }

    /// <summary>
    /// Agreeing sets the lip-sync recognition item to false and then moves on to the ToNicocas
    /// confirmation; declining only closes the dialog.
    /// </summary>
    void CheckLipsyncSetting() {
        System.Action<bool> onclick = (yes) => {
            if(yes) {
                GameMain.Instance.SettingUIMgr.LipsyncConfig.SetItemValue("リップシンクの認識設定", !yes);
                ToNicocas();
            } else {
                uGUISystemDialog.Close();
            }
        };

        string disp = "マイクはnicocasで使用する為、\n" +
        "リップシンクを映像認識に変更します\n\n" +
        "※音声認識の場合nicocas側では録音されません";

        uGUISystemDialog.OpenYesNo(disp, () => onclick(true), () => onclick(false));
    }

    void OnClickButton(ConfigMenu menu) {

        // Scene loads run from this callback, so they happen only after the 0.25-second camera
        // fade-out completes.
        CameraMain.dgOnCompleteFade fade = null;

        // Set before the switch so the menu reopens when the opened window closes with its back
        // flag; the scene-changing entries clear it again.
        UIActive = true;
        switch(menu) {
            case ConfigMenu.LiveSwitch:
                // The callback ignores the reported state. Once CheckLiveState answers, it either
                // asks to move lip sync off the microphone first or goes straight to the ToNicocas
                // confirmation.
                GameMain.Instance.LiveMgr.OnGetLiveStateCall.Add((is_live) => {
                    if(MobileConfigData.config.lipsyncFromMic) {
                        CheckLipsyncSetting();
                    } else {
                        ToNicocas();
                    }
                }, true);
                GameMain.Instance.LiveMgr.CheckLiveState();
                break;
            case ConfigMenu.ToMain:
                fade = () => {
                    SceneManager.LoadScene("SceneMain");
                };
                GameMain.Instance.MainCamera.FadeOut(0.25f, false, fade);
                UIActive = false;
                break;
            case ConfigMenu.ChangePreset:
                GameMain.Instance.SettingUIMgr.MaidSelectWindow.Open(0.25f, null, true, false, true);
                break;
            case ConfigMenu.FaceSetting:
                if(!UTY.IsIphoneX()) {
                    UIActive = false;
                    fade = () => {
                        SceneFaceSetting.SetbackSceneName(SceneManager.GetActiveScene().name);
                        SceneManager.LoadScene("SceneFaceSetting");
                    };
                    GameMain.Instance.MainCamera.FadeOut(0.25f, false, fade);
                }
                break;
            case ConfigMenu.ChangeBg:
                GameMain.Instance.SettingUIMgr.BgSelectWindow.Open(0.25f, null, true, false, true);
                break;
            case ConfigMenu.GenericConfig:
                GameMain.Instance.SettingUIMgr.GenericConfig.Open();
                break;
            case ConfigMenu.LipsyncConfig:
                GameMain.Instance.SettingUIMgr.LipsyncConfig.Open();
                break;
            case ConfigMenu.FlickConfig:
                GameMain.Instance.SettingUIMgr.ShortcutSet.Open(0.25f, null, true, false, true);
                break;
            case ConfigMenu.CamConfig:
                GameMain.Instance.SettingUIMgr.CameraConfig.Open();
                break;
            case ConfigMenu.Help:
                GameMain.Instance.SettingUIMgr.HelpWindow.Open(0.25f, null, true, false, true);
                break;


        }
        // Every entry closes this menu, including FaceSetting when its branch does nothing.
        Close(0.25f);
    }

}
