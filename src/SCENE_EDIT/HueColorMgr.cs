/*
 * Drives a hue/chroma/brightness color picker plus contrast and shadow-rate sliders, and the
 * sliders are the only place the values are stored. Start sets the slider ranges, hooks each
 * slider and the picker field's pointer-down and drag events, and caches the field size. After
 * that, any slider change or picker drag reports a HueColorData snapshot through OnValueChanged.
 * The Chroma and Brightness setters and OnPickerMove keep the cursor and those two sliders in
 * step: cursor x runs 0..width for chroma and y runs 0..height for brightness. RGB converts
 * between these slider units and a Unity Color through HSV.
 */
using rentara;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    public class HueColorMgr : MonoBehaviour, ISelfEditor
    {
        /// <summary>
        /// Slider ranges. Brightness runs to 510, twice the others, so RGB maps an HSV value of 1
        /// to 510 and a brightness of 255 to 0.5.
        /// </summary>
        public const int HUE_MAX = 255;
        public const int CHROMA_MAX = 255;
        public const int BRIGHTNESS_MAX = 255 * 2;
        public const int CONTRAST_MAX = 200;
        public const int SHADOW_RATE_MAX = 255;

        /// <summary>
        /// Snapshot of all five slider values in slider units, e.g. Hue 0..255 and Brightness
        /// 1..510, as passed to OnValueChanged and returned by GetColor.
        /// </summary>
        public struct HueColorData
        {
            public float Hue;
            public float Chroma;
            public float Brightness;
            public float Contrast;
            public float ShadowRate;
        }

        [SerializeField] private RectTransform _rectTransPickerField = null;
        [SerializeField] private EventTrigger _eventTriggerPickerField = null;
        [SerializeField] private RawImage _imagePicker = null;
        [SerializeField] private Transform _transCursor = null;
        [SerializeField] private Slider _sliderHue = null;
        [SerializeField] private Slider _sliderChroma = null;
        [SerializeField] private Slider _sliderBrightness = null;
        [SerializeField] private Slider _sliderContrast = null;
        [SerializeField] private Slider _sliderShadowRate = null;
        [SerializeField] private CanvasGroup _canvasGroupShadowRate = null;
        /// <summary>
        /// Picker field size in whole pixels, cached once in Start. Later resizes of the field are
        /// not picked up by the cursor/value mapping.
        /// </summary>
        private int _width = 0;
        private int _height = 0;

        public float Hue
        {
            get { return _sliderHue.value; }
            set { _sliderHue.value = value; }
        }

        public float Chroma
        {
            get { return _sliderChroma.value; }
            // Moves the cursor x to the fraction of the field width given by the slider's value
            // after the slider has clamped it, e.g. Chroma 51 on a 200-wide field puts x at 40.
            set { _sliderChroma.value = value; var perX = _sliderChroma.value / CHROMA_MAX; var tX = _width * perX; _transCursor.localPosition = new Vector2(tX, _transCursor.localPosition.y); }
        }

        public float Brightness
        {
            get { return _sliderBrightness.value; }
            // Same mapping for y against BRIGHTNESS_MAX: Brightness 255 on a 300-high field puts
            // the cursor at y 150.
            set { _sliderBrightness.value = value; var perY = _sliderBrightness.value / BRIGHTNESS_MAX; var tY = _height * perY; _transCursor.localPosition = new Vector2(_transCursor.localPosition.x, tY); }
        }

        public float Contrast
        {
            get { return _sliderContrast.value; }
            set { _sliderContrast.value = value; }
        }

        public float ShadowRate
        {
            get { return _sliderShadowRate.value; }
            set { _sliderShadowRate.value = value; }
        }

        public UnityAction<HueColorData> OnValueChanged { get; set; }

        /// <summary>
        /// Divides Hue and Chroma by 255 and Brightness by 510 to get HSV in 0..1, e.g. Hue 0,
        /// Chroma 255, Brightness 255 gives half-bright pure red. The setter goes the other way
        /// through the properties, so the cursor moves too; black gives Chroma and Brightness 0,
        /// which the sliders raise to their minimum of 1 once Start has set it.
        /// </summary>
        public Color RGB
        {
            get { return Color.HSVToRGB(Hue / HUE_MAX, Chroma / CHROMA_MAX, Brightness / BRIGHTNESS_MAX); }
            set
            {
                float h, s, v;
                Color.RGBToHSV(value, out h, out s, out v);
                Hue = h * HUE_MAX;
                Chroma = s * CHROMA_MAX;
                Brightness = v * BRIGHTNESS_MAX;
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
            // A zero pivot puts local (0,0) at the field's bottom-left corner, which the 0..width
            // and 0..height cursor mapping relies on.
            _rectTransPickerField.pivot = Vector2.zero;
            _sliderHue.minValue = 0;
            _sliderHue.maxValue = HUE_MAX;
            _sliderHue.wholeNumbers = true;
            // Each slider reports the full five-value snapshot, not just its own value, so a
            // listener always sees the current state of all of them.
            _sliderHue.onValueChanged.AddListener((v) =>
            {
                if (OnValueChanged != null)
                    OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
            });
            // Chroma and brightness start at 1, so neither can reach zero through its slider.
            _sliderChroma.minValue = 1;
            _sliderChroma.maxValue = CHROMA_MAX;
            _sliderChroma.wholeNumbers = true;
            _sliderChroma.onValueChanged.AddListener((v) =>
            {
                if (OnValueChanged != null)
                    OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
            });
            _sliderBrightness.minValue = 1;
            _sliderBrightness.maxValue = BRIGHTNESS_MAX;
            _sliderBrightness.wholeNumbers = true;
            _sliderBrightness.onValueChanged.AddListener((v) =>
            {
                if (OnValueChanged != null)
                    OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
            });
            _sliderContrast.minValue = 0;
            _sliderContrast.maxValue = CONTRAST_MAX;
            _sliderContrast.wholeNumbers = true;
            _sliderContrast.onValueChanged.AddListener((v) =>
            {
                if (OnValueChanged != null)
                    OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
            });
            _sliderShadowRate.minValue = 0;
            _sliderShadowRate.maxValue = SHADOW_RATE_MAX;
            _sliderShadowRate.wholeNumbers = true;
            _sliderShadowRate.onValueChanged.AddListener((v) =>
            {
                if (OnValueChanged != null)
                    OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
            });
            // Pointer-down and drag share one handler, so a click jumps the cursor and a drag
            // keeps it under the pointer.
            _eventTriggerPickerField.SetTriggerAction(EventTriggerType.PointerDown, OnPickerMove);
            _eventTriggerPickerField.AddTriggerAction(EventTriggerType.Drag, OnPickerMove);
            _width = (int) _rectTransPickerField.rect.width;
            _height = (int) _rectTransPickerField.rect.height;
        }

        private void Update()
        {
            // Tints the picker image with the current hue at full saturation and value every
            // frame, so the field follows the hue slider.
            _imagePicker.color = Color.HSVToRGB(Hue / HUE_MAX, 1, 1);
        }

        void ISelfEditor.ValueReset()
        {
            // Clears every serialized reference; FindObject fills them again from the child
            // hierarchy.
            _rectTransPickerField = null;
            _eventTriggerPickerField = null;
            _imagePicker = null;
            _transCursor = null;
            _sliderHue = null;
            _sliderChroma = null;
            _sliderBrightness = null;
            _sliderContrast = null;
            _sliderShadowRate = null;
            _canvasGroupShadowRate = null;
        }

        void ISelfEditor.FindObject()
        {
            // The picker image and cursor are looked up relative to the field, and the sliders and
            // shadow-rate panel relative to this object.
            _rectTransPickerField = this.UtyGetChildObject("Panel-Picker/Panel-Field").GetComponent<RectTransform>();
            _eventTriggerPickerField = _rectTransPickerField.GetComponent<EventTrigger>();
            _imagePicker = _rectTransPickerField.UtyGetChildObject("Color").GetComponent<RawImage>();
            _transCursor = _rectTransPickerField.UtyGetChildObject("Cursor").transform;
            _sliderHue = this.UtyGetChildObject("Slider-Hue").GetComponent<Slider>();
            _sliderChroma = this.UtyGetChildObject("Slider-Chroma").GetComponent<Slider>();
            _sliderBrightness = this.UtyGetChildObject("Slider-Brightness").GetComponent<Slider>();
            _sliderContrast = this.UtyGetChildObject("Panel-Sliders/Panel-Contrast/Slider").GetComponent<Slider>();
            _sliderShadowRate = this.UtyGetChildObject("Panel-Sliders/Panel-ShadowRate/Slider").GetComponent<Slider>();
            _canvasGroupShadowRate = this.UtyGetChildObject("Panel-Sliders/Panel-ShadowRate").GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Writes through the properties, so the cursor follows chroma and brightness. After Start,
        /// each assignment that changes a slider also fires OnValueChanged, and because the
        /// assignments run in order, earlier callbacks still see the later values as old.
        /// visibleShadowRate shows or hides the shadow-rate panel.
        /// </summary>
        public void SetColor(float hue,
            float chroma,
            float brightness,
            float contrast,
            float shadowRate,
            bool visibleShadowRate = true)
        {
            Hue = hue;
            Chroma = chroma;
            Brightness = brightness;
            Contrast = contrast;
            ShadowRate = shadowRate;
            if (visibleShadowRate)
            {
                _canvasGroupShadowRate.CanvasGroupShow();
            }
            else
            {
                _canvasGroupShadowRate.CanvasGroupHide();
            }
        }

        /// <summary>
        /// Same as the float overload, taking the values from a snapshot.
        /// </summary>
        public void SetColor(HueColorData data, bool visibleShadowRate = true)
        {
            Hue = data.Hue;
            Chroma = data.Chroma;
            Brightness = data.Brightness;
            Contrast = data.Contrast;
            ShadowRate = data.ShadowRate;
            if (visibleShadowRate)
            {
                _canvasGroupShadowRate.CanvasGroupShow();
            }
            else
            {
                _canvasGroupShadowRate.CanvasGroupHide();
            }
        }

        public void GetColor(out float hue, out float chroma, out float brightness, out float contrast, out float shadowRate)
        {
            hue = Hue;
            chroma = Chroma;
            brightness = Brightness;
            contrast = Contrast;
            shadowRate = ShadowRate;
        }

        /// <summary>
        /// Reads the live slider values, since nothing else holds them.
        /// </summary>
        public HueColorData GetColor()
        {
            return new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate};
        }

        /// <summary>
        /// Puts the cursor at the pointer's screen position, reads its position back in field
        /// space, clamps it into the field and converts it to slider values. For example, local
        /// (50, 300) in a 200×300 field gives Chroma 63.75 and Brightness 510, which the
        /// whole-number sliders round to 64 and 510. The Chroma setter then re-places x from the
        /// rounded value.
        /// </summary>
        private void OnPickerMove()
        {
            var mousePosition = Input.mousePosition;
            _transCursor.position = mousePosition;
            var X = Mathf.Clamp(_transCursor.localPosition.x, 0, _width);
            var Y = Mathf.Clamp(_transCursor.localPosition.y, 0, _height);
            _transCursor.localPosition = new Vector2(X, Y);
            Chroma = X / _width * CHROMA_MAX;
            Brightness = Y / _height * BRIGHTNESS_MAX;
            if (OnValueChanged != null)
                OnValueChanged(new HueColorData {Hue = Hue, Chroma = Chroma, Brightness = Brightness, Contrast = Contrast, ShadowRate = ShadowRate});
        }
    }
}
