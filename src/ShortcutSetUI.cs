/*
 * Settings window for assigning faces and motions to the shortcuts of a circular flick menu. Init
 * builds category tabs, the face and motion lists, and one circle button per saved shortcut.
 * Selecting a circle button sets m_SelectShortcut. The category tabs and list items then write
 * into that shortcut and refresh its labels. The lists, windows and labels are kept in step
 * through the ID-to-button maps and the "last chosen" caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShortcutSetUI : SettingUIWindow
{
    [SerializeField]
    private CircleCommandUI m_CircleCommand;

    [SerializeField]
    private uGUITabPanel m_CategoryPanel;

    [SerializeField]
    private uGUIListViewerWindow m_FaceListWindow;
    /// <summary>
    /// Taken at Init from each list window's item area and used to highlight items.
    /// </summary>
    private uGUITabPanel m_FaceListPanel;

    [SerializeField]
    private uGUIListViewerWindow m_MotionListWindow;
    private uGUITabPanel m_MotionListPanel;

    [SerializeField]
    private uGUIListViewerWindow m_StampListWindow;
    private uGUITabPanel m_StampListPanel;

    /// <summary>
    /// The circle entry being edited. Category and item listeners read it and write to it.
    /// </summary>
    private FlickShortcut.Shortcut m_SelectShortcut;
    /// <summary>
    /// Keyed by shortcut instance and filled once per circle button.
    /// </summary>
    private Dictionary<FlickShortcut.Shortcut, ShortcutText> m_ShortcutTextPair = new Dictionary<FlickShortcut.Shortcut, ShortcutText>();
    public CircleCommandUI CircleCommand { get { return m_CircleCommand; } }

    private Dictionary<FlickShortcut.Category, uGUITabButton> m_CategoryButtonPair = new Dictionary<FlickShortcut.Category, uGUITabButton>();
    private Dictionary<FlickShortcut.Category, uGUIWindow> m_CategoryWindowPair = new Dictionary<FlickShortcut.Category, uGUIWindow>();

    /// <summary>
    /// These map each data ID to its list button. With the m_last* caches they restore the previous
    /// pick when a category is chosen again.
    /// </summary>
    private Dictionary<int, uGUITabButton> m_FaceIDButtonPair = new Dictionary<int, uGUITabButton>();
    private LiveFaceData m_lastFaceData = null;
    private Dictionary<int, uGUITabButton> m_MotionIDButtonPair = new Dictionary<int, uGUITabButton>();
    private LiveMotionData m_lastMotionData = null;
    private Dictionary<int, uGUITabButton> m_StampIDButtonPair = new Dictionary<int, uGUITabButton>();
    private LiveStampData m_lastStampData = null;

    /// <summary>
    /// The two labels on a circle button, found by the child names "Category" and "Name".
    /// </summary>
    private class ShortcutText
    {
        public Text Category;
        public Text Name;
    }

    public void Init()
    {
        // Awake is called by hand here before any setup runs.
        Awake();

        //カテゴリボタンの初期化
        var category_list = new FlickShortcut.Category[]
        {
            FlickShortcut.Category.Face,
            FlickShortcut.Category.Motion,
            FlickShortcut.Category.Stamp,
            FlickShortcut.Category.Nothing
        };

        m_CategoryPanel.UpdateChildren();

        // Buttons are matched to category_list by index. A count mismatch logs an error and stops
        // the rest of the setup.
        if (m_CategoryPanel.button_list.Count != category_list.Length)
        {
            Debug.LogError("ショートカットのカテゴリ数とボタンの数が一致しません");
            return;
        }

        for (int i = 0; i < m_CategoryPanel.button_list.Count; i++)
        {
            // A fresh local in each iteration, so each listener keeps its own category.
            FlickShortcut.Category category = category_list[i];
            // The Stamp button is hidden and never added, so m_CategoryButtonPair holds only Face,
            // Motion and Nothing.
            if(category == FlickShortcut.Category.Stamp)
            {
                m_CategoryPanel.button_list[i].gameObject.SetActive(false);
                continue;
            }
            m_CategoryButtonPair.Add(category, m_CategoryPanel.button_list[i]);
            m_CategoryPanel.button_list[i].onSelect.AddListener(() =>
            {
                // Stays null for Nothing, which carries no item.
                object data = null;
                if(category == FlickShortcut.Category.Face)
                {
                    data = m_lastFaceData;
                }
                else if(category == FlickShortcut.Category.Motion)
                {
                    data = m_lastMotionData;
                }
                else if(category == FlickShortcut.Category.Stamp)
                {
                    data = m_lastStampData;
                }
                // The category change comes first, then the window switch, then the item highlight
                // for the new category.
                m_SelectShortcut.ChangeCategory(category, data);
                CheckWindow(category);
                CheckSelectItem(category);
            });
        }

        m_CategoryPanel.UpdateChildren();

        // 保存したリンク情報を読み込んでボタンの登録・表示
        MobileConfigData.MobileConfig mcConfig = MobileConfigData.config;

        List<LiveFaceData> faceList = LiveFaceData.FaceList;
        // Only Face and Motion are given windows here.
        m_CategoryWindowPair.Add(FlickShortcut.Category.Face, m_FaceListWindow);
        m_FaceListPanel = m_FaceListWindow.viewer.parentItemArea.GetComponent<uGUITabPanel>();
        m_FaceListWindow.Show<LiveFaceData, uGUITabButton>(faceList, (index, data, button) =>
        {
            // Each face ID must be unique, because Add throws on a repeated key.
            m_FaceIDButtonPair.Add(data.ID, button);
            var dataText = button.GetComponentInChildren<Text>();
            dataText.text = data.DisplayName;
            button.onSelect.AddListener(() =>
            {
                m_SelectShortcut.SetData(data);
                // The cache is read back from the shortcut after SetData, rather than from the
                // list item.
                m_lastFaceData = m_SelectShortcut.GetData<FlickShortcut.FaceShortcut>().Item;
                ChangeCategoryNameText(FlickShortcut.Category.Face);
            });
        });

        m_FaceListPanel.UpdateChildren();


        List<LiveMotionData> motionList = LiveMotionData.MotionList;
        m_CategoryWindowPair.Add(FlickShortcut.Category.Motion, m_MotionListWindow);
        m_MotionListPanel = m_MotionListWindow.viewer.parentItemArea.GetComponent<uGUITabPanel>();
        m_MotionListWindow.Show<LiveMotionData, uGUITabButton>(motionList, (index, data, button) =>
        {
            m_MotionIDButtonPair.Add(data.ID, button);
            var dataText = button.GetComponentInChildren<Text>();
            dataText.text = data.DisplayName;
            button.onSelect.AddListener(() =>
            {
                m_SelectShortcut.SetData(data);
                m_lastMotionData = m_SelectShortcut.GetData<FlickShortcut.MotionShortcut>().Item;
                ChangeCategoryNameText(FlickShortcut.Category.Motion);
            });
        });

        m_MotionListPanel.UpdateChildren();


        // ショートカットの各円に登録する作業

        // SetShow内で一つ一つ追加しているストック数だけ分割した初期化を実行している
        List<FlickShortcut.Shortcut> shortcut_list = mcConfig.shortcutList;
        // Builds one button per saved shortcut. The index passed to the callback identifies the
        // shortcut for both the label setup and the select listener.
        m_CircleCommand.Show<uGUITabButton>(shortcut_list.Count, (index, button) =>
        {
            // This subscribes the one-argument overload. It relabels m_SelectShortcut, not
            // necessarily the shortcut that raised the event.
            shortcut_list[index].OnChangeCategory += ChangeCategoryNameText;
            ShortcutText st = new ShortcutText();
            st.Category = EvretecUtility.GetChildObject<Text>(button.gameObject, "Category");
            st.Name = EvretecUtility.GetChildObject<Text>(button.gameObject, "Name");
            m_ShortcutTextPair.Add(shortcut_list[index], st);
            // Initial labels come from each shortcut's saved category.
            ChangeCategoryNameText(shortcut_list[index], st, shortcut_list[index].category);
            button.onSelect.AddListener(() =>
            {
                m_SelectShortcut = shortcut_list[index];
                // The tab lookup needs the shortcut's category to be Face, Motion or Nothing, the
                // only keys registered.
                m_CategoryPanel.Select(m_CategoryButtonPair[shortcut_list[index].category]);
                CheckWindow(shortcut_list[index].category);
                CheckSelectItem(shortcut_list[index].category);
            });
        });

        var uGUITab = m_CircleCommand.listViewer.parentItemArea.GetComponent<uGUITabPanel>();
        uGUITab.UpdateChildren();
        uGUITab.Select(0);

        OnOpen += () =>
        {
            var settingMgr = GameMain.Instance.SettingUIMgr;
            settingMgr.HelpWindow.OpenForFirstTime("フリック");
        };
        // Saves the shortcut config each time the window closes.
        AddOnClose(() =>
        {
            MobileConfigData.config.Write();
        });
    }

    /// <summary>
    /// Relabels the selected shortcut. m_SelectShortcut must already be set and registered.
    /// </summary>
    private void ChangeCategoryNameText(FlickShortcut.Category category)
    {
        ChangeCategoryNameText(m_SelectShortcut, m_ShortcutTextPair[m_SelectShortcut], category);
    }

    /// <summary>
    /// Face, Motion and Stamp show a category word and the data's name. Nothing shows an empty
    /// category and a placeholder name.
    /// </summary>
    private void ChangeCategoryNameText(FlickShortcut.Shortcut shortcut, ShortcutText shortcutText, FlickShortcut.Category category)
    {
        switch(category)
        {
            case FlickShortcut.Category.Face:
                shortcutText.Category.text = "表情";
                shortcutText.Name.text = shortcut.myData.Name;
                break;
            case FlickShortcut.Category.Motion:
                shortcutText.Category.text = "ポーズ";
                shortcutText.Name.text = shortcut.myData.Name;
                break;
            case FlickShortcut.Category.Stamp:
                shortcutText.Category.text = "スタンプ";
                shortcutText.Name.text = shortcut.myData.Name;
                break;
            case FlickShortcut.Category.Nothing:
                shortcutText.Category.text = string.Empty;
                shortcutText.Name.text = "未設定";
                break;
        }
    }

    /// <summary>
    /// Highlights the stored item and refreshes its cache. The shortcut's dataID must be a listed
    /// ID, because the dictionary indexer throws otherwise. Nothing selects no item.
    /// </summary>
    private void CheckSelectItem(FlickShortcut.Category category)
    {
        switch(category)
        {
            case FlickShortcut.Category.Face:
                m_FaceListPanel.Select(m_FaceIDButtonPair[m_SelectShortcut.dataID]);
                m_lastFaceData = m_SelectShortcut.GetData<FlickShortcut.FaceShortcut>().Item;
                break;
            case FlickShortcut.Category.Motion:
                m_MotionListPanel.Select(m_MotionIDButtonPair[m_SelectShortcut.dataID]);
                m_lastMotionData = m_SelectShortcut.GetData<FlickShortcut.MotionShortcut>().Item;
                break;
            case FlickShortcut.Category.Stamp:
                m_StampListPanel.Select(m_StampIDButtonPair[m_SelectShortcut.dataID]);
                m_lastStampData = m_SelectShortcut.GetData<FlickShortcut.StampShortcut>().Item;
                break;
        }
    }

    /// <summary>
    /// Opens only the matching window and closes the rest. For Nothing, no key matches, so the Face
    /// and Motion windows both close.
    /// </summary>
    private void CheckWindow(FlickShortcut.Category category)
    {
        foreach (var kvp in m_CategoryWindowPair)
        {
            if (kvp.Key == category)
            {
                kvp.Value.Open();
            }
            else
            {
                kvp.Value.Close();
            }
        }
    }
}
