/*
 * Turns a cursor's local position inside a rectangle into chroma on the x axis and brightness on
 * the y axis. Pointer press and drag move the cursor and raise OnPickerDrag, and
 * SetPickerGrayColor tints the background image to a full-strength hue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using rentara;

namespace SCENE_EDIT
{
    /// <summary>
    /// 色選択用ピッカー
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class EditColorPicker : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        /// <summary>
        /// 彩度
        /// </summary>
        public int Chroma
        {
            get
            {
                // The position is divided by the width, so x from 0 to width maps to 0 to 255
                // before the +1; x at half width gives (int)127.5 + 1 = 128, and full width gives
                // 256.
                var buf = _cursor.localPosition.x / _rectTransform.rect.width;
                return (int)(buf * byte.MaxValue) + 1;
            }

            set
            {
                // The inverse scale, less the getter's +1, clamped into the rect.
                var buf = (float)(value - 1) / byte.MaxValue;
                var x = Mathf.Clamp(buf * _rectTransform.rect.width, 0, _rectTransform.rect.width);
                _cursor.localPosition = new Vector2(x, _cursor.localPosition.y);
            }
        }

        /// <summary>
        /// 明度
        /// </summary>
        public int Brightness
        {
            get
            {
                var buf = _cursor.localPosition.y / _rectTransform.rect.height;
                // Brightness spans twice the chroma range: y at full height gives (int)510 + 1 =
                // 511, and y at 0 gives 1.
                return (int)(buf * byte.MaxValue * 2) + 1;
            }

            set
            {
                // A value of 1 puts the cursor at y = 0, and values above 511 clamp to the top
                // edge.
                var buf = (float)(value - 1) / (byte.MaxValue * 2);
                var y = Mathf.Clamp(buf * _rectTransform.rect.height, 0, _rectTransform.rect.height);
                _cursor.localPosition = new Vector2(_cursor.localPosition.x, y);
            }
        }

        public UnityEvent OnPickerDrag { get { return m_onPickerDrag; } }


        [SerializeField, ReadOnly]
        private RectTransform _rectTransform = null;

        [SerializeField]
        private RawImage _pickerGray = null;

        [SerializeField]
        private Transform _cursor = null;


        #region Event

        // ドラッグ
        [SerializeField]
        private UnityEvent m_onPickerDrag;

        #endregion


        #region Public method

        /// <summary>
        /// クリック時のイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // A press moves the cursor to the pointer position without the clamping that OnDrag
            // applies.
            _cursor.position = eventData.position;
            m_onPickerDrag.Invoke();
        }

        /// <summary>
        /// ドラッグ中のイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnDrag(PointerEventData eventData)
        {
            _cursor.position = eventData.position;

            // 範囲制限
            var x = Mathf.Clamp(_cursor.localPosition.x, 0, _rectTransform.rect.width);
            var y = Mathf.Clamp(_cursor.localPosition.y, 0, _rectTransform.rect.height);
            _cursor.localPosition = new Vector2(x, y);

            m_onPickerDrag.Invoke();
        }

        // 色画帳の背景色を変更
        public void SetPickerGrayColor(float hue)
        {
            // Saturation and value are both 1, so only the hue changes the tint.
            _pickerGray.color = Color.HSVToRGB(hue, 1f, 1f);
        }
        #endregion
    }
}
