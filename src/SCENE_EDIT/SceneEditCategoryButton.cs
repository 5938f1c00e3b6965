/*
 * Adds a thumbnail image and a text label to the selectable button. SceneEditCategoryWindow fills
 * both when it clones one button per category entry.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;
  using rentara;

  // カテゴリー選択ボタン
  public class SceneEditCategoryButton : ButtonSelectSystem {

    [SerializeField]
    private RawImage m_thumb = null;

    [SerializeField]
    private Text m_label = null;


    // Properties.
    //----------------------------------------

    public RawImage Thumb {
      get { return this.m_thumb; }
    }

    public Text Label {
      get { return this.m_label; }
    }
  }
}
