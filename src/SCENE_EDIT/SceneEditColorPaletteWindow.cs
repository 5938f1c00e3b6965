/*
 * Lets the user edit the main, shadow and outline colors of one part of the edited maid, writing
 * directly into SceneEdit.Instance.EditMaid.Parts. ColorPaletteShow records the requested part in
 * EditPartsType, opens the window and enters main-color mode. Each mode button sets m_colorMode
 * and loads the stored values into the hue slider, color picker, contrast slider and shadow-rate
 * slider. Slider and picker changes then read the part's color, patch the field for the current
 * mode, store it back and call AllProcProp. GetEditPartsColorType turns the requested part plus
 * the current mode and eye selection into the slot that is actually read and written.
 */
using UnityEngine;
using UnityEngine.UI;
using rentara;

namespace SCENE_EDIT
{
    public class SceneEditColorPaletteWindow : FadePanelBase
    {
        #region Constants

        /// <summary>
        /// Same slider ranges as HueColorMgr, with brightness running to twice the others.
        /// </summary>
        public const int HUE_MAX = 255;
        public const int CHROMA_MAX = 255;
        public const int BRIGHTNESS_MAX = 255 * 2;
        public const int CONTRAST_MAX = 200;
        public const int SHADOW_RATE_MAX = 255;

        #endregion

        /// <summary>
        /// Selects which fields the controls edit. ShadowColor uses the m_nShadow* fields and the
        /// other two modes use the m_nMain* fields; OutlineColor also switches hair and skin to
        /// their outline slots.
        /// </summary>
        public enum PartsColorMode
        {
            MainColor,
            ShadowColor,
            OutlineColor,
        }

        /// <summary>
        /// Eye slot selection. LR edits EYE_L and copies each write to EYE_R.
        /// </summary>
        public enum EyeColorType
        {
            L,
            R,
            LR,
        }

        #region SerializeField

        [Header("Path : ColorPalette/Buttons/OK")]
        [SerializeField]
        private ButtonSelectSystem m_buttonOK = null;
        private const string ButtonOKFindPath = "ColorPalette/Buttons/OK";

        [Header("Path : ColorPalette/Buttons/MainColor")]
        [SerializeField]
        private ButtonSelectSystem m_buttonMainColor = null;
        private const string ButtonMainColorFindPath = "ColorPalette/Buttons/MainColor";

        [Header("Path : ColorPalette/Buttons/ShadowColor")]
        [SerializeField]
        private ButtonSelectSystem m_buttonShadowColor = null;
        private const string ButtonShadowColorFindPath = "ColorPalette/Buttons/ShadowColor";

        [Header("Path : ColorPalette/Buttons/OutlineColor")]
        [SerializeField]
        private ButtonSelectSystem m_buttonOutlineColor = null;
        private const string ButtonOutlineColorFindPath = "ColorPalette/Buttons/OutlineColor";

        [Header("Path : ColorPalette/Buttons/Preset")]
        [SerializeField]
        private ButtonSelectSystem m_buttonPreset = null;
        private const string ButtonPresetFindPath = "ColorPalette/Buttons/Preset";

        /// <summary>
        /// Current editing mode. AttachSliders and the Set*Color methods read it directly or
        /// through GetEditPartsColorType, so it must be set before they run.
        /// </summary>
        private PartsColorMode m_colorMode;

        [Header("Path : ColorPalette/InfinityColorWindow")]
        [SerializeField]
        private FadePanel m_infinityColorWindow = null;
        private const string InfinityColorWindowFindPath = "ColorPalette/InfinityColorWindow";

        [Header("Path : ColorPalette/InfinityColorWindow/Hue")]
        [SerializeField]
        private Slider m_hueSlider = null;
        private const string HueSliderFindPath = "ColorPalette/InfinityColorWindow/Hue";

        [Header("Path : ColorPalette/InfinityColorWindow/ColorPicker")]
        [SerializeField]
        private EditColorPicker m_colorPicker = null;
        private const string ColorPickerFindPath = "ColorPalette/InfinityColorWindow/ColorPicker";

        [Header("Path : ColorPalette/InfinityColorWindow/Contrast/Slider")]
        [SerializeField]
        private Slider m_contrastSlider = null;
        private const string ContrastSliderFindPath = "ColorPalette/InfinityColorWindow/Contrast/Slider";

