/*
 * Shows saved character presets in a fading window and connects each button to overwrite, load or
 * delete a preset, or to save a new one. Open(data) loads the list from CharacterMgr, keeps only
 * presets of data.PresetType unless in delete mode, adds one button per preset, and adds a final
 * new-save button. SetUpButtonObject picks each button's listener from data.Mode, and every save
 * or delete handler calls Open(data) again so the list is rebuilt from a fresh load.
 * OpenInitialize and CloseFinalize reset the single-button selection group, remove every generated
 * button while keeping the template, and toggle Interactable.
 */
using rentara;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    public class SceneEditCharacterPresetWindow : FadePanelBase
    {
        #region const
        /// <summary>
        /// The save modes differ only in the PresetType passed to CharacterMgr, and all four load
        /// modes make the same PresetSet call; NONE and MAX fall to the "SetUpミス" default.
        /// </summary>
        public enum PresetMode
        {
            NONE,
            SAVE_MODE_ALL,
            SAVE_MODE_WEAR,
            SAVE_MODE_BODY,
            LOAD_MODE_ALL,
            LOAD_MODE_ALL_ONLY,
            LOAD_MODE_WEAR,
            LOAD_MODE_BODY,
            DELETE_MODE,

            MAX
        }

        /// <summary>
        /// Limit on m_presetList.Count, checked before a new save; in save modes that list is
        /// already filtered to one type, so the limit counts presets of that type only.
        /// </summary>
        const int PRESET_MAX = 20;
        #endregion

        #region Public Property
        public SceneEditArrow Arrow { get { return m_arrow; } }
        #endregion

        #region Public Function
        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            // The template stays inactive under the scroll content, and each clone is activated
            // after Instantiate.
            m_characterPresetButtonPrefab.gameObject.SetActive(false);
        }

        protected override void OpenInitialize()
        {
            base.OpenInitialize();
            // Cleared before the list is rebuilt, so no button from an earlier open stays selected
            // or in the list.
            m_selectHolderButton.Reset();

            // 子オブジェクトを全削除
            m_scrollView.content.DestroyFindAllChild(
                child => child != m_characterPresetButtonPrefab.transform
                );

            // Interactable is true only between opening and closing.
            Interactable = true;
        }

        protected override void CloseFinalize()
        {
            base.CloseFinalize();
            // Same cleanup as OpenInitialize, done on close.
            m_selectHolderButton.Reset();

            // 子オブジェクトを全削除
            m_scrollView.content.DestroyFindAllChild(
                child => child != m_characterPresetButtonPrefab.transform
                );

            Interactable = false;
        }

        /// <summary>
        /// Builds the list for one mode; data supplies the header text, the mode, and the preset
        /// type used to filter.
        /// </summary>
        public void Open(EditCategoryCharaPresetData data)
        {
            // ウィンドウオープン
            Open();

            // モードラベル設定
            m_modeNameLabel.text = data.HeaderLabel;

            // プリセットリストを作成
            m_presetList = GameMain.Instance.CharacterMgr.PresetListLoad();

            // プリセットのタイプで絞り込み
            if (data.Mode != PresetMode.DELETE_MODE)
                m_presetList = m_presetList.FindAll(element => element.ePreType == data.PresetType);
            

            // 保存済みのボタンを追加
            foreach (var element in m_presetList.ToArray())
            {
                // ToArray iterates over a new array rather than m_presetList itself.
                var button = Instantiate<SceneEditCharacterPresetButton>(
                    m_characterPresetButtonPrefab, m_scrollView.content
                    );
                button.gameObject.SetActive(true);

                // Each button's listeners capture its own preset.
                SetUpButtonObject(button, data, element);
            }

            // 新規保存ボタンを追加
            var newButton = Instantiate<SceneEditCharacterPresetButton>(
                m_characterPresetButtonPrefab, m_scrollView.content
                );
            newButton.gameObject.SetActive(true);

            // Called with no preset, so the button takes the new-save branch; it is always added
            // after the saved presets.
            SetUpButtonObject(newButton, data);
        }
        #endregion

        #region Private Function
        /// <summary>
        /// All shows clothes/body, Wear shows clothes, and Body shows body; any other value gets a
        /// message saying the preset type is invalid.
        /// </summary>
        private string GetTypeName(CharacterMgr.PresetType type)
        {
            switch (type)
            {
                case CharacterMgr.PresetType.All: return "服/体";
                case CharacterMgr.PresetType.Wear: return "服";
                case CharacterMgr.PresetType.Body: return "体";
                default: return "プリセットタイプが正しくありません";
            }
        }

        /// <summary>
        /// ボタンオブジェクトのセットアップ
        /// </summary>
        /// <param name="f_button"></param>
        private void SetUpButtonObject(
            SceneEditCharacterPresetButton f_button,
            EditCategoryCharaPresetData data,
            CharacterMgr.Preset preset = null)
        {
            // A non-null preset means an existing entry; null means the new-save button.
            if (preset != null)
            {
                // サムネイルセット
                f_button.Thumb.texture = preset.texThum;

                f_button.Label.text = string.Empty;
                // The type label matters most in delete mode, where the list is not filtered by
                // type.
                f_button.PresetTypeLabel.text = GetTypeName(preset.ePreType);

                switch (data.Mode)
                {
                    // 保存全部
                    case PresetMode.SAVE_MODE_ALL:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            // The overwrite runs only when Select returns false for this button;
                            // it saves the edited maid under the preset's file name with type All.
                            if (!m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b))
                            {
                                GameMain.Instance.CharacterMgr.PresetOverWriteSave(
                                    SceneEdit.Instance.EditMaid,
                                    CharacterMgr.PresetType.All,
                                    preset.strFileName);

                                // Reopening reloads the list, so the entry and its thumbnail come
                                // from the new save.
                                Open(data);
                            }
                        });
                        break;

                    // 保存服のみ
                    case PresetMode.SAVE_MODE_WEAR:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            if (!m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b))
                            {
                                // Same as the All case, with type Wear.
                                GameMain.Instance.CharacterMgr.PresetOverWriteSave(
                                    SceneEdit.Instance.EditMaid,
                                    CharacterMgr.PresetType.Wear,
                                    preset.strFileName);

                                Open(data);
                            }
                        });
                        break;

                    // 保存体のみ
                    case PresetMode.SAVE_MODE_BODY:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            if (!m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b))
                            {
                                // Same as the All case, with type Body.
                                GameMain.Instance.CharacterMgr.PresetOverWriteSave(
                                    SceneEdit.Instance.EditMaid,
                                    CharacterMgr.PresetType.Body,
                                    preset.strFileName);

                                Open(data);
                            }
                        });
                        break;

                    // ロード
                    case PresetMode.LOAD_MODE_ALL:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            // Load applies on every tap; the result of Select is not checked.
                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            GameMain.Instance.CharacterMgr.PresetSet(SceneEdit.Instance.EditMaid, preset);
                        });
                        break;

                    // ロード
                    case PresetMode.LOAD_MODE_ALL_ONLY:
                        // 全部セット専用
                        f_button.Button.onClick.SetListener(() =>
                        {
                            // The load modes differ only in which presets Open listed; the
                            // listener makes the same PresetSet call.
                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            GameMain.Instance.CharacterMgr.PresetSet(SceneEdit.Instance.EditMaid, preset);
                        });
                        break;

                    // ロード
                    case PresetMode.LOAD_MODE_WEAR:
                        // 服のみ専用
                        f_button.Button.onClick.SetListener(() =>
                        {
                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            GameMain.Instance.CharacterMgr.PresetSet(SceneEdit.Instance.EditMaid, preset);
                        });
                        break;

                    // ロード
                    case PresetMode.LOAD_MODE_BODY:
                        // 体のみ専用
                        f_button.Button.onClick.SetListener(() =>
                        {
                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            GameMain.Instance.CharacterMgr.PresetSet(SceneEdit.Instance.EditMaid, preset);
                        });
                        break;

                    // 削除
                    case PresetMode.DELETE_MODE:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            if (!m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b))
                            {
                                // Deletion also runs only when Select returns false for this
                                // button.
                                GameMain.Instance.CharacterMgr.PresetDelete(preset);
                                // The button's GameObject is destroyed at once, before Open(data)
                                // rebuilds the list.
                                Destroy(f_button.Button.gameObject);

                                Open(data);
                            }
                        });
                        break;

                    // Any other mode leaves the button with no listener and the label "SetUpミス".
                    default: f_button.Label.text = "SetUpミス"; break;
                }
            }
            else
            {
                // The new-save button is put into the selection group while it is being set up,
                // before any tap.
                m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                f_button.Thumb.texture = null;
                f_button.Label.text = "新規\n保存";
                // The type panel is hidden because the new entry has no saved type to show.
                f_button.PresetTypePanel.gameObject.SetActive(false);

                switch (data.Mode)
                {
                    // 保存全部
                    case PresetMode.SAVE_MODE_ALL:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            // Checked before selecting or saving: with 20 presets listed, 20 >=
                            // 20, so a message says the save limit is reached and the handler
                            // returns.
                            if (m_presetList.Count >= PRESET_MAX)
                            {
                                SceneEdit.Instance.SystemMessageWindow.AddMessage("プリセット保存上限に達しています！");
                                return;
                            }

                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            // Saves the maid as a new All preset, then Open reloads the list so
                            // the new entry appears.
                            GameMain.Instance.CharacterMgr.PresetSave(SceneEdit.Instance.EditMaid, CharacterMgr.PresetType.All);

                            Open(data);
                        });
                        break;

                    // 保存服のみ
                    case PresetMode.SAVE_MODE_WEAR:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            if (m_presetList.Count >= PRESET_MAX)
                            {
                                SceneEdit.Instance.SystemMessageWindow.AddMessage("プリセット保存上限に達しています！");
                                return;
                            }

                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            // Same flow as the All case, with type Wear.
                            GameMain.Instance.CharacterMgr.PresetSave(SceneEdit.Instance.EditMaid, CharacterMgr.PresetType.Wear);

                            Open(data);
                        });
                        break;

                    // 保存体のみ
                    case PresetMode.SAVE_MODE_BODY:
                        f_button.Button.onClick.SetListener(() =>
                        {
                            if (m_presetList.Count >= PRESET_MAX)
                            {
                                SceneEdit.Instance.SystemMessageWindow.AddMessage("プリセット保存上限に達しています！");
                                return;
                            }

                            m_selectHolderButton.Select(f_button, b => f_button.IsSelected = b);
                            // Same flow as the All case, with type Body.
                            GameMain.Instance.CharacterMgr.PresetSave(SceneEdit.Instance.EditMaid, CharacterMgr.PresetType.Body);

                            Open(data);
                        });
                        break;

                    // 新規ボタンはロード・削除モードでは非表示に
                    case PresetMode.LOAD_MODE_ALL:
                    case PresetMode.LOAD_MODE_ALL_ONLY:
                    case PresetMode.LOAD_MODE_WEAR:
                    case PresetMode.LOAD_MODE_BODY:
                    case PresetMode.DELETE_MODE:
                        // Load and delete modes hide the new-save button entirely.
                        f_button.gameObject.SetActive(false);
                        break;

                    default: f_button.Label.text = "SetUpミス"; break;
                }
            }
        }
        #endregion

        #region PrivateField
        [Header("Path : ModeNameLabel")]
        [SerializeField]
        private Text m_modeNameLabel;
        private const string ModeNameLabelFindPath = "ModeNameLabel";

        [Header("Path : ScrollRect")]
        [SerializeField]
        private ScrollRect m_scrollView;
        private const string ScrollViewFindPath = "ScrollRect";

        [Header("Path : ScrollRect/Viewport/Content/CharacterPresetButton")]
        [SerializeField]
        private SceneEditCharacterPresetButton m_characterPresetButtonPrefab;
        private const string CharacterPresetButtonPrefabFindPath = "ScrollRect/Viewport/Content/CharacterPresetButton";

        [Header("Path : ArrowMask/Arrow")]
        [SerializeField]
        private SceneEditArrow m_arrow;
        private const string ArrowFindPath = "ArrowMask/Arrow";

        /// <summary>
        /// One selection is shared by every button in the list, and the new-save button takes it
        /// first each time the list is built.
        /// </summary>
        private ObjectSelectGroup m_selectHolderButton = new ObjectSelectGroup(1);

        /// <summary>
        /// Filled by Open; the new-save limit reads its Count.
        /// </summary>
        private List<CharacterMgr.Preset> m_presetList = new List<CharacterMgr.Preset>();
        #endregion
    }
}
