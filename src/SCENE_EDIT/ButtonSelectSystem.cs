/*
 * Keeps a selected or unselected state for a Button and, while it is selected, animates an
 * optional Graphic's alpha and scale every frame with a coroutine started on CoroutineHandler.
 * Setting IsSelected fires the change, select and unselect events only on real transitions.
 * Selecting starts the animation and shows the graphic. Unselecting stops it, puts alpha and scale
 * back to 1 and hides the graphic. Awake starts the animation when the component begins already
 * selected.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.Events;
  using rentara;

  [DisallowMultipleComponent]
  [RequireComponent (typeof (Button))]
  public class ButtonSelectSystem : MonoBehaviour {

    [SerializeField]
    [global::ReadOnly]
    private Button _button = null;

    [SerializeField]
    [Space (10)]
    private bool _isSelected = false;

    [SerializeField, global::InspectorName ("選択時に表示するGraphic")]
    private Graphic _graphic = null;

    [SerializeField]
    [Space (10)]
    private UnityEvent _onChangeSelect = null;

    [SerializeField]
    private UnityEvent _onSelect = null;

    [SerializeField]
    private UnityEvent _onUnSelect = null;


    // フレームアニメインスタンス
    private Coroutine m_frameAnim = null;


    // Properties.
    //-----------------------------------------------------

    public Button Button {
      get { return this._button; }
    }

    public bool IsSelected {
      get { return this._isSelected; }
      set {
        // The events fire before _isSelected is written below, so any listener that reads
        // IsSelected still sees the old state.
        if (this._isSelected != value) {
          this._onChangeSelect.Invoke ();
        }

        if (!this._isSelected && value) {
          this._onSelect.Invoke ();

          // フレームアニメ開始
          if (this.m_frameAnim == null) {
            // The null check keeps a second animation from starting if one is already stored.
            this.m_frameAnim = CoroutineHandler.StartCoroutine (this.FrameAnim ());
          }
        }

        if (this._isSelected && !value) {
          this._onUnSelect.Invoke ();

          // フレームアニメ終了
          this.StopFrameAnim ();
          // After stopping, alpha and scale are reset to 1 so the graphic is not left frozen
          // partway through a pulse.
          this.SetGraphicAlpha (1f);
          this.SetGraphicSize (1f);
        }

        // The graphic is enabled only while selected. Awake does not set it, so its first state
        // comes from the scene.
        if (this._graphic != null) {
          this._graphic.enabled = value;
        }
        this._isSelected = value;
      }
    }

    public Graphic Graphic {
      get { return this._graphic; }
    }

    public UnityEvent OnChangeSelect {
      get { return this._onChangeSelect; }
    }

    public UnityEvent OnSelect {
      get { return this._onSelect; }
    }

    public UnityEvent OnUnSelect {
      get { return this._onUnSelect; }
    }


    // Unity events.
    //-----------------------------------------------------

    // 起動処理.
    private void Awake () {
      if (this._isSelected) {
        // フレームアニメ開始
        if (this.m_frameAnim == null) {
          this.m_frameAnim = CoroutineHandler.StartCoroutine (this.FrameAnim ());
        }
      } else {
        // A button that starts unselected gets full alpha and scale without running the animation.
        this.SetGraphicAlpha (1f);
        this.SetGraphicSize (1f);
      }
    }

    // The pulse runs on the shared handler, so it is stopped with the button.
    private void OnDestroy () {
      this.StopFrameAnim ();
    }

    // フレームアニメ用コルーチン.
    private System.Collections.IEnumerator FrameAnim () {
      if (this._graphic == null) {
        yield break;
      }

      this.SetGraphicAlpha (1f);
      this.SetGraphicSize (1f);
      while (true) {
        // Both values are recomputed from Time.time on every pass, and the yield below makes the
        // loop run once per frame until StopFrameAnim ends it.
        this.SetGraphicAlpha (KhUtility.PingPong (Time.time, 0f, 1f, 1f));
        this.SetGraphicSize (KhUtility.PingPong (Time.time, 0.95f, 1f, 1f));
        yield return null;
      }
    }

    // フレームアニメ停止.
    private void StopFrameAnim () {
      if (this.m_frameAnim != null) {
        // It is stopped through the same CoroutineHandler that started it. Clearing the reference
        // lets the next select start a new animation.
        CoroutineHandler.StopCoroutine (this.m_frameAnim);
        this.m_frameAnim = null;
      }
    }

    // グラフィック表示アルファ値セット.
    private void SetGraphicAlpha (float f_alpha) {
      if (this._graphic == null) {
        return;
      }
      // Color is a struct, so it is copied, its alpha is changed and it is assigned back; writing
      // .a on the property directly would not compile.
      var graphicColor = this._graphic.color;
      graphicColor.a = f_alpha;
      this._graphic.color = graphicColor;
    }

    // グラフィック表示サイズセット.
    private void SetGraphicSize (float f_size) {
      if (this._graphic == null) {
        return;
      }
      // The scale is uniform on all three axes, so 0.95 shrinks the graphic to 95% in every
      // direction.
      this._graphic.transform.localScale = new Vector3 (f_size, f_size, f_size);
    }
  }
}