        [Header("Path : ColorPalette/InfinityColorWindow/ShadowRate/Slider")]
        [SerializeField]
        private Slider m_shadowRateSlider = null;
        private const string ShadowRateSliderFindPath = "ColorPalette/InfinityColorWindow/ShadowRate/Slider";

        [Header("Path : ColorPalette/InfinityColorWindow/ShadowRate")]
        [SerializeField]
        private FadePanel m_shadowRateWindow = null;
        private const string ShadowRateWindowFindPath = "ColorPalette/InfinityColorWindow/ShadowRate";

        [Header("Path : ColorPalette/ColorPreset")]
        [SerializeField]
        private FadePanel m_colorPresetWindow = null;
        private const string ColorPresetWindowFindPath = "ColorPalette/ColorPreset";

        [Header("Path : ColorPalette/ColorPreset")]
        [SerializeField]
        private ColorPresetMgr m_colorPreset = null;
        private const string ColorPresetMgrFindPath = "ColorPalette/ColorPreset";
        [Header("Path : Eye")]
        [SerializeField]
        private FadePanel m_eyeWindow = null;
        private const string EyeWindowFindPath = "Eye";
        [Header("Path : Eye/L")]
        [SerializeField]
        private ButtonSelectSystem m_buttonEyeL = null;
        private const string ButtonEyeLFindPath = "Eye/L";
        [Header("Path : Eye/R")]
        [SerializeField]
        private ButtonSelectSystem m_buttonEyeR = null;
        private const string ButtonEyeRFindPath = "Eye/R";
        [Header("Path : Eye/LR")]
        [SerializeField]
        private ButtonSelectSystem m_buttonEyeLR = null;
        private const string ButtonEyeLRFindPath = "Eye/LR";

        #endregion

        #region Public

        public ButtonSelectSystem ButtonOK { get { return m_buttonOK; } }

        /// <summary>
        /// The part the window was opened for; GetEditPartsColorType maps it to the slot that is
        /// actually used.
        /// </summary>
        public MaidParts.PARTS_COLOR EditPartsType { get; set; }

        #endregion

        #region Private

        /// <summary>
        /// Holds the selected mode button. Each Select call passes a callback that copies the given
        /// flag into that button's IsSelected.
        /// </summary>
        private ObjectSelectGroup m_selectHolderModeButton = new ObjectSelectGroup(1);

        private EyeColorType _eyeColorType;

        #endregion

        #region Accessor

        public EyeColorType P_EyeColorType
        {
            get { return _eyeColorType; }
            // Highlights the chosen eye button white and grays the other two. Only the stored
            // value decides which eye slot is edited.
            set
            {
                _eyeColorType = value;
                switch (_eyeColorType)
                {
                    case EyeColorType.L:
                        m_buttonEyeL.Button.SetNormalColor(Color.white);
                        m_buttonEyeR.Button.SetNormalColor(Color.gray);
                        m_buttonEyeLR.Button.SetNormalColor(Color.gray);
                        break;
                    case EyeColorType.R:
                        m_buttonEyeL.Button.SetNormalColor(Color.gray);
                        m_buttonEyeR.Button.SetNormalColor(Color.white);
                        m_buttonEyeLR.Button.SetNormalColor(Color.gray);
                        break;
                    case EyeColorType.LR:
                        m_buttonEyeL.Button.SetNormalColor(Color.gray);
                        m_buttonEyeR.Button.SetNormalColor(Color.gray);
                        m_buttonEyeLR.Button.SetNormalColor(Color.white);
                        break;
                    default:
                        break;
                }
            }
        }

    #endregion

    #region Function

    /// <summary>
    /// Sets the eye type first because GetEditPartsColorType reads it. When an eye part is being
    /// edited, the sliders then reload from the new slot: EYE_L for both L and LR.
    /// </summary>
    public void EyeColorSelectL()
        {
            P_EyeColorType = EyeColorType.L;
            AttachSliders(GetPartsColor(EditPartsType));
        }

        public void EyeColorSelectR()
        {
            P_EyeColorType = EyeColorType.R;
            AttachSliders(GetPartsColor(EditPartsType));
        }

        public void EyeColorSelectLR()
        {
            P_EyeColorType = EyeColorType.LR;
            AttachSliders(GetPartsColor(EditPartsType));
        }

