/*
 * Manages a scrollable list of color preset slots for one maid part color, in save, load or delete
 * mode. SetContent both opens and redraws the list: it reloads ColorPresetData from file, clears
 * the generated slot buttons, marks the active mode button, and builds one button per DataList
 * entry through SetUpButtonObject. Each slot's click handler copies colors between
 * SceneEdit.Instance.EditMaid and the DataList entry at that slot's index. After any write it
 * saves and calls SetContent again. Two single-slot ObjectSelectGroups hold the chosen mode button
 * and the chosen slot, and SetContent resets both, so a redraw clears any slot selection.
 */
using rentara;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    /// <summary>
    /// The ISelfEditor methods clear the serialized UI references and look them up again by child
    /// path.
    /// </summary>
    public class ColorPresetMgr : MonoBehaviour, ISelfEditor
    {
        /// <summary>
        /// The mode sets which listener each slot button gets and which of the three mode buttons
        /// is shown as selected.
        /// </summary>
        public enum PresetMode
        {
            SAVE_MODE,
            LOAD_MODE,
            DELETE_MODE,
        }

        public const int COLOR_PRESET_MAX = 100;
        
        [SerializeField]
        private Text _textModeName = null;

        [SerializeField]
        private ScrollRect _scrollRectPreset = null;

        [SerializeField]
        private ButtonMgr _buttonSave = null;

        [SerializeField]
        private ButtonMgr _buttonLoad = null;

        [SerializeField]
        private ButtonMgr _buttonDelete = null;

        /// <summary>
        /// Template slot button kept under the scroll content; that is why clearing the list
        /// exempts its transform, and Start hides it so only the instantiated copies show.
        /// </summary>
        [SerializeField]
        private GameObject _prefabPresetButton = null;


        /// <summary>
        /// Holds the current mode button; SetContent resets it and selects again on every redraw.
        /// </summary>
        private ObjectSelectGroup _selectHolderMode = new ObjectSelectGroup(1);

        /// <summary>
        /// Holds the tapped slot button. Overwrite and delete run only when Select returns false
        /// for that slot, which fits the mode labels that ask for two taps.
        /// </summary>
        private ObjectSelectGroup _selectHolderColor = new ObjectSelectGroup(1);


        #region MonoBehaviour methods

        /// <summary>
        /// Both groups start empty before the first SetContent call.
        /// </summary>
        void Awake()
        {
            _selectHolderMode.Reset();
            _selectHolderColor.Reset();
        }

        private void Start()
        {
            _prefabPresetButton.SetActive(false);
        }
        #endregion


        // 初期化時用
        void ISelfEditor.ValueReset()
        {
            // Clears only the references FindObject fills; the template prefab is not among them
            // and keeps its value.
            _textModeName = null;
            _scrollRectPreset = null;
            _buttonSave = null;
            _buttonLoad = null;
            _buttonDelete = null;
        }

        // 探す
        void ISelfEditor.FindObject()
        {
            // Each path is relative to this object and must match the names in the child
            // hierarchy.
            _textModeName = this.GetChildComponent<Text>("Panel-ModeName/FitText");
            _scrollRectPreset = this.GetChildComponent<ScrollRect>("ScrollRect-Preset");
            _buttonSave = this.GetChildComponent<ButtonMgr>("Button-Save");
            _buttonLoad = this.GetChildComponent<ButtonMgr>("Button-Load");
            _buttonDelete = this.GetChildComponent<ButtonMgr>("Button-Delete");
        }

        // ボタン表示
        public void SetContent(MaidParts.PARTS_COLOR type, PresetMode mode)
        {
            // The order matters: data is reloaded before any button reads DataList, and old
            // buttons are destroyed before new ones are added, so each index captured by a
            // listener refers to the list just loaded.
            _textModeName.text = GetModeName(mode);

            // 毎回ファイルから読み込む
            ColorPresetData.Load();

            // 子オブジェクトを全削除
            _scrollRectPreset.content.DestroyFindAllChild(
                element => element != _prefabPresetButton.transform
                );

            // モード変更
            _selectHolderMode.Reset();
            // Resetting the slot group here means a slot picked before the redraw is no longer the
            // group's selection.
            _selectHolderColor.Reset();
            // Only the three enum values select a mode button; any other value leaves none
            // selected, and GetModeName returns its error text.
            switch (mode)
            {
                case PresetMode.SAVE_MODE: _selectHolderMode.Select(_buttonSave, b => _buttonSave.IsSelected = b); break;
                case PresetMode.LOAD_MODE: _selectHolderMode.Select(_buttonLoad, b => _buttonLoad.IsSelected = b); break;
                case PresetMode.DELETE_MODE: _selectHolderMode.Select(_buttonDelete, b => _buttonDelete.IsSelected = b); break;
            }

            // オブジェクト追加
            for (int i = 0; i < ColorPresetData.DataList.Count; i++)
            {
                // One button is made per DataList entry, used or not, and the loop index i becomes
                // the slot index that its listeners capture.
                var instance = UnityEngine.Object.Instantiate(_prefabPresetButton, _scrollRectPreset.content);
                instance.SetActive(true);
                SetUpButtonObject(instance, type, mode, i);
            }

            // The mode button listeners capture the current type, so switching modes keeps working
            // on the same part color.
            _buttonSave.Button.onClick.SetListener(() => OnClickSave(type));
            _buttonLoad.Button.onClick.SetListener(() => OnClickLoad(type));
            _buttonDelete.Button.onClick.SetListener(() => OnClickDelete(type));
        }

        /// <summary>
        /// Header text: the save and delete texts tell the user to tap twice, and an unknown mode
        /// gets a message saying the preset mode is invalid.
        /// </summary>
        private string GetModeName(PresetMode mode)
        {
            switch (mode)
            {
                case PresetMode.SAVE_MODE: return "セーブモード：２回タップで上書き";
                case PresetMode.LOAD_MODE: return "ロードモード";
                case PresetMode.DELETE_MODE: return "削除モード：２回タップで削除";
                default: return "プリセットモードが正しくありません";
            }
        }

        /// <summary>
        /// Sets up one cloned button for slot index from m_bUse and mode. Filled slots show their
        /// color and get an overwrite, load or delete handler; empty slots show white with the
        /// Empty marker and get a handler only in save mode.
        /// </summary>
        private void SetUpButtonObject(GameObject go, MaidParts.PARTS_COLOR type, PresetMode mode, int index)
        {
            // The thumbnail divides hue and chroma by 255 and brightness by 510, so a stored
            // brightness of 255 gives HSV value 0.5 and a hue of 128 gives about 0.502.
            var mgr = go.GetComponent<SceneEditColorPresetButton>();

            // プリセットに項目がある時
            if (ColorPresetData.DataList[index].PartsColor.m_bUse)
            {
                // サムネイル色
                mgr.Thumb.color = Color.HSVToRGB(
                    ColorPresetData.DataList[index].PartsColor.m_nMainHue / 255f,
                    ColorPresetData.DataList[index].PartsColor.m_nMainChroma / 255f,
                    ColorPresetData.DataList[index].PartsColor.m_nMainBrightness / 510f
                    );

                // プリセットあり
                mgr.Empty.gameObject.SetActive(false);
                // The Label object is hidden for filled and empty slots alike.
                mgr.Label.gameObject.SetActive(false);

                switch (mode)
                {
                    // プリセット保存
                    case PresetMode.SAVE_MODE:
                        mgr.Button.onClick.SetListener(() =>
                        {
                            // The overwrite runs only when Select returns false for this slot; on
                            // the tap where it returns true, nothing is written.
                            if (!_selectHolderColor.Select(mgr, b => mgr.IsSelected = b))
                            {
                                MaidParts.PartsColor partsColor;

                                // Hair and skin store two colors, the main color in PartsColor and
                                // the outline in OutLineColor, whichever member of the pair was
                                // passed as type; any other type stores the same color in both
                                // fields.
                                if(type == MaidParts.PARTS_COLOR.HAIR || type == MaidParts.PARTS_COLOR.HAIR_OUTLINE)
                                {
                                    partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR);
                                    // m_bUse marks the slot as filled, and SetUpButtonObject
                                    // checks this flag to choose between the filled and empty
                                    // layouts.
                                    partsColor.m_bUse = true;
                                    ColorPresetData.DataList[index].PartsColor = partsColor;

                                    partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR_OUTLINE);
                                    partsColor.m_bUse = true;
                                    ColorPresetData.DataList[index].OutLineColor = partsColor;
                                }
                                else if(type == MaidParts.PARTS_COLOR.SKIN || type == MaidParts.PARTS_COLOR.SKIN_OUTLINE)
                                {
                                    partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN);
                                    partsColor.m_bUse = true;
                                    ColorPresetData.DataList[index].PartsColor = partsColor;

                                    partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN_OUTLINE);
                                    partsColor.m_bUse = true;
                                    ColorPresetData.DataList[index].OutLineColor = partsColor;
                                }
                                else
                                {
                                    partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(type);
                                    partsColor.m_bUse = true;
                                    ColorPresetData.DataList[index].PartsColor = partsColor;
                                    ColorPresetData.DataList[index].OutLineColor = partsColor;
                                }

                                // Saved to file before the redraw, because SetContent reloads
                                // ColorPresetData from file before it builds anything.
                                ColorPresetData.Save();

                                // 再描画
                                SetContent(type, mode);
                            }
                        });
                        break;

                    // プリセット読み込み
                    case PresetMode.LOAD_MODE:
                        mgr.Button.onClick.SetListener(() =>
                        {
                            // Load applies on every tap; the result of Select is not checked here.
                            _selectHolderColor.Select(mgr, b => mgr.IsSelected = b);
                            
                            // For hair and skin both the main and the outline color come from the
                            // slot; other types read only PartsColor.
                            if (type == MaidParts.PARTS_COLOR.HAIR || type == MaidParts.PARTS_COLOR.HAIR_OUTLINE)
                            {
                                SceneEdit.Instance.EditMaid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.HAIR, ColorPresetData.DataList[index].PartsColor);
                                SceneEdit.Instance.EditMaid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.HAIR_OUTLINE, ColorPresetData.DataList[index].OutLineColor);
                            }
                            else if (type == MaidParts.PARTS_COLOR.SKIN || type == MaidParts.PARTS_COLOR.SKIN_OUTLINE)
                            {
                                SceneEdit.Instance.EditMaid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.SKIN, ColorPresetData.DataList[index].PartsColor);
                                SceneEdit.Instance.EditMaid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.SKIN_OUTLINE, ColorPresetData.DataList[index].OutLineColor);
                            }
                            else
                            {
                                SceneEdit.Instance.EditMaid.Parts.SetPartsColor(type, ColorPresetData.DataList[index].PartsColor);
                            }

                            // Runs after every load branch, once all SetPartsColor calls are done.
                            SceneEdit.Instance.EditMaid.AllProcProp();
                        });
                        break;

                    // プリセット削除
                    case PresetMode.DELETE_MODE:
                        mgr.Button.onClick.SetListener(() =>
                        {
                            if (!_selectHolderColor.Select(mgr, b => mgr.IsSelected = b))
                            {
                                // Delete writes the maid's current color for type, with m_bUse
                                // cleared, into both fields; because the flag is false, the redraw
                                // shows the slot as empty.
                                var partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(type);
                                partsColor.m_bUse = false;
                                ColorPresetData.DataList[index].PartsColor = partsColor;
                                ColorPresetData.DataList[index].OutLineColor = partsColor;
                                // Same order as the overwrite path: save to file, then redraw from
                                // the file.
                                ColorPresetData.Save();

                                // 再描画
                                SetContent(type, mode);
                            }
                        });
                        break;

                    default: break;
                }
            }
            // プリセットに項目がない時
            else
            {
                // サムネイル色
                mgr.Thumb.color = Color.white;

                // プリセットなし
                mgr.Empty.gameObject.SetActive(true);
                mgr.Label.gameObject.SetActive(false);

                // Only save mode sets a listener on an empty slot.
                switch (mode)
                {
                    // 新規プリセット保存
                    case PresetMode.SAVE_MODE:
                        mgr.Button.onClick.SetListener(() =>
                        {
                            // Filling an empty slot does not depend on the result of Select, so a
                            // single tap saves.
                            _selectHolderColor.Select(mgr, b => mgr.IsSelected = b);

                            MaidParts.PartsColor partsColor;

                            if (type == MaidParts.PARTS_COLOR.HAIR || type == MaidParts.PARTS_COLOR.HAIR_OUTLINE)
                            {
                                partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR);
                                partsColor.m_bUse = true;
                                ColorPresetData.DataList[index].PartsColor = partsColor;

                                partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR_OUTLINE);
                                partsColor.m_bUse = true;
                                ColorPresetData.DataList[index].OutLineColor = partsColor;
                            }
                            else if (type == MaidParts.PARTS_COLOR.SKIN || type == MaidParts.PARTS_COLOR.SKIN_OUTLINE)
                            {
                                partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN);
                                partsColor.m_bUse = true;
                                ColorPresetData.DataList[index].PartsColor = partsColor;

                                partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN_OUTLINE);
                                partsColor.m_bUse = true;
                                ColorPresetData.DataList[index].OutLineColor = partsColor;
                            }
                            else
                            {
                                partsColor = SceneEdit.Instance.EditMaid.Parts.GetPartsColor(type);
                                partsColor.m_bUse = true;
                                ColorPresetData.DataList[index].PartsColor = partsColor;
                                ColorPresetData.DataList[index].OutLineColor = partsColor;
                            }

                            // Written to file before SetContent reloads it.
                            ColorPresetData.Save();

                            // 再描画
                            SetContent(type, mode);
                        });
                        break;

                    default: break;
                }
            }
        }

        private void OnClickSave(
            MaidParts.PARTS_COLOR type
            )
        {
            // The list is rebuilt in save mode only when Select returns true for the save button.
            if (_selectHolderMode.Select(_buttonSave, b => _buttonSave.IsSelected = b))
            {
                SetContent(type, PresetMode.SAVE_MODE);
            }
        }

        private void OnClickLoad(
            MaidParts.PARTS_COLOR type
            )
        {
            // Same check as OnClickSave, for the load button.
            if (_selectHolderMode.Select(_buttonLoad, b => _buttonLoad.IsSelected = b))
            {
                SetContent(type, PresetMode.LOAD_MODE);
            }
        }

        private void OnClickDelete(
            MaidParts.PARTS_COLOR type
            )
        {
            // Same check as OnClickSave, for the delete button.
            if (_selectHolderMode.Select(_buttonDelete, b => _buttonDelete.IsSelected = b))
            {
                SetContent(type, PresetMode.DELETE_MODE);
            }
        }
    }
}
