/*
 * Holds the Slider and Text label of one body-figure row. SceneEditBodyFigureWindow clones this
 * component once per property and sets each row's range, value, caption and change listener
 * through these getters.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;

  // ボディフィギュアスライダー
  public class SceneEditBodyFigureSlider : MonoBehaviour {

    [SerializeField]
    private Slider _slider = null;

    [SerializeField]
    private Text _label = null;


    // Properties.
    //-----------------------------------------------------

    public Slider Slider {
      get { return this._slider; }
    }

    public Text Label {
      get { return this._label; }
    }
  }
}