		#endregion

		#region MonoBehaviour functions

		/// <summary>
		/// Fixes the slider ranges and wires every control. The outline button stays disabled until
		/// ColorPaletteShow enables it for hair or skin.
		/// </summary>
		protected override void Awake()
        {
            base.Awake();

            m_hueSlider.minValue = 0;
            m_hueSlider.maxValue = HUE_MAX;
            m_contrastSlider.minValue = 0;
            m_contrastSlider.maxValue = CONTRAST_MAX;
            m_shadowRateSlider.minValue = 0;
            m_shadowRateSlider.maxValue = SHADOW_RATE_MAX;
            m_buttonOutlineColor.Button.interactable = false;

            m_buttonOK.Button.onClick.AddListener(OnClickOK);

            m_buttonMainColor.Button.onClick.AddListener(OnMainColor);
            m_buttonShadowColor.Button.onClick.AddListener(OnShadowColor);
            m_buttonOutlineColor.Button.onClick.AddListener(OnOutlineColor);
            m_buttonPreset.Button.onClick.AddListener(OnPreset);

            // There are two hue listeners: the first stores the hue in the part, and the second
            // regrays the picker for the new hue.
            m_hueSlider.onValueChanged.AddListener((value) =>
            {
                SetHueColor();
            });
            m_hueSlider.onValueChanged.AddListener((value) =>
            {
                SetPickerGray();
            });
            // Dragging the picker stores its chroma and brightness into the part.
            m_colorPicker.OnPickerDrag.AddListener(SetPickerColor);

            m_contrastSlider.onValueChanged.AddListener((value) =>
            {
                SetContrastColor();
            });
            m_shadowRateSlider.onValueChanged.AddListener((value) =>
            {
                SetShadowRateColor();
            });
            m_buttonEyeR.Button.onClick.AddListener(EyeColorSelectR);
            m_buttonEyeL.Button.onClick.AddListener(EyeColorSelectL);
            m_buttonEyeLR.Button.onClick.AddListener(EyeColorSelectLR);
        }
        
        void Start()
        {
            // Starts with both eyes selected.
            EyeColorSelectLR();
        }

        void OnClickOK()
        {
            Close(0.25f);
        }

        /// <summary>
        /// On open, both the color sub-window and the preset sub-window are told to close.
        /// </summary>
        protected override void OpenInitialize()
        {
            base.OpenInitialize();
            m_infinityColorWindow.Close(0.25f);
            m_colorPresetWindow.Close(0.25f);
        }

        protected override void CloseFinalize()
        {
            base.CloseFinalize();
            m_selectHolderModeButton.Reset();
        }

        void Update()
        {
        }

        #endregion

        #region Function
        
        /// <summary>
        /// Sets the mode before AttachSliders, because both the slot and the fields it loads depend
        /// on the mode.
        /// </summary>
        public void OnMainColor()
        {
            m_infinityColorWindow.Open(0.25f);
            m_colorPresetWindow.Close(0.25f);

            m_colorMode = PartsColorMode.MainColor;
            AttachSliders(GetPartsColor(EditPartsType));

            m_shadowRateWindow.Open(0.25f);
            m_selectHolderModeButton.Select(
                m_buttonMainColor,
                (b) =>
                {
                    m_buttonMainColor.IsSelected = b;
                }
                );
        }

        public void OnShadowColor()
        {
            m_infinityColorWindow.Open(0.25f);
            m_colorPresetWindow.Close(0.25f);

            m_colorMode = PartsColorMode.ShadowColor;
            AttachSliders(GetPartsColor(EditPartsType));

            m_shadowRateWindow.Open(0.25f);
            m_selectHolderModeButton.Select(
                m_buttonShadowColor,
                (b) =>
                {
                    m_buttonShadowColor.IsSelected = b;
                }
                );
        }

