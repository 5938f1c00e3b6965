/*
 * Drives the scene editor's part-customize panel. Open(MPN) picks a mode from the slot: hair
 * length sliders, hair with attach points plus lengths, sub-prop opacity, or attach-point
 * position, rotation and scale. It then fills the matching windows. Each Set method destroys
 * earlier cloned rows, clones a hidden prefab per entry, and binds closures that write to the
 * maid's body through SceneEdit.Instance, reading current values back before each write. Buttons,
 * sliders and both handles are shared by all modes, so each build clears or replaces their
 * listeners first. Two selection groups and nowHandle carry state between calls.
 */
using rentara;
using SCENE_EDIT.CUSTOM_PARTS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SCENE_EDIT
{
    public class SceneEditPartsCustomWindow : FadePanelBase
    {
        /// <summary>
        /// Chooses which of the two handle objects is active while attach points are edited; the
        /// handle-change button flips between the two values.
        /// </summary>
        public enum HandleType
        {
            POSITION,
            ROTATION,
        }

        /// <summary>
        /// Set to POSITION only in Awake, so the handle mode picked by the user carries over when
        /// the panel is closed and opened again.
        /// </summary>
        HandleType nowHandle;

        [Header("Path : RightSystem/OK")]
        [SerializeField]
        ButtonSelectSystem m_buttonOK = null;
        const string ButtonOKFindPath = "RightSystem/OK";

        [Header("Path : RightSystem/Reset")]
        [SerializeField]
        ButtonSelectSystem m_buttonReset = null;
        const string ButtonResetFindPath = "RightSystem/Reset";

        [Header("Path : LeftSystem/HandleChange")]
        [SerializeField]
        ButtonSelectSystem m_buttonHandleChange = null;
        const string ButtonHandleChangeFindPath = "LeftSystem/HandleChange";

        [Header("Path : LeftSystem/PositionAndScale")]
        [SerializeField]
        ButtonSelectSystem m_buttonPositionScale = null;
        const string ButtonPositionScaleFindPath = "LeftSystem/PositionAndScale";

        [Header("Path : LeftSystem/Length")]
        [SerializeField]
        ButtonSelectSystem m_buttonLength = null;
        const string ButtonLengthFindPath = "LeftSystem/Length";



        [Header("Path : EditPointWindow")]
        [SerializeField]
        FadePanel m_editPointWindow = null;
        const string EditPointWindowFindPath = "EditPointWindow";

        [Header("Path : EditPointWindow/SizeSlider")]
        [SerializeField]
        FadePanel m_sliderSizeGroup = null;
        const string SizeSliderWindowFindPath = "EditPointWindow/SizeSlider";

        [Header("Path : EditPointWindow/SizeSlider/Slider")]
        [SerializeField]
        Slider m_sliderSize = null;
        const string SizeSliderFindPath = "EditPointWindow/SizeSlider/Slider";


        [Header("Path : EditPointWindow/ColorSlider")]
        [SerializeField]
        FadePanel m_sliderColorGroup = null;
        const string ColorSliderWindowFindPath = "EditPointWindow/ColorSlider";

        [Header("Path : EditPointWindow/ColorSlider/Slider")]
        [SerializeField]
        Slider m_sliderColor = null;
        const string ColorSliderFindPath = "EditPointWindow/ColorSlider/Slider";

        [Header("Path : EditPointWindow/ColorSlider/ItemName")]
        [SerializeField]
        Text m_subPropItemName = null;
        const string SubPropItemNameFindPath = "EditPointWindow/ColorSlider/ItemName";


        [Header("Path : EditPointWindow/GridEditPoint")]
        [SerializeField]
        GridLayoutGroup m_gridEditPoint = null;
        const string GridEditPointFindPath = "EditPointWindow/GridEditPoint";

        [Header("Path : EditPointWindow/GridEditPoint/EditPointButton")]
        [SerializeField]
        SceneEditPartsCustomEditPointContentButton m_editPointButtonPrefab = null;
        const string EditPointButtonPrefabFindPath = "EditPointWindow/GridEditPoint/EditPointButton";

        [Header("Path : LengthWindow")]
        [SerializeField]
        FadePanel m_lengthSliderWindow = null;
        const string LengthWindowFindPath = "LengthWindow";



        [Header("Path : LengthWindow/LengthSliders")]
        [SerializeField]
        VerticalLayoutGroup m_gridLengthSliders = null;
        const string GridLengthSlidersFindPath = "LengthWindow/LengthSliders";

        [Header("Path : LengthWindow/CenterLine")]
        [SerializeField]
        Image m_imageCenterLine = null;
        const string CenterLineFindPath = "LengthWindow/CenterLine";

        [Header("Path : LengthWindow/LengthSliders/CustomPartsLengthSlider")]
        [SerializeField]
        CustomPartsLengthSlider m_lengthSliderPrefab = null;
        const string LengthSliderPrefabFindPath = "LengthWindow/LengthSliders/CustomPartsLengthSlider";

        [Header("手動で入れてね")]
        [SerializeField]
        XYZPositionHandle m_positionHandle = null;
        [Header("手動で入れてね")]
        [SerializeField]
        XYZRotationHandle m_rotationHandle = null;
        /// <summary>
        /// Selection group with capacity 1 shared by the Length and PositionAndScale mode buttons;
        /// each Select call is given a setter for that button's IsSelected flag.
        /// </summary>
        ObjectSelectGroup _selectHolderPositionScaleOrLength = new ObjectSelectGroup(1);
        /// <summary>
        /// Selection group with capacity 1 for the cloned edit-point and sub-prop buttons; their
        /// click handlers act only when Select returns true.
        /// </summary>
        ObjectSelectGroup _selectHolderEditButton = new ObjectSelectGroup(1);
        protected override void Awake()
        {
            base.Awake();
 
            nowHandle = HandleType.POSITION;
            _selectHolderPositionScaleOrLength.Reset();
            _selectHolderEditButton.Reset();


            // The OK action makes the maid process props, turns animation back on, reopens the
            // edit window and main menu with a 0.25-second fade, clears the parts-custom flag and
            // fades this panel out.
            if (m_buttonOK != null)
                m_buttonOK.Button.onClick.AddListener(() =>
                {
                    SceneEdit.Instance.EditMaid.AllProcProp();
                    SceneEdit.Instance.EditMaid.SetAnimationEnabled(true);
                    SceneEdit.Instance.EditWindow.Open(0.25f);
                    SceneEdit.Instance.MainMenuUI.Open(0.25f);
                    SceneEdit.Instance.EditMenuUI.IsPartsCustom = false;
                    Close(0.25f);
                });
            // Both handles start hidden; they are shown only after an attach-point list has been
            // built.
            m_positionHandle.gameObject.SetActive(false);
            m_rotationHandle.gameObject.SetActive(false);
        }

        void Start()
        {
            // Hides the templates so only clones appear in the grids.
            m_editPointButtonPrefab.gameObject.SetActive(false);
            m_lengthSliderPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Prepares the panel for a fresh Open(MPN). It clears both selection groups and shows all
        /// three left-side buttons again, since a previous mode may have hidden them. Their click
        /// listeners are stripped because each mode rebinds them.
        /// </summary>
        protected override void OpenInitialize()
        {
            base.OpenInitialize();

            _selectHolderPositionScaleOrLength.Reset();
            _selectHolderEditButton.Reset();

            m_buttonLength.gameObject.SetActive(true);
            m_buttonPositionScale.gameObject.SetActive(true);
            m_buttonHandleChange.gameObject.SetActive(true);
            m_buttonReset.Button.onClick.RemoveAllListeners();
            m_buttonLength.Button.onClick.RemoveAllListeners();
            m_buttonPositionScale.Button.onClick.RemoveAllListeners();
            m_buttonHandleChange.Button.onClick.RemoveAllListeners();

            // SetLengthSlider and SetSubPropEditPoint turn this off, so it is turned back on for
            // every open.
            m_buttonHandleChange.Button.interactable = true;

            // Replacing the whole event drops every listener added to OK while the last part was
            // edited, such as the handle-hiding ones, and the standard OK action is then added
            // once.
            m_buttonOK.Button.onClick = new Button.ButtonClickedEvent();
            m_buttonOK.Button.onClick.AddListener(() =>
            {
                SceneEdit.Instance.EditMaid.AllProcProp();
                SceneEdit.Instance.EditMaid.SetAnimationEnabled(true);
                SceneEdit.Instance.EditWindow.Open(0.25f);
                SceneEdit.Instance.MainMenuUI.Open(0.25f);
                SceneEdit.Instance.EditMenuUI.IsPartsCustom = false;
                Close(0.25f);
            });

            // Keeps only the hidden prefabs, so the sliders and edit points of a previous part never
            // stay alongside the new ones.
            m_gridLengthSliders.transform.DestroyFindAllChild((element) => element != m_lengthSliderPrefab.transform);
            m_gridEditPoint.transform.DestroyFindAllChild((element) => element != m_editPointButtonPrefab.transform);
        }

        /// <summary>
        /// Clears both selection groups and the two mode-button highlights, and hides the handles
        /// so they don't stay in the scene after the panel is gone.
        /// </summary>
        protected override void CloseFinalize()
        {
            base.CloseFinalize();

            _selectHolderPositionScaleOrLength.Reset();
            _selectHolderEditButton.Reset();
            m_buttonLength.IsSelected = false;
            m_buttonPositionScale.IsSelected = false;

            m_positionHandle.gameObject.SetActive(false);
            m_rotationHandle.gameObject.SetActive(false);
        }
  
        /// <summary>
        /// Shows the panel for one slot and builds the editor that fits it. If the panel is already
        /// open, it is closed and reopened with the fast variants instead of the 0.25-second fade.
        /// The empty collections are replaced inside the switch wherever a mode needs them.
        /// </summary>
        public void Open(MPN mpn)
        {
            if (State == PanelState.Open)
            {
                CloseFast(); OpenFast();
            }
            else
            {
                Open(0.25f);
            }

            var lengthDic = new Dictionary<string, TBodySkin.HairLengthCtrl.HairLength>();
            var attachList = new List<KeyValuePair<TBody.SlotID, string>>();

            SceneEdit.Instance.LookToMpn(mpn, 0.5f);

            switch (mpn)
            {
                // Modes hairf, hairr and hairs get length sliders only; the handle and
                // position/scale buttons are hidden and Length is marked selected.
                case MPN.hairf:
                case MPN.hairr:
                case MPN.hairs:
                    //長さ調整だけ
                    m_lengthSliderWindow.Open(0.25f);
                    m_editPointWindow.Close(0.25f);
                    m_sliderSizeGroup.Open(0.25f);
                    m_sliderColorGroup.Close(0.25f);
                    lengthDic = SceneEdit.Instance.EditMaid.body0.GetHairLengthListFromMPN(mpn);
                    SetLengthSlider(mpn, lengthDic);
                    m_buttonHandleChange.gameObject.SetActive(false);
                    m_buttonPositionScale.gameObject.SetActive(false);
                    _selectHolderPositionScaleOrLength.Select(m_buttonLength, (b) => m_buttonLength.IsSelected = b);
                    break;
                // Order matters here: SetLengthSlider disables the handle-change button and
                // enables animation, then SetBodyEditPoint re-enables the button and disables
                // animation, so attach-point editing wins while the length sliders stay built for
                // the Length button.
                case MPN.hairt:
                case MPN.hairaho:
                    //アタッチポイントもある
                    m_editPointWindow.Open(0.25f);
                    m_lengthSliderWindow.Close(0.25f);
                    m_sliderSizeGroup.Open(0.25f);
                    m_sliderColorGroup.Close(0.25f);
                    attachList = SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN(mpn);
                    lengthDic = SceneEdit.Instance.EditMaid.body0.GetHairLengthListFromMPN(mpn);
                    SetLengthSlider(mpn, lengthDic);
                    SetBodyEditPoint(mpn, attachList);
                    _selectHolderPositionScaleOrLength.Select(m_buttonPositionScale, (b) => m_buttonPositionScale.IsSelected = b);
                    break;
                // For acctatoo, hokuro and mayu only the opacity slider group is shown, and no
                // mode is selected in the position/length group.
                case MPN.acctatoo:
                case MPN.hokuro:
                case MPN.mayu:
                    //色変更だけ
                    m_editPointWindow.Open(0.25f);
                    m_lengthSliderWindow.Close(0.25f);
                    m_sliderSizeGroup.Close(0.25f);
                    m_sliderColorGroup.Open(0.25f);
                    m_buttonLength.gameObject.SetActive(false);
                    m_buttonPositionScale.gameObject.SetActive(false);
                    m_buttonHandleChange.gameObject.SetActive(false);
                    // Opacity mode hides all three mode buttons. If no sub prop exists, the grid
                    // stays empty and nothing is bound.
                    SetSubPropEditPoint(mpn);
                    break;
                // Any other slot gets attach-point editing with the size slider; the Length button
                // is hidden because these slots have no length list here.
                default:
                    //サイズ調整
                    m_editPointWindow.Open(0.25f);
                    m_lengthSliderWindow.Close(0.25f);
                    m_sliderSizeGroup.Open(0.25f);
                    m_sliderColorGroup.Close(0.25f);
                    attachList = SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN(mpn);
                    SetPartsEditPoint(mpn, attachList);
                    m_buttonLength.gameObject.SetActive(false);
                    _selectHolderPositionScaleOrLength.Select(m_buttonPositionScale, (b) => m_buttonPositionScale.IsSelected = b);
                    break;
            }
        }

        /// <summary>
        /// Returns the same label for all five hair slots and an empty string for anything else, in
        /// which case the rows of a multi-row list show only their number.
        /// </summary>
        string GetHairSliderLabel(MPN mpn)
        {
            switch (mpn)
            {
                case MPN.hairf:
                    return "長さ";
                case MPN.hairr:
                    return "長さ";
                case MPN.hairs:
                    return "長さ";
                case MPN.hairt:
                    return "長さ";
                case MPN.hairaho:
                    return "長さ";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds one slider per entry of lengthDic and returns whether any were built. A null or
        /// empty dictionary hides the Length button and returns false without touching the existing
        /// rows. Otherwise it hides both handles, disables handle switching and turns animation on
        /// before cloning rows.
        /// </summary>
        bool SetLengthSlider(MPN mpn, Dictionary<string, TBodySkin.HairLengthCtrl.HairLength> lengthDic)
        {
            if (lengthDic == null)
            {
                m_buttonLength.gameObject.SetActive(false);
                return false;
            }

            if (lengthDic.Count <= 0)
            {
                m_buttonLength.gameObject.SetActive(false);
                return false;
            }

            m_positionHandle.gameObject.SetActive(false);
            m_rotationHandle.gameObject.SetActive(false);

            m_buttonHandleChange.Button.interactable = false;

            SceneEdit.Instance.EditMaid.SetAnimationEnabled(true);

            m_gridLengthSliders.transform.DestroyFindAllChild((element) => element != m_lengthSliderPrefab.transform);

            // Reset is cleared once and then given one listener per row in the loop, so a single
            // Reset click restores every length row together.
            m_buttonReset.Button.onClick.RemoveAllListeners();

            int i = 1;
            foreach (var pair in lengthDic)
            {
                var lengthSlider = Object.Instantiate(m_lengthSliderPrefab, m_gridLengthSliders.transform);
                lengthSlider.gameObject.SetActive(true);

                string label = GetHairSliderLabel(mpn);
                // Worked example: a single entry shows the bare label; three entries show the
                // label followed by 1, 2 and 3.
                if (lengthDic.Count == 1)
                {
                    lengthSlider.Label.text = label;
                }
                else
                {
                    lengthSlider.Label.text = label + i.ToString();
                }

                // The slider runs in percent of the stored rate, so a rate of 0.35 shows as 35.
                lengthSlider.Slider.value = pair.Value.GetLengthRate() * 100f;
                // After a change the rate is set and blended, then read back into the slider. If a
                // value of 60 is stored as something else, the slider shows the stored figure
                // rather than 60.
                lengthSlider.Slider.onValueChanged.SetListener((float v) =>
                {
                    pair.Value.SetLengthRate(v / 100f);
                    SceneEdit.Instance.EditMaid.body0.HairLengthBlend();
                    lengthSlider.Slider.value = pair.Value.GetLengthRate() * 100f;
                });

                // The baseline is captured when the rows are built. Clicking Length rebuilds them,
                // so Reset then returns to the values present at that click.
                var defaultRate = pair.Value.GetLengthRate() * 100f;
                UnityAction resetHairLength = () =>
                {
                    pair.Value.SetLengthRate(defaultRate / 100f);
                    SceneEdit.Instance.EditMaid.body0.HairLengthBlend();
                    lengthSlider.Slider.value = pair.Value.GetLengthRate() * 100f;
                };
                m_buttonReset.Button.onClick.RemoveListener(resetHairLength);
                m_buttonReset.Button.onClick.AddListener(resetHairLength);

                i++;
            }

            // i starts at 1 and rises once per entry, ending at count + 1. The center line
            // therefore shows only for two or more rows: two entries give i = 3, one entry gives i
            // = 2.
            m_imageCenterLine.gameObject.SetActive(i > 2);

            m_buttonLength.gameObject.SetActive(true);

            // Selecting Length swaps the edit-point window for the length window and rebuilds from
            // a fresh list, so the rows reflect the body's current rates.
            m_buttonLength.Button.onClick.SetListener(() =>
            {
                if (_selectHolderPositionScaleOrLength.Select(m_buttonLength, (b) => m_buttonLength.IsSelected = b))
                {
                    m_editPointWindow.Close(0.25f);
                    m_lengthSliderWindow.Open(0.25f);
                    SetLengthSlider(mpn, SceneEdit.Instance.EditMaid.body0.GetHairLengthListFromMPN(mpn));
                }
            });

            return true;
        }

        /// <summary>
        /// Builds one numbered button per attach point and returns whether any exist. A null or
        /// empty list hides the position/scale and handle-change buttons and returns false.
        /// Otherwise handle callbacks and size listeners are cleared before new ones are bound, and
        /// animation is turned off while points are edited.
        /// </summary>
        bool SetBodyEditPoint(MPN mpn, List<KeyValuePair<TBody.SlotID, string>> attachList)
        {
            // These locals are shared by every closure built in this call, but each closure fills
            // them from GetAttachPointWorld before use, so no value carries over from one call to
            // the next.
            Vector3 pos;
            Quaternion rot;
            Vector3 scale;

            if (attachList == null)
            {
                m_buttonPositionScale.gameObject.SetActive(false);
                m_buttonHandleChange.gameObject.SetActive(false);
                return false;
            }

            if (attachList.Count <= 0)
            {
                m_buttonPositionScale.gameObject.SetActive(false);
                m_buttonHandleChange.gameObject.SetActive(false);
                return false;
            }

            m_positionHandle.OnHandleMove = null;
            m_rotationHandle.OnHandleMove = null;
            m_buttonHandleChange.Button.interactable = true;

            m_gridEditPoint.transform.DestroyFindAllChild((element) => element != m_editPointButtonPrefab.transform);

            m_sliderSize.onValueChanged.RemoveAllListeners();

            SceneEdit.Instance.EditMaid.SetAnimationEnabled(false);

            int index = 1;
            foreach (var attach in attachList)
            {
                SceneEditPartsCustomEditPointContentButton mgr = Object.Instantiate<SceneEditPartsCustomEditPointContentButton>(m_editPointButtonPrefab, m_gridEditPoint.transform);
                mgr.gameObject.SetActive(true);

                mgr.Label.fontSize = 42;

                mgr.Label.text = index.ToString();

                // Makes this attach point the target of the size slider, both handles and Reset.
                // Old bindings are cleared first, so only the chosen point reacts. The slider and
                // handles are then seeded from the point's current world values before their
                // listeners are attached.
                UnityAction onClickEditPointButton = () =>
                {
                    m_sliderSize.onValueChanged.RemoveAllListeners();
                    m_positionHandle.OnHandleMove = null;
                    m_rotationHandle.OnHandleMove = null;

                    SceneEdit.Instance.EditMaid.body0.SetEnableAttachPointEdit(true, attach.Key, attach.Value);
                    SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out pos, out rot, out scale);
                    // The slider shows scale.x only, and any change writes the same value to all
                    // three axes; a point scaled (1, 2, 1) becomes (1.5, 1.5, 1.5) when the slider
                    // moves to 1.5.
                    m_sliderSize.value = scale.x;
                    m_positionHandle.target = pos;
                    m_rotationHandle.TargetSet(pos, rot);
                    m_sliderSize.onValueChanged.SetListener((float v) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out pos, out rot, out scale);
                        scale = new Vector3(v, v, v);
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, pos, rot, scale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                    });
                    m_positionHandle.OnHandleMove = (vec) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out pos, out rot, out scale);
                        pos = vec;
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, pos, rot, scale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                        // Moving the position handle drags the rotation handle along so both
                        // gizmos stay on the same point when the mode is switched.
                        m_rotationHandle.transform.position = vec;
                    };
                    m_rotationHandle.OnHandleMove = (rotate) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out pos, out rot, out scale);
                        rot = rotate;
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, pos, rot, scale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                    };
                    // Reset restores the attach point, then reads it back to resync the slider and
                    // both handles with the restored values.
                    m_buttonReset.Button.onClick.SetListener(() =>
                    {
                        SceneEdit.Instance.EditMaid.body0.ResetAttachPoint(attach.Key, attach.Value);
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out pos, out rot, out scale);
                        m_sliderSize.value = scale.x;
                        m_positionHandle.target = pos;
                        m_rotationHandle.TargetSet(pos, rot);

                        SceneEdit.Instance.EditMaid.AllProcProp();
                    });
                };

                mgr.Button.onClick.SetListener(() =>
                {
                    if (_selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b))
                    {
                        onClickEditPointButton.Invoke();
                    }
                });

                // The first point is selected and bound as the list is built, so a target is
                // active without a click.
                if (index == 1)
                {
                    _selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b);
                    onClickEditPointButton.Invoke();
                }

                index++;
            }

            // Shows the handle matching nowHandle, which may still hold the mode chosen during an
            // earlier edit.
            if (nowHandle == HandleType.POSITION)
            {
                m_positionHandle.gameObject.SetActive(true);
                m_rotationHandle.gameObject.SetActive(false);
            }
            else
            {
                m_positionHandle.gameObject.SetActive(false);
                m_rotationHandle.gameObject.SetActive(true);
            }
            m_buttonHandleChange.Button.onClick.SetListener(() =>
            {
                nowHandle = nowHandle == HandleType.POSITION ? HandleType.ROTATION : HandleType.POSITION;

                if (nowHandle == HandleType.POSITION)
                {
                    m_positionHandle.gameObject.SetActive(true);
                    m_rotationHandle.gameObject.SetActive(false);
                }
                else
                {
                    m_positionHandle.gameObject.SetActive(false);
                    m_rotationHandle.gameObject.SetActive(true);
                }
            });

            m_buttonPositionScale.gameObject.SetActive(true);
            m_buttonHandleChange.gameObject.SetActive(true);
            m_buttonPositionScale.Button.onClick.SetListener(() =>
            {
                if (_selectHolderPositionScaleOrLength.Select(m_buttonPositionScale, (b) => m_buttonPositionScale.IsSelected = b))
                {
                    m_editPointWindow.Open(0.25f);
                    m_lengthSliderWindow.Close(0.25f);
                    SetBodyEditPoint(mpn, SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN(mpn));
                }
            });

            // Added to the replaceable OK event, so every rebuild appends another handle-hiding
            // listener until OpenInitialize replaces the event.
            m_buttonOK.Button.onClick.AddListener(() =>
            {
                m_positionHandle.gameObject.SetActive(false);
                m_rotationHandle.gameObject.SetActive(false);
            });

            return true;
        }

        /// <summary>
        /// Builds attach-point buttons for non-hair parts in the same way as SetBodyEditPoint, with
        /// the same null and empty handling. Here each closure declares its own out variables, and
        /// a button click processes props before rebinding. Reselecting position/scale rebuilds
        /// through SetBodyEditPoint.
        /// </summary>
        bool SetPartsEditPoint(MPN mpn, List<KeyValuePair<TBody.SlotID, string>> attachList)
        {
            if (attachList == null)
            {
                m_buttonPositionScale.gameObject.SetActive(false);
                m_buttonHandleChange.gameObject.SetActive(false);
                return false;
            }

            if (attachList.Count <= 0)
            {
                m_buttonPositionScale.gameObject.SetActive(false);
                m_buttonHandleChange.gameObject.SetActive(false);
                return false;
            }

            m_positionHandle.OnHandleMove = null;
            m_rotationHandle.OnHandleMove = null;
            m_buttonHandleChange.Button.interactable = true;

            m_gridEditPoint.transform.DestroyFindAllChild((element) => element != m_editPointButtonPrefab.transform);

            m_sliderSize.onValueChanged.RemoveAllListeners();

            SceneEdit.Instance.EditMaid.SetAnimationEnabled(false);

            int index = 1;
            foreach (var attach in attachList)
            {
                SceneEditPartsCustomEditPointContentButton mgr = Object.Instantiate<SceneEditPartsCustomEditPointContentButton>(m_editPointButtonPrefab, m_gridEditPoint.transform);
                mgr.gameObject.SetActive(true);

                mgr.Label.fontSize = 42;

                mgr.Label.text = index.ToString();

                UnityAction onClickEditPointButton = () =>
                {
                    m_sliderSize.onValueChanged.RemoveAllListeners();
                    m_positionHandle.OnHandleMove = null;
                    m_rotationHandle.OnHandleMove = null;

                    SceneEdit.Instance.EditMaid.body0.SetEnableAttachPointEdit(true, attach.Key, attach.Value);
                    // Seeds the size slider from scale.x and both handles from the point's world
                    // position and rotation before listeners are attached.
                    SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out Vector3 pos, out Quaternion rot, out Vector3 scale);
                    m_sliderSize.value = scale.x;
                    m_positionHandle.target = pos;
                    m_rotationHandle.TargetSet(pos, rot);
                    // Writes the slider value to all three scale axes, keeping the point's current
                    // position and rotation.
                    m_sliderSize.onValueChanged.SetListener((float v) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out Vector3 sliderPos, out Quaternion sliderRot, out Vector3 sliderScale);
                        sliderScale = new Vector3(v, v, v);
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, sliderPos, sliderRot, sliderScale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                    });
                    // Moves the point and keeps the rotation handle on it.
                    m_positionHandle.OnHandleMove = (vec) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out Vector3 movePos, out Quaternion moveRot, out Vector3 moveScale);
                        movePos = vec;
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, movePos, moveRot, moveScale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                        m_rotationHandle.transform.position = vec;
                    };
                    m_rotationHandle.OnHandleMove = (rotate) => {
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out Vector3 rotatePos, out Quaternion rotateRot, out Vector3 rotateScale);
                        rotateRot = rotate;
                        SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(attach.Key, attach.Value, rotatePos, rotateRot, rotateScale);
                        SceneEdit.Instance.EditMaid.AllProcProp();
                    };
                    // Reset restores the point and resyncs the slider and handles from its
                    // restored state.
                    m_buttonReset.Button.onClick.SetListener(() =>
                    {
                        SceneEdit.Instance.EditMaid.body0.ResetAttachPoint(attach.Key, attach.Value);
                        SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(attach.Key, attach.Value, out Vector3 resetPos, out Quaternion resetRot, out Vector3 resetScale);
                        m_sliderSize.value = resetScale.x;
                        m_positionHandle.target = resetPos;
                        m_rotationHandle.TargetSet(resetPos, resetRot);

                        SceneEdit.Instance.EditMaid.AllProcProp();
                    });
                };

                mgr.Button.onClick.SetListener(() => {
                    if (_selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b))
                    {
                        // Props are processed before the new point is bound, so the part is
                        // refreshed before its values are read.
                        SceneEdit.Instance.EditMaid.AllProcProp();
                        onClickEditPointButton.Invoke();
                    }
                });

                // The first attach point is bound at build time.
                if (index == 1)
                {
                    _selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b);
                    onClickEditPointButton.Invoke();
                }

                index++;
            }

            if (nowHandle == HandleType.POSITION)
            {
                m_positionHandle.gameObject.SetActive(true);
                m_rotationHandle.gameObject.SetActive(false);
            }
            else
            {
                m_positionHandle.gameObject.SetActive(false);
                m_rotationHandle.gameObject.SetActive(true);
            }
            m_buttonHandleChange.Button.onClick.SetListener(() =>
            {
                nowHandle = nowHandle == HandleType.POSITION ? HandleType.ROTATION : HandleType.POSITION;

                if (nowHandle == HandleType.POSITION)
                {
                    m_positionHandle.gameObject.SetActive(true);
                    m_rotationHandle.gameObject.SetActive(false);
                }
                else
                {
                    m_positionHandle.gameObject.SetActive(false);
                    m_rotationHandle.gameObject.SetActive(true);
                }
            });

            m_buttonPositionScale.gameObject.SetActive(true);
            m_buttonHandleChange.gameObject.SetActive(true);
            // Reselecting this mode rebuilds from a fresh attach list through SetBodyEditPoint.
            m_buttonPositionScale.Button.onClick.SetListener(() =>
            {
                if (_selectHolderPositionScaleOrLength.Select(m_buttonPositionScale, (b) => m_buttonPositionScale.IsSelected = b))
                {
                    m_editPointWindow.Open(0.25f);
                    m_lengthSliderWindow.Close(0.25f);
                    SetBodyEditPoint(mpn, SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN(mpn));
                }
            });

            m_buttonOK.Button.onClick.AddListener(() =>
            {
                m_positionHandle.gameObject.SetActive(false);
                m_rotationHandle.gameObject.SetActive(false);
            });

            return true;
        }

        /// <summary>
        /// Builds one thumbnail per sub prop of the slot and binds the opacity slider to the one
        /// that is picked. Returns false, leaving the grid and bindings unchanged, when no index
        /// below SubPropMax yields a prop.
        /// </summary>
        bool SetSubPropEditPoint(MPN mpn)
        {
            // Maps each found prop to its index, which SubPropAlpha needs; the prop itself
            // supplies the file name and current alpha.
            Dictionary<SubProp, int> subPropList = new Dictionary<SubProp, int>();
            for (int i = 0; i < SceneEdit.Instance.SubPropMax; i++)
            {
                var prop = SceneEdit.Instance.EditMaid.GetSubProp(mpn, i);
                if (prop != null)
                    subPropList.Add(prop, i);
            }

            if (subPropList.Count <= 0)
                return false;

            m_positionHandle.gameObject.SetActive(false);
            m_rotationHandle.gameObject.SetActive(false);
            m_buttonHandleChange.Button.interactable = false;

            m_gridEditPoint.transform.DestroyFindAllChild((element) => element != m_editPointButtonPrefab.transform);

            m_sliderColor.onValueChanged.RemoveAllListeners();

            int index = 1;
            foreach (var subPropPair in subPropList)
            {
                SceneEditPartsCustomEditPointContentButton mgr = Object.Instantiate<SceneEditPartsCustomEditPointContentButton>(m_editPointButtonPrefab, m_gridEditPoint.transform);
                mgr.gameObject.SetActive(true);

                mgr.Label.text = string.Empty;
                // The lowercased file name must be a key in ItemFileNameDic; the indexer is used
                // both for the icon here and for the item name on click.
                mgr.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture(EditMenuItemData.ItemFileNameDic[subPropPair.Key.strFileName.ToLower()].IconFileName);

                UnityAction onClickEditPointButton = () =>
                {
                    m_subPropItemName.text = EditMenuItemData.ItemFileNameDic[subPropPair.Key.strFileName.ToLower()].ItemName;

                    m_sliderColor.onValueChanged.RemoveAllListeners();
                    // The slider is seeded from the prop's fTexMulAlpha after listeners are
                    // cleared, so seeding does not write back to the maid.
                    m_sliderColor.value = subPropPair.Key.fTexMulAlpha;
                    m_sliderColor.onValueChanged.SetListener((float v) => {
                        SceneEdit.Instance.EditMaid.SubPropAlpha(mpn, subPropPair.Value, v);
                        SceneEdit.Instance.EditMaid.body0.MulTexProc();
                    });
                    // Captured at each selection, so Reset returns to the alpha held when the
                    // thumbnail was last chosen: picked at 0.8 and slid to 0.3, Reset gives 0.8.
                    var defaultAlpha = subPropPair.Key.fTexMulAlpha;
                    m_buttonReset.Button.onClick.SetListener(() =>
                    {
                        SceneEdit.Instance.EditMaid.SubPropAlpha(mpn, subPropPair.Value, defaultAlpha);
                        SceneEdit.Instance.EditMaid.body0.MulTexProc();
                        m_sliderColor.value = defaultAlpha;
                    });
                };

                mgr.Button.onClick.SetListener(() => {
                    if (_selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b))
                    {
                        onClickEditPointButton.Invoke();
                    }
                });

                // The first sub prop is selected and bound so the slider has a target at once.
                if (index == 1)
                {
                    _selectHolderEditButton.Select(mgr, (b) => mgr.IsSelected = b);
                    onClickEditPointButton.Invoke();
                }

                ++index;
            }

            return true;
        }

        /// <summary>
        /// Empty; OK is wired through the listeners in Awake and OpenInitialize.
        /// </summary>
        void OnClickOK()
        {

        }

        /// <summary>
        /// Empty; each mode binds Reset itself.
        /// </summary>
        void OnClickReset()
        {

        }

        /// <summary>
        /// Empty; the handle-change action is bound inside the attach-point builders.
        /// </summary>
        void OnClickHandleChange()
        {

        }

        /// <summary>
        /// Empty; the position/scale action is bound inside the attach-point builders.
        /// </summary>
        void OnClickPositionScale()
        {

        }

        /// <summary>
        /// Empty; the Length action is bound inside SetLengthSlider.
        /// </summary>
        void OnClickLength()
        {

        }

    }
}
