/*
 * Builds the background picker: one tab button per LiveBgData.BgList entry shows its icon and, on
 * select, applies that entry and stores its name in the live data. The current background, else
 * the first button, starts selected, and live data is saved on close.
 */
using UnityEngine;
using UnityEngine.UI;


public class BgListViewer : SettingUIWindow
{
    [SerializeField] uGUIListViewerWindow m_BgListWindow;


    public void Init(){
        base.Awake();
        LiveBgData.Create();
        var list = LiveBgData.BgList;
        int bg_index = 0;
        // bg_index is set inside the per-item callback, so the Select below relies on Show running
        // it for each item first; with no match it stays 0.
        m_BgListWindow.Show<LiveBgData, uGUITabButton>(list, (index, data, item) => {
            var rawimg = item.GetComponent<RawImage>();
            rawimg.texture = ImportCM.CreateTexture(data.IconName);
            item.onSelect.AddListener(() => OnClickButton(data));
            if (GameMain.Instance.LiveMgr.liveData.BgExist && data.Name == GameMain.Instance.LiveMgr.liveData.BgName) {
                bg_index = index;
            }
        });
        m_BgListWindow.viewer.tempItem.SetActive(false);

        uGUITabPanel pan = m_BgListWindow.viewer.parentItemArea.GetComponent<uGUITabPanel>();
        if (pan) { pan.UpdateChildren(); }

        if (!GameMain.Instance.LiveMgr.liveData.BgExist) {
            pan.Select(pan.button_list[0], false);
        }
        else {
            pan.Select(pan.button_list[bg_index], false);
        }
        OnOpen += () => {
            GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("背景");
        };
        AddOnClose( GameMain.Instance.LiveMgr.Save );
        
    }
    void OnClickButton(LiveBgData data){
        data.Apply();
        GameMain.Instance.LiveMgr.SetBgData(data.Name);
    }
}