        public void OnOutlineColor()
        {

            m_infinityColorWindow.Open(0.25f);
            m_colorPresetWindow.Close(0.25f);

            // In outline mode the controls edit the m_nMain* fields of HAIR_OUTLINE or
            // SKIN_OUTLINE; for example, a hue change while editing hair lands in HAIR_OUTLINE's
            // m_nMainHue.
            m_colorMode = PartsColorMode.OutlineColor;
            AttachSliders(GetPartsColor(EditPartsType));

            // Outline mode hides the shadow-rate panel, which main and shadow modes show.
            m_shadowRateWindow.Close(0.25f);
            m_selectHolderModeButton.Select(
                m_buttonOutlineColor,
                (b) =>
                {
                    m_buttonOutlineColor.IsSelected = b;
                }
                );
        }

        public void OnPreset()
        {
            m_infinityColorWindow.Close(0.25f);
            m_colorPresetWindow.Open(0.25f);
            // m_colorMode is left unchanged, so the preset targets the slot of the last mode;
            // after outline mode on hair, that slot is HAIR_OUTLINE.
            m_colorPreset.SetContent(GetEditPartsColorType(EditPartsType), ColorPresetMgr.PresetMode.SAVE_MODE);
            m_selectHolderModeButton.Select(
                m_buttonPreset,
                (b) =>
                {
                    m_buttonPreset.IsSelected = b;
                }
                );
        }

        /// <summary>
        /// 色相
        /// </summary>
        public void SetHueColor()
        {
            // Reads the current color, changes one hue field and writes it back. The (int) cast
            // truncates a fractional slider value, e.g. 12.7 becomes 12.
            var color = GetPartsColor(EditPartsType);
            if (m_colorMode == PartsColorMode.ShadowColor)
            {
                color.m_nShadowHue = (int)m_hueSlider.value;
            }
            else
            {
                color.m_nMainHue = (int)m_hueSlider.value;
            }
            SetPartsColor(EditPartsType, color);
        }
        /// <summary>
        /// ピッカーのグレースケール変更
        /// </summary>
        public void SetPickerGray()
        {
            // Passes the hue normalized to 0..1, e.g. 51 gives 0.2.
            m_colorPicker.SetPickerGrayColor(m_hueSlider.value / HUE_MAX);
        }
        /// <summary>
        /// 彩度 明度
        /// </summary>
        public void SetPickerColor()
        {
            // Chroma and brightness come from the picker, not from sliders. Main and outline modes
            // both write the main fields.
            var color = GetPartsColor(EditPartsType);
            if (m_colorMode == PartsColorMode.ShadowColor)
            {
                color.m_nShadowChroma = m_colorPicker.Chroma;
                color.m_nShadowBrightness = m_colorPicker.Brightness;

            }
            else
            {
                color.m_nMainChroma = m_colorPicker.Chroma;
                color.m_nMainBrightness = m_colorPicker.Brightness;
            }
            SetPartsColor(EditPartsType, color);
        }

        /// <summary>
        /// コントラスト
        /// </summary>
        public void SetContrastColor()
        {
            var color = GetPartsColor(EditPartsType);
            if (m_colorMode == PartsColorMode.ShadowColor)
            {
                color.m_nShadowContrast = (int)m_contrastSlider.value;
            }
            else
            {
                color.m_nMainContrast = (int)m_contrastSlider.value;
            }
            SetPartsColor(EditPartsType, color);
        }
        /// <summary>
        /// シャドウ
        /// </summary>
        public void SetShadowRateColor()
        {
            var color = GetPartsColor(EditPartsType);
            // Shadow rate is a single field used in every mode, so no mode check is needed.
            color.m_nShadowRate = (int)m_shadowRateSlider.value;
            SetPartsColor(EditPartsType, color);
        }
        /// <summary>
        /// 下画面
        /// </summary>
        public void ColorPaletteShow(MaidParts.PARTS_COLOR type)
        {
            // EditPartsType must be set before OnMainColor, which loads the controls from that
            // part.
            EditPartsType = type;
            m_selectHolderModeButton.Reset();
            Open(0.25f);
            OnMainColor();
            // GetEditPartsColorType maps outline mode only for hair and skin, so only those enable
            // the outline button. Eye parts show the eye selector instead.
            switch (type)
            {
                case MaidParts.PARTS_COLOR.SKIN:
                case MaidParts.PARTS_COLOR.HAIR:
                case MaidParts.PARTS_COLOR.HAIR_OUTLINE:
                case MaidParts.PARTS_COLOR.SKIN_OUTLINE:
                    m_buttonOutlineColor.Button.interactable = true;
                    m_eyeWindow.Close(0.25f);
                    break;
                case MaidParts.PARTS_COLOR.EYE_L:
                case MaidParts.PARTS_COLOR.EYE_R:
                    m_eyeWindow.Open(0.25f);
                    m_buttonOutlineColor.Button.interactable = false;
                    break;
                default:
                    m_eyeWindow.Close(0.25f);
                    m_buttonOutlineColor.Button.interactable = false;
                    break;
            }
        }

