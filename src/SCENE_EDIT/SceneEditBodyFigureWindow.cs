/*
 * Runs a fading window that builds one slider row for each entry of a property-to-label
 * dictionary, cloning a hidden template under the Sliders grid. Each slider writes its value back
 * to the edited maid and then reprocesses all props. Opening and closing both delete every cloned
 * row except the template and forget the sag slider, so each Open starts from an empty grid. The
 * bust row and the sag row are linked: moving the bust slider caps the sag slider's maximum
 * through MuneTareUpdate, which acts only when the dictionary had a sag entry.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;
  using System.Collections.Generic;
  using rentara;

  // ボディフィギュアスライダー選択ウインドウ
  public class SceneEditBodyFigureWindow : FadePanelBase {

    // Path : Sliders
    //-------------------------------------------
    /// <summary>
    /// Sliders
    /// </summary>
    [Header ("Path : Sliders")]
    [SerializeField]
    private Transform m_gridSliders = null;
    private const string GridSlidersFindPath = "Sliders";


    // Path : Sliders/BodyFigureSlider
    //-------------------------------------------
    /// <summary>
    /// Sliders/BodyFigureSlider
    /// </summary>
    [Header ("Path : Sliders/BodyFigureSlider")]
    [SerializeField]
    private SceneEditBodyFigureSlider m_bodyFigureSliderPrefab = null;
    private const string BodyFigureSliderPrefabFindPath = "Sliders/BodyFigureSlider";


    // Path : ArrowMask/Arrow
    //-------------------------------------------
    /// <summary>
    /// ArrowMask/Arrow
    /// </summary>
    [Header ("Path : ArrowMask/Arrow")]
    [SerializeField]
    private SceneEditArrow m_arrow = null;
    private const string ArrowFindPath = "ArrowMask/Arrow";

    // 変更対象スライダー
    private Slider m_muneTareSlider = null;


    // Properties.
    //-----------------------------------------------------

    public SceneEditArrow Arrow {
      get { return this.m_arrow; }
    }


    // Unity events.
    //-----------------------------------------------------

    // On function start.
    protected override void Awake () {

      // Base.
      base.Awake ();
    }

    // On function start.
    void Start () {

      // 雛形非表示.
      this.m_bodyFigureSliderPrefab.gameObject.SetActive (false);
    }


    // Inherits on function event.
    //-----------------------------------------------------

    // 起動事前処理.
    protected override void OpenInitialize () {

      // Base.
      base.OpenInitialize ();

      // 変更対象スライダー初期化
      this.m_muneTareSlider = null;

      // 全子削除.
      this.m_gridSliders.DestroyFindAllChild (child => child != this.m_bodyFigureSliderPrefab.transform);

      // 操作可能.
      this.Interactable = true;
    }

    // 終了後処理.
    protected override void CloseFinalize () {

      // Base.
      base.CloseFinalize ();

      // 変更対象スライダー初期化
      this.m_muneTareSlider = null;

      // 全子削除.
      this.m_gridSliders.DestroyFindAllChild (child => child != this.m_bodyFigureSliderPrefab.transform);

      // 操作可能.
      this.Interactable = true;
    }

    // 起動.
    public void Open (Dictionary<MPN, string> mpnDic) {

      // 起動.
      base.Open (0.25f, null);

      foreach (var pair in mpnDic) {
        // The clone is parented to the grid and activated, because Start hides the template it is
        // copied from.
        SceneEditBodyFigureSlider slider = Instantiate (this.m_bodyFigureSliderPrefab, this.m_gridSliders);
        slider.gameObject.SetActive (true);

        // Rows are made in the dictionary's enumeration order, and every entry gets a row. MuneL
        // and MuneTare get special wiring, and any other key takes the generic path.
        switch (pair.Key) {
          case MPN.MuneL:
            MaidProp MuneL = SceneEdit.Instance.EditMaid.GetProp (MPN.MuneL);
            MaidProp MuneS = SceneEdit.Instance.EditMaid.GetProp (MPN.MuneS);

            // フォーカスを胸へ
            SceneEdit.Instance.LookToMpn (MPN.MuneL, 0.5f);
            slider.Label.text = pair.Value;
            // -30 stands for MuneS at 100. For example, MuneL 40 and MuneS 50 give a start value
            // of 40 - 15 = 25.
            slider.Slider.minValue = -30;
            slider.Slider.maxValue = MuneL.max;
            // One bust slider drives two props: positive values are MuneL, negative values stand
            // for MuneS scaled back to 0 to -30, so the start position is MuneL minus 30% of MuneS.
            slider.Slider.value = MuneL.value - MuneS.value * 30 / 100f;
            // The listener is attached after the value is set, so the initial assignment does not
            // write props back.
            slider.Slider.onValueChanged.SetListener (
              (v) => {
                // Trace: v = 25 gives MuneL 25 and MuneS 0, and v = -15 gives MuneL 0 and MuneS 15
                // / 30 * 100 = 50. The int casts below truncate, so 12.7 becomes 12.
                float sliderL = v >= 0 ? v : 0;
                float sliderS = v >= 0 ? 0 : Mathf.Abs (v) / 30 * 100;


                // 値更新
                SceneEdit.Instance.EditMaid.SetProp (MPN.MuneL, (int) sliderL, false);
                // Both props are written first, and AllProcProp runs once afterwards to apply the
                // pair together.
                SceneEdit.Instance.EditMaid.SetProp (MPN.MuneS, (int) sliderS, false);

                SceneEdit.Instance.EditMaid.AllProcProp ();
                // The sag maximum follows the bust part only. Any negative slider value leaves
                // sliderL at 0, so the sag slider's maximum drops to 0.
                MuneTareUpdate (sliderL);
              });

            break;
          case MPN.MuneTare:
            // フォーカスを胸へ
            MaidProp MuneTare = SceneEdit.Instance.EditMaid.GetProp (MPN.MuneTare);
            SceneEdit.Instance.LookToMpn (MPN.MuneL, 0.5f);
            slider.Label.text = pair.Value;
            slider.Slider.minValue = MuneTare.min;
            // The sag maximum starts at MuneL's maximum, not its current value. It is only
            // narrowed once the bust slider moves.
            slider.Slider.maxValue = SceneEdit.Instance.EditMaid.GetProp (MPN.MuneL).max;
            slider.Slider.value = MuneTare.value;
            slider.Slider.onValueChanged.SetListener (
              (v) => {
                // 値更新
                SceneEdit.Instance.EditMaid.SetProp (MPN.MuneTare, (int) v, false);

                SceneEdit.Instance.EditMaid.AllProcProp ();
              });

            // 変更対象スライダー
            this.m_muneTareSlider = slider.Slider;
            break;
          default:
            // Generic path: the slider maps one to one onto the prop's min, max and value.
            MaidProp p = SceneEdit.Instance.EditMaid.GetProp (pair.Key);
            SceneEdit.Instance.LookToMpn (pair.Key, 0.5f);
            slider.Label.text = pair.Value;
            slider.Slider.minValue = p.min;
            slider.Slider.maxValue = p.max;
            slider.Slider.value = p.value;
            slider.Slider.onValueChanged.SetListener (
              (v) => {
                // 値更新
                SceneEdit.Instance.EditMaid.SetProp (pair.Key, (int) v, false);

                SceneEdit.Instance.EditMaid.AllProcProp ();
              });
            break;
        }
      }
    }

    /// <summary>
    /// Changes only the slider's maximum, and it does nothing when no sag row was built during this
    /// Open.
    /// </summary>
    private void MuneTareUpdate (float value) {
      if (this.m_muneTareSlider != null) {
        this.m_muneTareSlider.maxValue = value;
      }
    }
  }
}
