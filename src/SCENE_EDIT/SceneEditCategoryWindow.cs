/*
 * Runs a fading window that lists category buttons for one CategoryType. A coroutine on
 * CoroutineHandler builds them one per frame from the enabled entries of the matching data class.
 * Opening and closing first close the menu item, body figure and preset windows, stop an
 * unfinished build, reset the selection group, remove every cloned button except the template and
 * scroll back to the origin. Open then starts a fresh build. Clicks go through ObjectSelectGroup,
 * which sets IsSelected on the buttons and decides whether an entry's ExecEvent runs, and parts
 * categories also disable buttons by per-property rules.
 */
namespace SCENE_EDIT {
  using UnityEngine;
  using UnityEngine.UI;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using rentara;

  // カテゴリー選択ウインドウ
  // プリセットボタンやメニューボタンの処理割り当て
  public class SceneEditCategoryWindow : FadePanelBase {

    /// <summary>
    /// NONE matches no case in CreateView, so opening with it builds no buttons.
    /// </summary>
    public enum CategoryType {
      NONE,
      CHARA_PRESET,
      CUSTOM_PARTS,
      DRESS_PARTS,
      BODY_PARTS,
      BODY_FIGURE
    }

    // Path : ScrollRect
    //-------------------------------------------
    /// <summary>
    /// ScrollRect
    /// </summary>
    [Header ("Path : ScrollRect")]
    [SerializeField]
    private ScrollRect m_scrollView = null;
    private const string ScrollViewFindPath = "ScrollRect";


    // Path : ScrollRect/Viewport/Content/CategoryButton
    //-------------------------------------------
    /// <summary>
    /// ScrollRect/Viewport/Content/CategoryButton
    /// </summary>
    [Header ("Path : ScrollRect/Viewport/Content/CategoryButton")]
    [SerializeField]
    private SceneEditCategoryButton m_categoryButtonPrefab = null;
    private const string CategoryButtonPrefabFindPath = "ScrollRect/Viewport/Content/CategoryButton";


    // Path : Arrow
    //-------------------------------------------
    /// <summary>
    /// Arrow
    /// </summary>
    [Header ("Path : Arrow")]
    [SerializeField]
    private SceneEditArrow m_arrow = null;
    private const string ArrowFindPath = "Arrow";

    // 生成用コルーチン制御用インスタンス
    private Coroutine m_createView = null;

    // 選択オブジェクトグループ
    private ObjectSelectGroup m_selectHolderButton = new ObjectSelectGroup (1);


    // Properties.
    //-----------------------------------------------------

    public SceneEditArrow Arrow {
      get { return this.m_arrow; }
    }

    // コルーチン動作中フラグ
    private bool IsCoroutineRunning {
      // m_createView is non-null while a build is running. It is cleared when CreateView finishes
      // or when Open or Close stops it.
      get { return !(this.m_createView == null); }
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
      this.m_categoryButtonPrefab.gameObject.SetActive (false);
    }


    // Inherits on function event.
    //-----------------------------------------------------

    // 起動事前処理.
    protected override void OpenInitialize () {

      // Base.
      base.OpenInitialize ();

      // 他ウインドウを閉じる
      SceneEdit.Instance.MenuItemWindow.Close (0.25f, null);
      SceneEdit.Instance.BodyFigureWindow.Close (0.25f, null);
      SceneEdit.Instance.CharacterPresetWindow.Close (0.25f, null);

      // コルーチン停止
      if (this.IsCoroutineRunning) {
        CoroutineHandler.StopCoroutine (this.m_createView);
        this.m_createView = null;
      }

      // 選択解除
      this.m_selectHolderButton.Reset ();

      // 全子削除.
      this.m_scrollView.content.DestroyFindAllChild (child => child != this.m_categoryButtonPrefab.transform);

      // スクロールリセット.
      this.m_scrollView.PositionResetH0V0 (0f, null);

      // 操作可能.
      this.Interactable = true;
    }