        /// <summary>
        /// Loads the current mode's hue, chroma, brightness and contrast, plus the mode-independent
        /// shadow rate. Assigning a slider a value different from its current one fires its
        /// listeners, so loading also writes that value back into the part and calls AllProcProp.
        /// </summary>
        private void AttachSliders(MaidParts.PartsColor color)
        {
            if (m_colorMode == PartsColorMode.ShadowColor)
            {
                m_hueSlider.value = color.m_nShadowHue;
                m_colorPicker.Chroma = color.m_nShadowChroma;
                m_colorPicker.Brightness = color.m_nShadowBrightness;
                m_contrastSlider.value = color.m_nShadowContrast;
            }
            else
            {
                m_hueSlider.value = color.m_nMainHue;
                m_colorPicker.Chroma = color.m_nMainChroma;
                m_colorPicker.Brightness = color.m_nMainBrightness;
                m_contrastSlider.value = color.m_nMainContrast;
            }
            m_shadowRateSlider.value = color.m_nShadowRate;
        }

        private MaidParts.PartsColor GetPartsColor(MaidParts.PARTS_COLOR parts)
        {
            // Always reads the mapped slot, so in LR eye mode this returns EYE_L.
            return SceneEdit.Instance.EditMaid.Parts.GetPartsColor(GetEditPartsColorType(parts));
        }
        private void SetPartsColor(MaidParts.PARTS_COLOR parts, MaidParts.PartsColor color)
        {
            SceneEdit.Instance.EditMaid.Parts.SetPartsColor(GetEditPartsColorType(parts), color);
            // Tests the requested part, not the mapped slot. In LR mode the mapped slot is EYE_L,
            // so the same color is also written to EYE_R and both eyes stay equal. AllProcProp
            // then runs after every single change.
            if (parts == MaidParts.PARTS_COLOR.EYE_L || parts == MaidParts.PARTS_COLOR.EYE_R)
            {
                if (_eyeColorType == EyeColorType.LR)
                {
                    SceneEdit.Instance.EditMaid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.EYE_R, color);
                }
            }
            SceneEdit.Instance.EditMaid.AllProcProp();
        }
        /// <summary>
        /// Examples: HAIR in outline mode gives HAIR_OUTLINE, HAIR_OUTLINE in main mode gives HAIR,
        /// EYE_R with L or LR selected gives EYE_L, and any other part is returned unchanged.
        /// </summary>
        private MaidParts.PARTS_COLOR GetEditPartsColorType(MaidParts.PARTS_COLOR partsColor)
        {
            switch (partsColor)
            {
                case MaidParts.PARTS_COLOR.HAIR:
                case MaidParts.PARTS_COLOR.HAIR_OUTLINE:
                    if (m_colorMode == PartsColorMode.OutlineColor)
                    {
                        return MaidParts.PARTS_COLOR.HAIR_OUTLINE;
                    }
                    else
                    {
                        return MaidParts.PARTS_COLOR.HAIR;
                    }
                case MaidParts.PARTS_COLOR.SKIN:
                case MaidParts.PARTS_COLOR.SKIN_OUTLINE:
                    if (m_colorMode == PartsColorMode.OutlineColor)
                    {
                        return MaidParts.PARTS_COLOR.SKIN_OUTLINE;
                    }
                    else
                    {
                        return MaidParts.PARTS_COLOR.SKIN;
                    }
                case MaidParts.PARTS_COLOR.EYE_L:
                case MaidParts.PARTS_COLOR.EYE_R:
                    // Only an explicit R selection uses EYE_R; L and LR both use EYE_L.
                    if(_eyeColorType == EyeColorType.R)
                    {
                        return MaidParts.PARTS_COLOR.EYE_R;
                    }
                    return MaidParts.PARTS_COLOR.EYE_L;
                default:
                    return partsColor;
            }
        }

        #endregion

    }
}
