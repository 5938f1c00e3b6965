/*
 * Builds the rows of a settings panel from hidden template objects under m_UIParent. A subclass
 * first calls CacheItemTemplate for each Item type it needs, which attaches that component to a
 * named child and hides it. CreateItem then clones the cached template for a type, initialises the
 * clone and registers it under its label. Each Item subclass finds its child widgets by name in
 * Init, reports user changes through an Action property and restyles itself. Set on a row, usually
 * reached by label through SetItemValue, drives the same widget events, so values pushed by code
 * and user input run the same listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Subclasses implement CreateItems to cache templates and create rows; a type must be cached
/// before CreateItem is called for it.
/// </summary>
public abstract class GenericUICreater : MonoBehaviour {
    /// <summary>
    /// Base of each row type; Init must run before label or Set are used, and every override calls
    /// base.Init first so the label is found.
    /// </summary>
    public abstract class Item : MonoBehaviour {
        #region Attibute
        Text m_Label;
        #endregion

        #region Accessor
        /// <summary>
        /// Filled by Init from a child Text named "name"; CreateItem writes the row's label into
        /// it.
        /// </summary>
        public Text label {
            get {
                return m_Label;
            }
            set {
                m_Label = value;
            }
        }
        #endregion

        #region Publix Method
        public virtual void Init() {
            m_Label = EvretecUtility.GetChildObject<Text>(this.gameObject, "name");
        }
        /// <summary>
        /// Receives a boxed value that each subclass casts to float, bool or int; a value of
        /// another type throws InvalidCastException.
        /// </summary>
        public abstract void Set(object value);
        #endregion
    }

    /// <summary>
    /// Slider row that exposes its position as a value in min..max and shows it as text with
    /// EnableDigit decimals.
    /// </summary>
    public class ItemSlider : Item {
        #region Attibute
        Slider m_Slider;
        Text m_Text;
        float m_Min;
        /// <summary>
        /// With the defaults 0 and 1, value equals slider.value.
        /// </summary>
        float m_Max = 1;
        /// <summary>
        /// True until the first change event or Set, telling Set whether it still has to force the
        /// first event.
        /// </summary>
        bool m_FirstValSet = true;

        /// <summary>
        /// Number of decimals in the shown text; also passed to EnableDigitVal.
        /// </summary>
        public int EnableDigit;
        /// <summary>
        /// When set, positive shown values get a leading "+".
        /// </summary>
        public bool Over0Mark;
        #endregion

        #region Accessor
        public Slider slider {
            get {
                return m_Slider;
            }
            private set {
                m_Slider = value;
            }
        }
        /// <summary>
        /// Reads and writes slider.value unchanged; value treats it as the 0..1 fraction between
        /// min and max.
        /// </summary>
        public float normalizedValue {
            get {
                return slider.value;
            }
            set {
                slider.value = value;
            }
        }
        public float min {
            get {
                return m_Min;
            }
            set {
                m_Min = value;
            }
        }
        public float max {
            get {
                return m_Max;
            }
            set {
                m_Max = value;
            }
        }
        /// <summary>
        /// Maps linearly between min and max: with min -1 and max 1, slider.value 0.25 reads as
        /// -0.5, and writing 0.5 stores 0.75. Mathf.Lerp and InverseLerp clamp, so writing 3 there
        /// stores 1.
        /// </summary>
        public float value {
            get {
                return Mathf.Lerp(min, max, normalizedValue);
            }
            set {
                normalizedValue = Mathf.InverseLerp(min, max, value);
            }
        }
        /// <summary>
        /// Called with the mapped value, not the raw slider position.
        /// </summary>
        public Action<float> onValueChanged { get; set; }
        #endregion

        #region Publix Method
        public override void Init() {
            base.Init();
            slider = EvretecUtility.GetChildObject<Slider>(this.gameObject, "slider");
            m_Text = EvretecUtility.GetChildObject<Text>(this.gameObject, "value");
            // The raw val is ignored; the listener reports the mapped value and refreshes the
            // text. Clearing m_FirstValSet here means that once the event has fired, from the user
            // or from code, Set no longer forces another one.
            slider.onValueChanged.AddListener((float val) => {
                m_FirstValSet = false;
                if (onValueChanged != null) { onValueChanged(value); }
                SetValueText();
            });
        }
        #endregion

        #region Private Method
        void SetValueText() {
            if (m_Text) {
                // Builds the numeric format string, for example "f2" for EnableDigit 2, giving two
                // decimals.
                string digit = "f" + EnableDigit;
                var val = EvretecUtility.EnableDigitVal(value, EnableDigit);
                m_Text.text = val.ToString(digit);
                // Only positive values get "+"; zero shows none, and negatives keep the minus sign
                // from ToString.
                if (Over0Mark && val > 0) {
                    m_Text.text = "+" + m_Text.text;
                }
            }
        }
        #endregion
        #region Override Method
        /// <summary>
        /// Value must be a float. Slider fires onValueChanged only when its value changes, so a
        /// first value equal to the current position would leave the text and callback unset; the
        /// forced Invoke covers that once.
        /// </summary>
        public override void Set(object value) {
            this.value = (float)value;
            if (m_FirstValSet) {
                slider.onValueChanged.Invoke(this.value);
                m_FirstValSet = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Two-button choice where true means the left button; the chosen side shows its highlighted
    /// colour as its normal colour.
    /// </summary>
    public class ItemSelectButton : Item {
        #region Attibute
        
        /// <summary>
        /// Each button's own colours, captured in Init before any restyle, used to highlight or
        /// restore that side.
        /// </summary>
        Color m_backNormalColorLeft;
        Color m_backNormalColorRight;
        Color m_backHilightedColorLeft;
        Color m_backHilightedColorRight;
        Button m_ButtonRight;
        Button m_ButtonLeft;
        Text m_TextRight;
        Text m_TextLeft;
        Image m_ImageRight;
        Image m_ImageLeft;
        /// <summary>
        /// When false, only normalColor changes and hover keeps its earlier highlighted colour.
        /// </summary>
        public bool ChangeHighlighted = true;
        #endregion

        #region Accessor
        public Button buttonRight {
            get {
                return m_ButtonRight;
            }
            private set {
                m_ButtonRight = value;
            }
        }
        public Button buttonLeft {
            get {
                return m_ButtonLeft;
            }
            private set {
                m_ButtonLeft = value;
            }
        }
        public Text textRight {
            get {
                return m_TextRight;
            }
            private set {
                m_TextRight = value;
            }
        }
        public Text textLeft {
            get {
                return m_TextLeft;
            }
            private set {
                m_TextLeft = value;
            }
        }

        public Image imageRight {
            get {
                return m_ImageRight;
            }
            private set {
                m_ImageRight = value;
            }
        }

        public Image imageLeft {
            get {
                return m_ImageLeft;
            }
            private set {
                m_ImageLeft = value;
            }
        }
        /// <summary>
        /// Receives true for the left button and false for the right, before the buttons are
        /// restyled.
        /// </summary>
        public Action<bool> onClickIsLeft { get; set; }
        #endregion

        #region Publix Method
        /// <summary>
        /// Requires children named "button right" and "button left"; the colours must be read here,
        /// while still untouched, because OnClickButton overwrites them.
        /// </summary>
        public override void Init() {
            base.Init();
            buttonRight = EvretecUtility.GetChildObject<Button>(this.gameObject, "button right");
            buttonLeft = EvretecUtility.GetChildObject<Button>(this.gameObject, "button left");
            m_backNormalColorRight = buttonRight.colors.normalColor;
            m_backNormalColorLeft = buttonLeft.colors.normalColor;
            m_backHilightedColorRight = buttonRight.colors.highlightedColor;
            m_backHilightedColorLeft = buttonLeft.colors.highlightedColor;
            
            textRight = buttonRight.GetComponentInChildren<Text>();
            textLeft = buttonLeft.GetComponentInChildren<Text>();

            imageRight = buttonRight.GetComponent<Image>();
            imageLeft = buttonLeft.GetComponent<Image>();
            
            buttonRight.onClick.AddListener(() => {
                if(onClickIsLeft != null) { onClickIsLeft(false); }
                OnClickButton(false);
            });
            buttonLeft.onClick.AddListener(() => { 
                if(onClickIsLeft != null) { onClickIsLeft(true); }
                OnClickButton(true); 
            });
        }
        #endregion

        #region Private Method
        
        /// <summary>
        /// The colors property hands out a copy of the ColorBlock struct, so each block is edited
        /// and then assigned back. For isLeft true the left button gets its highlighted colour and
        /// the right its normal one.
        /// </summary>
        void OnClickButton(bool isLeft) {
            ColorBlock color = buttonLeft.colors;
            color.normalColor = isLeft ? m_backHilightedColorLeft : m_backNormalColorLeft;
            if (ChangeHighlighted)
            {
                color.highlightedColor = isLeft ? m_backHilightedColorLeft : m_backNormalColorLeft;
            }
            buttonLeft.colors = color;

            color = buttonRight.colors;
            color.normalColor = !isLeft ? m_backHilightedColorRight : m_backNormalColorRight;
            if (ChangeHighlighted)
            {
                color.highlightedColor = !isLeft ? m_backHilightedColorRight : m_backNormalColorRight;
            }
            buttonRight.colors = color;
        }
        #endregion

        /// <summary>
        /// Invokes the button's onClick, so onClickIsLeft and the restyle run just as for a real
        /// click, even when that side is already chosen.
        /// </summary>
        public void Emulate(bool isLeft) {
            Button button = isLeft ? buttonLeft : buttonRight;
            button.onClick.Invoke();
        }

        #region Override Method
        /// <summary>
        /// Value must be a bool; true selects the left button.
        /// </summary>
        public override void Set(object value) { Emulate((bool)value); }
        #endregion
    }

    /// <summary>
    /// Three buttons with one index highlighted at a time; the colours come from the first button
    /// and are shared by all of them.
    /// </summary>
    public class TripleSelectButton : Item {
        #region Const
        public const int BUTTON_COUNT = 3;
        #endregion

        #region Attibute
        public Color NormalColor;
        public Color HighlightedColor;
        public bool ChangeHighlighted = true;
        List<Button> m_ButtonList = new List<Button>();
        List<Text> m_TextList = new List<Text>();
        List<Image> m_ImageList = new List<Image>();
        #endregion

        #region Accessor
        public List<Button> buttonList {
            get {
                return m_ButtonList;
            }
        }
        public List<Text> textList {
            get {
                return m_TextList;
            }
        }
        public List<Image> imageList {
            get {
                return m_ImageList;
            }
        }
        public Action<int> onClickButton { get; set; }
        #endregion

        #region Publix Method
        public override void Init() {
            base.Init();
            // Indexes follow the order in which GetComponentsInChildren returns the buttons.
            m_ButtonList = gameObject.GetComponentsInChildren<Button>().ToList();
            // With any other count, Init returns before colours, lists and listeners are set, so
            // clicks report nothing.
            if (m_ButtonList.Count != BUTTON_COUNT) {
                Debug.LogError("TripleSelectButtonはボタンが3つでなければなりません");
                return;
            }
            // Overwrites NormalColor and HighlightedColor, so values set before Init are replaced.
            NormalColor = m_ButtonList[0].colors.normalColor;
            HighlightedColor = m_ButtonList[0].colors.highlightedColor;
            for (int i = 0; i < m_ButtonList.Count; i++) {
                var text = m_ButtonList[i].GetComponentInChildren<Text>();
                textList.Add(text);
                var image = m_ButtonList[i].GetComponent<Image>();
                imageList.Add(image);
                // The copy gives each listener its own index; capturing the loop variable i itself
                // would make every button report the value i has after the loop, 3.
                int index = i;
                m_ButtonList[i].onClick.AddListener(()=> { 
                    if (onClickButton != null) { onClickButton(index); }
                    OnClickButton(index); 
                });
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Paints the clicked index with HighlightedColor and every other button with NormalColor;
        /// for index 1, buttons 0 and 2 get NormalColor.
        /// </summary>
        void OnClickButton(int index)
        {
            for (int i = 0; i < m_ButtonList.Count; i++)
            {
                bool ishilighted = i == index;
                ColorBlock color = m_ButtonList[i].colors;
                color.normalColor = ishilighted ? HighlightedColor : NormalColor;
                if (ChangeHighlighted)
                {
                    color.highlightedColor = ishilighted ? HighlightedColor : NormalColor;
                }
                m_ButtonList[i].colors = color;
            }
        }
        #endregion

        /// <summary>
        /// Index must lie within buttonList, otherwise the List indexer throws. Invoking onClick
        /// runs onClickButton and the restyle as a real click does.
        /// </summary>
        public void Emulate(int index) {
            Button button = m_ButtonList[index];
            button.onClick.Invoke();
        }

        #region Override Method
        /// <summary>
        /// Value must be an int.
        /// </summary>
        public override void Set(object value) { Emulate((int)value); }
        #endregion
    }

    /// <summary>
    /// Same selection scheme as TripleSelectButton with four buttons, plus a child Text named
    /// "descript" exposed as descriptText.
    /// </summary>
    public class QuattroSelectButton : Item {
        #region Const
        public const int BUTTON_COUNT = 4;
        #endregion

        #region Attibute
        public Color NormalColor;
        public Color HighlightedColor;
        Text m_DescriptText;
        public bool ChangeHighlighted = true;
        List<Button> m_ButtonList = new List<Button>();
        List<Text> m_TextList = new List<Text>();
        List<Image> m_ImageList = new List<Image>();
        #endregion

        #region Accessor
        public List<Button> buttonList {
            get {
                return m_ButtonList;
            }
        }
        public List<Text> textList {
            get {
                return m_TextList;
            }
        }
        public Text descriptText {
            get{
                return m_DescriptText;
            }
        }
        public List<Image> imageList {
            get {
                return m_ImageList;
            }
        }
        public Action<int> onClickButton { get; set; }
        #endregion

        #region Publix Method
        public override void Init() {
            base.Init();
            m_ButtonList = gameObject.GetComponentsInChildren<Button>().ToList();
            if (m_ButtonList.Count != BUTTON_COUNT) {
                Debug.LogError("TripleSelectButtonはボタンが3つでなければなりません");
                return;
            }
            NormalColor = m_ButtonList[0].colors.normalColor;
            HighlightedColor = m_ButtonList[0].colors.highlightedColor;
            // Looked up only after the count check, so with a wrong count descriptText stays null.
            m_DescriptText = EvretecUtility.GetChildObject<Text>(this.gameObject, "descript");
            
            for (int i = 0; i < m_ButtonList.Count; i++) {
                var text = m_ButtonList[i].GetComponentInChildren<Text>();
                textList.Add(text);
                var image = m_ButtonList[i].GetComponent<Image>();
                imageList.Add(image);
                int index = i;
                m_ButtonList[i].onClick.AddListener(() => {
                    if (onClickButton != null) {
                        onClickButton(index);
                    }
                    OnClickButton(index);
                });
            }
        }
        #endregion


        #region Private Method
        void OnClickButton(int index)
        {
            for (int i = 0; i < m_ButtonList.Count; i++)
            {
                bool ishilighted = i == index;
                ColorBlock color = m_ButtonList[i].colors;
                color.normalColor = ishilighted ? HighlightedColor : NormalColor;
                if (ChangeHighlighted)
                {
                    color.highlightedColor = ishilighted ? HighlightedColor : NormalColor;
                }
                m_ButtonList[i].colors = color;
            }
        }
        #endregion

        public void Emulate(int index) {
            Button button = m_ButtonList[index];
            button.onClick.Invoke();
        }

        #region Override Method
        public override void Set(object value) { Emulate((int)value); }
        #endregion
    }

    /// <summary>
    /// On/off toggle whose IsOn flips on every click; the on state shows HighlightedColor as the
    /// normal colour.
    /// </summary>
    public class SwitchButton : Item {
        #region Attibute

        public Color NormalColor;
        public Color HighlightedColor;
        Button m_Button;
        Text m_Text;
        Image m_Image;
        public bool ChangeHighlighted = true;
        #endregion

        #region Accessor
        /// <summary>
        /// Starts false, matching the button's untouched colours after Init.
        /// </summary>
        public bool IsOn{ get; private set;}
        public Button button {
            get {
                return m_Button;
            }
            private set {
                m_Button = value;
            }
        }
        public Text text {
            get {
                return m_Text;
            }
            private set {
                m_Text = value;
            }
        }

        public Image image {
            get {
                return m_Image;
            }
            private set {
                m_Image = value;
            }
        }
        /// <summary>
        /// Receives the new state, after the flip and the restyle.
        /// </summary>
        public Action<bool> onClick { get; set; }
        #endregion

        #region Publix Method
        public override void Init() {
            base.Init();
            button = EvretecUtility.GetChildObject<Button>(this.gameObject, "button");
            text = button.GetComponentInChildren<Text>();
            image = button.GetComponent<Image>();
            NormalColor = button.colors.normalColor;
            HighlightedColor = button.colors.highlightedColor;
            // Unlike the select buttons, the state flips and the colours change before onClick
            // hears the new IsOn.
            button.onClick.AddListener(() => {
                OnClickButton();
                if (onClick != null) { onClick(IsOn); }
            });
        }
        #endregion

        #region Private Method
        
        void OnClickButton() {
            IsOn = !IsOn;
            ColorBlock color = button.colors;
            color.normalColor = IsOn ? HighlightedColor : NormalColor;
            if (ChangeHighlighted)
            {
                color.highlightedColor = IsOn ? HighlightedColor : NormalColor;
            }
            button.colors = color;
        }
        #endregion

        /// <summary>
        /// Sets IsOn to the opposite so the toggle in the click handler lands on is_on.
        /// Emulate(true) sets false, the click flips it to true, paints HighlightedColor and
        /// reports true. The callback fires even when the state already equals is_on.
        /// </summary>
        public void Emulate(bool is_on) {
            IsOn = !is_on;
            button.onClick.Invoke();
        }

        #region Override Method
        /// <summary>
        /// Value must be a bool.
        /// </summary>
        public override void Set(object value) { Emulate((bool)value); }
        #endregion
    }
    #region Attibute
    [SerializeField]
    protected GameObject m_UIParent;
    /// <summary>
    /// One template per Item type; a second CacheItemTemplate for the same type throws
    /// ArgumentException from Dictionary.Add.
    /// </summary>
    protected Dictionary<Type, Item> m_ItemTemplateList = new Dictionary<Type, Item>();                  // UI項目のテンプレート
    /// <summary>
    /// Keyed by row label, which must be unique.
    /// </summary>
    protected Dictionary<string, Item> m_ItemDic = new Dictionary<string, Item>();                       // 生成したUI項目一覧
    #endregion

    #region Publix Method
    
    /// <summary>
    /// The path is resolved under m_UIParent. The component is added at run time to that object,
    /// which is then hidden and serves only as a source for clones.
    /// </summary>
    public void CacheItemTemplate<T>(string path) where T : Item {
        var target = EvretecUtility.GetChildObject<Transform>(m_UIParent, path);
        T template = target.gameObject.AddComponent<T>();
        var type = typeof(T);
        m_ItemTemplateList.Add(type, template);
        target.gameObject.SetActive(false);
    }
    /// <summary>
    /// The label must be unique, because it is both the dictionary key and the visible label text.
    /// </summary>
    public T CreateItem<T>(string itemLabel) where T : Item {
        if (m_ItemDic.ContainsKey(itemLabel)) { 
            string err = "既に「" + itemLabel + "」という項目が存在しています";
            Debug.LogError(err);
            NDebug.Assert(err, false);
        }
        Item item;
        if (!m_ItemTemplateList.TryGetValue(typeof(T), out item)) {
            string err = typeof(T) + "型のUI項目はキャッシュされていません";
            Debug.LogError(err);
            NDebug.Assert(err, false);
        }

        var parent = this.m_UIParent;
        // Instantiate copies the template object together with its added T component, and the copy
        // arrives inactive because the template was hidden.
        var clone = Instantiate(item.gameObject);
        // Passing false keeps the clone's local position, rotation and scale instead of preserving
        // its world placement under the new parent.
        clone.transform.SetParent(parent.transform, false);
        T comp = clone.GetComponent<T>();
        // Init runs on the clone and never on the template, so every row wires its own listeners.
        // The clone is shown first, as Init looks its buttons up among active children.
        comp.gameObject.SetActive(true);
        comp.Init();
        // Written after Init, since label is only assigned inside Init.
        comp.label.text = itemLabel;
        m_ItemDic.Add(itemLabel, comp);
        return comp;
    }
    /// <summary>
    /// Unknown names are ignored; the value's type must match the row's Set cast.
    /// </summary>
    public void SetItemValue(string name, object value) {
        if (m_ItemDic.ContainsKey(name)) {
            m_ItemDic[name].Set(value);
        }
    }
    
    public abstract void CreateItems();

    /// <summary>
    /// Empty hook for subclasses to refresh the shown rows.
    /// </summary>
    public virtual void UpdateUIState() {

    }
    #endregion
}