    // 終了後処理.
    protected override void CloseFinalize () {

      // Base.
      base.CloseFinalize ();

      // 他ウインドウを閉じる
      SceneEdit.Instance.MenuItemWindow.Close (0.25f, null);
      SceneEdit.Instance.BodyFigureWindow.Close (0.25f, null);
      SceneEdit.Instance.CharacterPresetWindow.Close (0.25f, null);

      // コルーチン停止
      if (this.IsCoroutineRunning) {
        CoroutineHandler.StopCoroutine (this.m_createView);
        this.m_createView = null;
      }

      // 選択解除
      this.m_selectHolderButton.Reset ();

      // 全子削除.
      this.m_scrollView.content.DestroyFindAllChild (child => child != this.m_categoryButtonPrefab.transform);

      // スクロールリセット.
      this.m_scrollView.PositionResetH0V0 (0f, null);

      // 操作不能.
      this.Interactable = false;
    }

    // 起動.
    public void Open (CategoryType f_type) {

      // 起動.
      base.Open (0.25f, null);

      // The handle is kept so that a later OpenInitialize or CloseFinalize can stop this build.
      this.m_createView = CoroutineHandler.StartCoroutine (this.CreateView (f_type));
    }


    // 各カテゴリ用の処理割り当て
    // ボタンクリック時の処理などはここで決める
    private IEnumerator CreateView (CategoryType f_type) {

      // A type with no case falls straight through to the end, where the handle is cleared.
      switch (f_type) {
        case CategoryType.CUSTOM_PARTS:
        case CategoryType.DRESS_PARTS:
        case CategoryType.BODY_PARTS:
          // Load is called at the start of every build of these categories.
          EditCategoryPartsData.Load ();
          // One parts table serves three categories. An entry is shown only when its ID is enabled
          // and its Type equals the requested type.
          EditCategoryPartsData[] dataListMPN = (EditCategoryPartsData.DataList.Where (
            (element) => { return EditCategoryPartsData.EnabledList.Contains (element.ID) && element.Type == f_type; }
            )).ToArray ();

          foreach (EditCategoryPartsData data in dataListMPN) {
            // Each button is a clone of the template, which Start hid, so it must be activated.
            var categoryButton = Instantiate (this.m_categoryButtonPrefab, this.m_scrollView.content);
            categoryButton.gameObject.SetActive (true);
            categoryButton.Label.text = string.Empty;
            categoryButton.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture (data.IconFileName);
            categoryButton.Button.onClick.AddListener (
              () => {
                // For custom parts, ExecEvent runs whatever Select returns. For the other types it
                // runs only when Select returns true.
                if (data.Type == CategoryType.CUSTOM_PARTS) {
                  // カスタムパーツの場合は選択中でも処理を走らせる
                  this.m_selectHolderButton.Select (categoryButton, b => { categoryButton.IsSelected = b; });
                  data.ExecEvent (categoryButton.gameObject);
                } else {
                  // それ以外は処理判定
                  if (this.m_selectHolderButton.Select (categoryButton, b => { categoryButton.IsSelected = b; })) {
                    data.ExecEvent (categoryButton.gameObject);
                  }
                }
              });

            // カスタムパーツの場合はさらにボタンロックを入れる
            if (data.Type == CategoryType.CUSTOM_PARTS) {
              // The button is locked when the maid has nothing to edit for that property. The
              // result is computed once, at build time.
              var attachPointList = SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN (data.Mpn);
              Dictionary<string, TBodySkin.HairLengthCtrl.HairLength> hairLengthDic =
                SceneEdit.Instance.EditMaid.body0.GetHairLengthListFromMPN (data.Mpn);
              switch (data.Mpn) {
                case MPN.hairt:
                case MPN.hairaho:
                  // 特殊条件
                  // 表示中なら金具付きも可
                  categoryButton.Button.interactable = (hairLengthDic != null ||
                                                        attachPointList.Count > 0);
                  break;
                case MPN.hairf:
                case MPN.hairr:
                case MPN.hairs:
                  // 表示中なら金具付きも可
                  categoryButton.Button.interactable = (hairLengthDic != null);
                  break;
                case MPN.acctatoo:
                case MPN.hokuro:
                case MPN.mayu:
                  // MenuItemWindowのマネージャーにリストがあるので取得する
                  categoryButton.Button.interactable = SceneEdit.Instance.MenuItemWindow.IsSubPropSelected (data.Mpn);
                  break;
                default:
                  // 接続点を持っていれば選択可能
                  categoryButton.Button.interactable = attachPointList.Count > 0;
                  break;
              }
            } else if (data.Type.EqualsOr (CategoryType.DRESS_PARTS, CategoryType.BODY_PARTS)) {
              // ボタンロックでメニュー表示数をチェック
              if (EditMenuItemData.ItemMenuDic.ContainsKey (data.Mpn)) {
                categoryButton.Button.interactable = EditMenuItemData.ItemMenuDic[data.Mpn].Count > 0;
              } else {
                categoryButton.Button.interactable = false;
              }
            }
            // Yielding after each button spreads creation over frames, one button per frame.
            yield return null;
          }
          break;
        case CategoryType.CHARA_PRESET:
          EditCategoryCharaPresetData.Load ();
          EditCategoryCharaPresetData[] dataListChara = (EditCategoryCharaPresetData.DataList.Where (
            (element) => { return EditCategoryCharaPresetData.EnabledList.Contains (element.Id); }
            )).ToArray ();

          foreach (EditCategoryCharaPresetData data in dataListChara) {
            var categoryButton = Instantiate (this.m_categoryButtonPrefab, this.m_scrollView.content);
            categoryButton.gameObject.SetActive (true);
            // The label's line-break marker is turned into a real newline.
            categoryButton.Label.text = data.ButtonLabel.Replace ("<<改行>>", "\n");
            categoryButton.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture (data.IconFileName);
            // Thumbnails are tinted by mode: the three save modes share one colour, the four load
            // modes another, and any other mode a third.
            switch (data.Mode) {
              case SceneEditCharacterPresetWindow.PresetMode.SAVE_MODE_ALL:
              case SceneEditCharacterPresetWindow.PresetMode.SAVE_MODE_WEAR:
              case SceneEditCharacterPresetWindow.PresetMode.SAVE_MODE_BODY:
                categoryButton.Thumb.color = new Color32 (155, 255, 160, 255);
                break;
              case SceneEditCharacterPresetWindow.PresetMode.LOAD_MODE_ALL:
              case SceneEditCharacterPresetWindow.PresetMode.LOAD_MODE_ALL_ONLY:
              case SceneEditCharacterPresetWindow.PresetMode.LOAD_MODE_WEAR:
              case SceneEditCharacterPresetWindow.PresetMode.LOAD_MODE_BODY:
                categoryButton.Thumb.color = new Color32 (155, 255, 242, 255);
                break;
              default:
                categoryButton.Thumb.color = new Color32 (255, 177, 241, 255);
                break;
            }
            categoryButton.Button.onClick.AddListener (
              () => {
                // Here, as in the body-figure case, ExecEvent runs only when Select returns true.
                if (this.m_selectHolderButton.Select (categoryButton, b => { categoryButton.IsSelected = b; })) {
                  data.ExecEvent (categoryButton.gameObject);
                }
              });
            yield return null;
          }
          break;
        case CategoryType.BODY_FIGURE:
          EditCategoryBodyFigureData.Load ();
          EditCategoryBodyFigureData[] dataListBodyFigure = (EditCategoryBodyFigureData.DataList.Where (
            (element) => { return EditCategoryBodyFigureData.EnabledList.Contains (element.ID); }
            )).ToArray ();

          foreach (EditCategoryBodyFigureData data in dataListBodyFigure) {
            var categoryButton = Instantiate (this.m_categoryButtonPrefab, this.m_scrollView.content);
            categoryButton.gameObject.SetActive (true);
            categoryButton.Label.text = string.Empty;
            categoryButton.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture (data.IconFileName);
            categoryButton.Button.onClick.AddListener (
              () => {
                if (this.m_selectHolderButton.Select (categoryButton, b => { categoryButton.IsSelected = b; })) {
                  data.ExecEvent (categoryButton.gameObject);
                }
              });
            yield return null;
          }
          break;
      }
      // This is reached only when the build finishes on its own, and it makes IsCoroutineRunning
      // false.
      this.m_createView = null;
    }
  }
}
