/*
 * Tracks whether a UI button is selected and shows it by making the frame image fully opaque or
 * fully transparent. A caller keeps one shared ButtonMgr reference for the current selection and
 * passes it by ref to TrySelect. TrySelect clears the previous holder's frame, stores this
 * instance in the reference and reports whether the selection changed. Awake starts every button
 * unselected, and OnEnable reapplies the stored flag to the frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
    [System.Obsolete]
    [RequireComponent(typeof(Button))]
    public class ButtonMgr : MonoBehaviour
    {
        [SerializeField]
        private bool _isSelected = false;
        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private Image _bg = null;
        [SerializeField]
        private RawImage _thumb = null;
        [SerializeField]
        private Text _label = null;
        [SerializeField]
        private Image _frame = null;
        [SerializeField]
        private Image _mask = null;
        [SerializeField]
        private Image _targetGraphic = null;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Only the frame's alpha changes, so it stays active while hidden; _frame must be
                // assigned in the Inspector for this setter to work.
                _frame.canvasRenderer.SetAlpha(_isSelected ? 1 : 0);
            }
        }
        public Button Button { get { return _button; } }
        public Image P_BG { get { return _bg; } }
        public RawImage P_Thumb { get { return _thumb; } }
        public Text P_Label { get { return _label; } }
        public Image P_Frame { get { return _frame; } }
        public Image P_Mask { get { return _mask; } }
        public Image P_TargetGraphic { get { return _targetGraphic; } }

        void Awake()
        {
            IsSelected = false;
        }
        void OnEnable()
        {
            // Assigning the property to itself reruns the setter, so the frame alpha matches the
            // stored flag again after re-enabling.
            IsSelected = IsSelected;
        }
        /// <summary>
        /// 選択状態にする
        /// 以前に選択状態だったボタンが存在する場合、そちらは非選択状態にする。
        /// </summary>
        /// <param name="bm"></param>
        public bool TrySelect(ref ButtonMgr bm)
        {
            bool result = false;
            // A null reference means no button is selected yet, so this one becomes the selection.
            if (bm == null)
            {
                bm = this;
                bm.IsSelected = true;
                result = true;
            }
            else
            {
                // 選択しなおし
                if (bm.Equals(this))
                {
                    // 初期登録時にイベント登録されていないと
                    // 呼び出されない点に注意
                    bm.IsSelected = true;
                    // Returning false when the same button is picked again lets the caller tell a
                    // repeated click from a real change.
                    result = false;//呼び出し元へのベネフィットとして
                }
                else
                {
                    // 別ボタンを選択していた
                    bm.IsSelected = false;
                    bm = this;
                    bm.IsSelected = true;
                    result = true;
                }
            }
            return result;
        }

    }
}
