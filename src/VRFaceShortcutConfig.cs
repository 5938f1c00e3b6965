/*
 * Builds a scrollable window of labeled setting rows for face-controller shortcuts. On Awake,
 * hidden template children of the grid each get an Item subclass added and are cached by that
 * type. CreateItem then clones a template into the grid, sets its label and registers it under
 * that label, so templates must be cached before any row of their type is created. Each default
 * row starts from the shared shortcut config or the lip-sync manager and writes user changes back
 * through its callback. The config is written out when the window closes, and rows can be shown or
 * hidden later by label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 表情コントローラーショートカット項目の選択ウィンドウを管理するクラス
/// </summary>
public class VRFaceShortcutConfig : MonoBehaviour
{
    [SerializeField]
    private uGUIWindow m_FadeWindowThis;

    [SerializeField]
    private uGUIScrollRect m_ScrollView;

    [SerializeField]
    private GridLayoutGroup m_Grid;

    [SerializeField, Range(0.001f, 1)]
    private float m_FadeSpeed = 0.25f;

    /// <summary>
    /// Set to true by SetActiveItem only when a row's active state actually changes.
    /// </summary>
    private bool m_IsUpdateReposition = false;

    // ------------------------------------------------
    // === template関係 ===
    // アイテム名に対応する、各要素の見た目を格納しておく変数
    // ItemSliderやItemSelectButtonなどの、AddComponentされた要素のみ入っている
    // 例：「リップシンク機能」：オン/オフ ボタンの見た目の情報を持つSelectButtonコンポーネント
    private Dictionary<Type, Item> m_ItemTemplateList = new Dictionary<Type, Item>();

    /// <summary>
    /// アイテム名をキーに、アイテムの見た目やインスタンスを保存する辞書
    /// </summary>
    private Dictionary<string, Item> m_ItemDic = new Dictionary<string, Item>();

    /// <summary>
    /// <para>任意の型のテンプレートをm_ItemTemplateListに格納する関数</para>
    /// T : AddComponentに使用する型、path : テンプレートとなる子オブジェクトへのpath
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    public void CacheItemTemplate<T>(string path) where T : Item
    {
        // The path is resolved under the grid object, so a template must sit below the grid; a
        // missing child or Transform is reported through NDebug.Assert and Debug.LogError.
        var child = GetChildObject<Transform>(m_Grid.gameObject, path);

        // If the child is active, Unity runs the new component's Awake right away, so the template
        // finds its label and controls before it is hidden below.
        var template = child.gameObject.AddComponent<T>();
        var type = typeof(T);
        // Dictionary.Add throws on a repeated key, so each Item type can have only one template.
        m_ItemTemplateList.Add(type, template);

        // Hiding the template keeps it out of the grid layout, and clones made from it start
        // inactive too.
        child.gameObject.SetActive(false);
    }

    public T CreateItem<T>(string itemLabel) where T : Item
    {
        // Labels are the keys of m_ItemDic, so each must be unique; after the log and assert, the
        // Add at the end of this method rejects a repeated label with an exception.
        if (m_ItemDic.ContainsKey(itemLabel))
        {
            var message = $"[VRFaceShortcutConfig] 既に「{itemLabel}」" +
                $"という項目が存在しています";
            Debug.LogError(message);
            NDebug.Assert(message, false);
        }

        Item template;
        // The lookup is by the exact type T, so a subclass of a cached type has no template of its
        // own.
        if (!m_ItemTemplateList.TryGetValue(typeof(T), out template))
        {
            var message = $"[VRFaceShortcutConfig] {typeof(T)}" +
                $"型のUI項目はキャッシュされていません";
            Debug.LogError(message);
            NDebug.Assert(message, false);
        }

        // The clone copies the hidden template and is therefore inactive; SetParent with false
        // keeps its local values so the grid layout places it.
        var obj = Instantiate(template.gameObject);
        obj.transform.SetParent(m_Grid.transform, false);

        T item = obj.GetComponent<T>();
        // Activating the clone runs its Awake, which finds the label and controls; the label field
        // is filled only then, so the text must be assigned after this line.
        item.gameObject.SetActive(true);
        item.label.text = itemLabel;

        m_ItemDic.Add(itemLabel, item);

        return item;
    }

    /// <summary>
    /// awake時の処理
    /// templateをキャッシュしてDefaultItemsを作成
    /// ※CacheItemTemplateとCreateItem<T>は、
    /// 後者より先に前者を呼ぶこと
    /// </summary>
    private void Awake()
    {
        // itemにアタッチするコンポーネントとitemのロードpathを設定
        CacheItemTemplate<ItemSlider>("temp slider");
        CacheItemTemplate<ItemSelectButton>("temp select");

        // Both templates are cached above, so the CreateItem calls in these methods can find them.
        CreateDefaultItems();

        CreateViveItems();

        //窓が閉じたときにコンフィグを書き出す
        m_FadeWindowThis.OnClose += () => ControllerShortcutSettingData.config.Write();
    }

    /// <summary>
    /// 表情モード以外で使える共通の項目を作る
    /// </summary>
    private void CreateDefaultItems()
    {
        var salsaData = GameMain.Instance.LipSyncMgr.Variable;

        // リップシンクの切り替え
        ItemSelectButton lipSync = CreateItem<ItemSelectButton>("リップシンク機能");
        lipSync.textLeft.text = "On";
        lipSync.textRight.text = "Off";
        // Set on a select button emulates a click, which also colors the chosen side; it runs
        // before onClickIsLeft is assigned, so initialization does not write back to the config.
        lipSync.Set(ControllerShortcutSettingData.config.isLipSync);
        // アイテムが押されたときに実行される処理をセット
        lipSync.onClickIsLeft = (isLeft) =>
        {
            ControllerShortcutSettingData.config.isLipSync = isLeft;
        };
        // マイク感度(1～10)
        ItemSlider lipSyncSensitivity = CreateItem<ItemSlider>("リップシンク：\nマイク感度");
        lipSyncSensitivity.min = SalsaMgr.SensitivityMin;
        lipSyncSensitivity.max = SalsaMgr.SensitivityMax;
        // Set maps the sensitivity into a 0–1 slider position over min and max; for example, with
        // a range of 1 to 10, a sensitivity of 5.5 becomes 0.5. The write-back callback is
        // assigned only afterwards.
        lipSyncSensitivity.Set(salsaData.MicSensitivity);
        // The callback receives the mapped sensitivity, not the raw 0–1 slider position.
        lipSyncSensitivity.onValueChanged = (value) => {
            GameMain.Instance.LipSyncMgr.Variable.MicSensitivity = value;
        };

        // 視線をカメラに向けるか
        ItemSelectButton isEyeToCam = CreateItem<ItemSelectButton>("視線をカメラに向ける");
        isEyeToCam.textLeft.text = "On";
        isEyeToCam.textRight.text = "Off";
        isEyeToCam.Set(ControllerShortcutSettingData.config.isEyeToCam);
        isEyeToCam.onClickIsLeft = (isLeft) =>
        {
            ControllerShortcutSettingData.config.isEyeToCam = isLeft;
        };
    }

    /// <summary>
    /// VIVEコントローラーの各ボタンに対して項目を作る
    /// </summary>
    private void CreateViveItems()
    {

    }

    /// <summary>
    /// 指定した項目をアクティブにする関数
    /// </summary>
    /// <param name="itemKey"></param>
    /// <param name="isActive"></param>
    /// <param name="isEnableError"></param>
    private void SetActiveItem(string itemKey, bool isActive, bool isEnableError = true)
    {
        Item item;
        if (!m_ItemDic.TryGetValue(itemKey, out item))
        {
            // Passing false for isEnableError lets callers try a label that may not exist and
            // return silently.
            if (isEnableError)
            {
                var message = $"[VRFaceShortcutConfig] コンフィグ項目" +
                    $"に「{itemKey}」は存在しません";
                Debug.LogError(message);
                NDebug.Assert(message, false);
            }
            return;
        }

        // Calling again with the same state does nothing and does not flag a reposition.
        if (item.gameObject.activeSelf != isActive)
        {
            item.gameObject.SetActive(isActive);
            m_IsUpdateReposition = true;
        }
    }

    /// <summary>
    /// Resolves path under gameObject and returns its T component, reporting through NDebug.Assert
    /// and Debug.LogError when the object or the component is missing.
    /// </summary>
    private static T GetChildObject<T>(GameObject gameObject, string path)
    {
        var obj = UTY.GetChildObject(gameObject, path, false);
        if (obj == null)
        {
            var message = $"[VRFaceShortcutConfig] {gameObject.name}/{path}" +
                $"が見つかりませんでした";
            NDebug.Assert(message, false);
            Debug.LogError(message);
        }

        T comp = obj.GetComponent<T>();
        if (comp == null)
        {
            var message = $"[VRFaceShortcutConfig] {gameObject.name}/{path}に、" +
                $"\n{typeof(T)}のコンポーネントがありませんでした";
            NDebug.Assert(message, false);
            Debug.LogError(message);
        }
        return comp;
    }

    /// <summary>
    /// Base class for one row. Each row has a Text child named "name" for its label. Subclasses
    /// find their own controls in Awake and override Set to accept a boxed value.
    /// </summary>
    public abstract class Item : MonoBehaviour
    {
        private Text m_Label;

        /// <summary>
        /// 各Itemのコンポーネントでoverrideして、適切にvalueを変換してください
        /// </summary>
        /// <param name="value"></param>
        public abstract void Set(object value);

        public Text label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }

        protected virtual void Awake()
        {
            // For clones, this runs when CreateItem activates them.
            m_Label = GetChildObject<Text>(gameObject, "name");
        }
    }

    public class ItemSlider : Item
    {
        private Slider m_Slider;
        public Slider slider
        {
            get { return m_Slider; }
            private set { m_Slider = value; }
        }

        /// <summary>
        /// The slider's raw value is used as the 0–1 position that value maps onto the range from
        /// min to max.
        /// </summary>
        public float normalizedValue
        {
            get { return slider.value; }
            set { slider.value = value; }
        }

        public float min
        {
            get { return m_Min; }
            set { m_Min = value; }
        }
        private float m_Min = 0;

        public float max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }
        private float m_Max = 1;

        public float value
        {
            // For example, with min 1, max 10 and a slider at 0.5, Lerp gives 5.5; Lerp clamps its
            // position to the 0–1 range.
            get { return Mathf.Lerp(min, max, normalizedValue); }
            // InverseLerp clamps, so values outside min..max pin the slider to an end; if min
            // equals max, it returns 0.
            set { normalizedValue = Mathf.InverseLerp(min, max, value); }
        }

        public Action<float> onValueChanged
        {
            get;
            set;
        }

        protected override void Awake()
        {
            base.Awake();

            slider = GetChildObject<Slider>(gameObject, "slider");

            // m_Slider
            slider.onValueChanged.AddListener((float val) =>
            {
                if (onValueChanged != null)
                {
                    onValueChanged(value);
                }
            });
        }

        public override void Set(object value)
        {
            // The unboxing cast needs a boxed float; a boxed int or double throws
            // InvalidCastException.
            this.value = (float)value;
        }
    }

    public class ItemSelectButton : Item
    {
        /// <summary>
        /// Unselected buttons are drawn half transparent, and the selected one is opaque white.
        /// </summary>
        private static Color ButtonDefaultColor = new Color(1, 1, 1, 0.5f);
        private static Color ButtonClickedColor = Color.white;

        private Button m_ButtonRight;
        public Button buttonRight
        {
            get { return m_ButtonRight; }
            private set { m_ButtonRight = value; }
        }

        private Button m_ButtonLeft;
        public Button buttonLeft
        {
            get { return m_ButtonLeft; }
            private set { m_ButtonLeft = value; }
        }

        private Text m_TextRight;
        public Text textRight
        {
            get { return m_TextRight; }
            private set { m_TextRight = value; }
        }

        private Text m_TextLeft;
        public Text textLeft
        {
            get { return m_TextLeft; }
            private set { m_TextLeft = value; }
        }

        public Action<bool> onClickIsLeft
        {
            get;
            set;
        }

        protected override void Awake()
        {
            base.Awake();

            buttonRight = GetChildObject<Button>(gameObject, "button right");

            buttonLeft = GetChildObject<Button>(gameObject, "button left");

            // Each button's caption is the first Text found among its children.
            textRight = buttonRight.GetComponentInChildren<Text>();
            textLeft = buttonLeft.GetComponentInChildren<Text>();

            // The right button reports false and the left button reports true; the callback runs
            // before the colors are updated.
            buttonRight.onClick.AddListener(() =>
            {
                if (onClickIsLeft != null)
                {
                    onClickIsLeft(false);
                }
                OnClickButton(false);
            });
            buttonLeft.onClick.AddListener(() =>
            {
                if (onClickIsLeft != null)
                {
                    onClickIsLeft(true);
                }
                OnClickButton(true);
            });
        }

        /// <summary>
        /// Only normalColor is changed, so the highlighted and pressed colors keep their inspector
        /// settings.
        /// </summary>
        private void OnClickButton(bool isLeft)
        {
            var lcolor = buttonLeft.colors;
            lcolor.normalColor = isLeft ? ButtonClickedColor : ButtonDefaultColor;
            buttonLeft.colors = lcolor;

            var rcolor = buttonRight.colors;
            rcolor.normalColor = !isLeft ? ButtonClickedColor : ButtonDefaultColor;
            buttonRight.colors = rcolor;
        }

        /// <summary>
        /// Invoking onClick runs the same listeners as a real press, including onClickIsLeft once
        /// it is assigned.
        /// </summary>
        public void Emulate(bool isLeft)
        {
            Button button = isLeft ? buttonLeft : buttonRight;
            button.onClick.Invoke();
        }

        public override void Set(object value)
        {
            // Expects a boxed bool: true selects the left button, which the default rows label
            // "On".
            Emulate((bool)value);
        }
    }
}
