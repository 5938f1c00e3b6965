/*
 * A list-row control that finds its label and slider among its children by name and sets the
 * slider to whole numbers from 0 to 100. Awake and the ISelfEditor FindObject call run the same
 * setup, so it can be repeated.
 */
using rentara;
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT.CUSTOM_PARTS
{
    public class CustomPartsLengthSlider : MonoBehaviour, ISelfEditor
    {
        [SerializeField] private Text _textLabel;
        [SerializeField] private Slider _slider;
        [SerializeField] private SliderValueDisplayer _sliderText;

        public Text Label => _textLabel;
        public Slider Slider => _slider;
        public SliderValueDisplayer SliderText => _sliderText;

        private void Awake()
        {
            OnInitialize();
        }

        void ISelfEditor.ValueReset()
        { 
            // This drops all three references, including _sliderText, which OnInitialize does not
            // look up again.
            _textLabel = null; 
            _slider = null; 
            _sliderText = null; 
        }

        void ISelfEditor.FindObject()
        { 
            OnInitialize(); 
        }

        public void OnInitialize()
        { 
            _textLabel = this.GetChildComponent<Text>("FitText");
            _slider = this.GetChildComponent<Slider>("Slider");
            _slider.minValue = 0;
            _slider.maxValue = 100;
            _slider.wholeNumbers = true;
            // RemoveAllListeners drops only handlers added in code, so callers must subscribe
            // after each OnInitialize run.
            _slider.onValueChanged.RemoveAllListeners();
        }
    }
}
