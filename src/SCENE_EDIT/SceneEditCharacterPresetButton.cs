/*
 * Extends the selectable button with a thumbnail, a label and a preset-type panel that has its own
 * label, exposing each through a getter for the code that fills in preset entries. Selection
 * state, events and the selected-frame animation come from ButtonSelectSystem.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;
  using rentara;

  // キャラプリセット選択ボタン
  public class SceneEditCharacterPresetButton : ButtonSelectSystem {

    [SerializeField]
    private RawImage m_thumb = null;

    [SerializeField]
    private Text m_label = null;

    [SerializeField]
    private CanvasGroup m_presetTypePanel = null;

    [SerializeField]
    private Text m_presetTypeLabel = null;


    // Properties.
    //----------------------------------------

    public RawImage Thumb {
      get { return this.m_thumb; }
    }

    public Text Label {
      get { return this.m_label; }
    }

    public CanvasGroup PresetTypePanel {
      get { return this.m_presetTypePanel; }
    }

    public Text PresetTypeLabel {
      get { return this.m_presetTypeLabel; }
    }
  }
}
