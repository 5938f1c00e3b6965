/*
 * Drives a two-level costume picker for the maid being edited in the scene editor. Show(mpn) fills
 * the main grid with one button per top-level item of that part, marks the one already worn, and
 * wires each click to an apply method chosen by part type. Apply methods write to
 * SceneEdit.Instance.EditMaid and call AllProcProp, and may open the sub grid with an item's child
 * variants via ShowOrHideSubItemWindow and SubShow. Tattoo and mole parts instead keep a bounded
 * list of stacked sub props, shared by the main buttons, the sub buttons and the delete button.
 * OpenInitialize and CloseFinalize reset all this shared state, so Show expects to run after Open.
 */
using System.Collections.Generic;
using rentara;
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
  public class SceneEditMenuItemWindow : FadePanelBase
  {
    #region 変数
    /// <summary>
    /// The header text records the hierarchy path under this window where the serialized reference
    /// is expected to be found.
    /// </summary>
    [HeaderAttribute("Path : MainItemWindow")]
    [SerializeField]
    private FadePanel m_mainItemWindow;
    private const string MainItemWindowFindPath = "MainItemWindow";

    [HeaderAttribute("Path : MainItemWindow/ScrollRect")]
    [SerializeField]
    private ScrollRect m_mainScrollView;
    private const string MainScrollViewFindPath = "MainItemWindow/ScrollRect";

    [HeaderAttribute("Path : MainItemWindow/ScrollRect/Viewport/Content")]
    [SerializeField]
    private GridLayoutGroup m_mainGrid;
    private const string MainGridFindPath = "MainItemWindow/ScrollRect/Viewport/Content";

    [HeaderAttribute("Path : MainItemWindow/ItemNameLabel")]
    [SerializeField]
    private Text m_itemNameLabel;
    private const string ItemNameLabelFindPath = "MainItemWindow/ItemNameLabel";

    [HeaderAttribute("Path : MainItemWindow/ArrowMask/Arrow")]
    [SerializeField]
    private SceneEditArrow m_arrowMain;
    private const string ArrowFindPath = "MainItemWindow/ArrowMask/Arrow";

    [HeaderAttribute("Path : MainItemWindow/Del")]
    [SerializeField]
    private SceneEditMenuItemContentButton m_buttonDel;
    private const string ButtonDelFindPath = "MainItemWindow/Del";

    [HeaderAttribute("Path : MainItemWindow/Random")]
    [SerializeField]
    private Button m_buttonRandom;
    private const string ButtonRandomFindPath = "MainItemWindow/Random";

    [HeaderAttribute("Path : SubItemWindow")]
    [SerializeField]
    private FadePanel m_subItemWindow;
    private const string SubItemWindowFindPath = "SubItemWindow";

    [HeaderAttribute("Path : SubItemWindow/ScrollRect")]
    [SerializeField]
    private ScrollRect m_subScrollView;
    private const string SubScrollViewFindPath = "SubItemWindow/ScrollRect";

    [HeaderAttribute("Path : SubItemWindow/ScrollRect/Viewport/Content")]
    [SerializeField]
    private GridLayoutGroup m_subGrid;
    private const string SubGridFindPath = "SubItemWindow/ScrollRect/Viewport/Content";

    [HeaderAttribute("Path : SubItemWindow/SubHeader/MayuDraw")]
    [SerializeField]
    private Button m_buttonMayuDraw;
    private const string ButtonMayuDrawFindPath = "SubItemWindow/SubHeader/MayuDraw";

    [HeaderAttribute("Path : SubItemWindow/SubHeader/PropCount/Label")]
    [SerializeField]
    private Text m_subPropCountLabel;
    private const string SubPropCountLabelFindPath = "SubItemWindow/SubHeader/PropCount/Label";

    [HeaderAttribute("Path : SubItemWindow/ArrowMask/Arrow")]
    [SerializeField]
    private SceneEditArrow m_arrowSub;
    private const string SubArrowFindPath = "SubItemWindow/ArrowMask/Arrow";

    [HeaderAttribute("Path : MainItemWindow/ScrollRect/Viewport/Content/MenuItemButton")]
    [SerializeField]
    private SceneEditMenuItemContentButton m_menuItemButtonPrefab;
    private const string MenuItemButtonPrefabFindPath = "MainItemWindow/ScrollRect/Viewport/Content/MenuItemButton";

    /// <summary>
    /// Tracks the highlighted main-grid button; every apply method that uses it runs its apply step
    /// only when Select returns true.
    /// </summary>
    private ObjectSelectGroup _selectHolderMainButton = new ObjectSelectGroup(1);
    private ObjectSelectGroup _selectHolderSubButton = new ObjectSelectGroup(1);
    /// <summary>
    /// The "delete" entry for tattoo and mole parts; it is set in Show, re-selected when the last
    /// stacked sub prop is removed, and deselected when a new one is added.
    /// </summary>
    private SubPropData _delSubProp = null;
    private ActionHolder _mainView = new ActionHolder();
    private ActionHolder _subView = new ActionHolder();

    private string _eyeColor = string.Empty;
    private string _mayuColor = string.Empty;
    /// <summary>
    /// Stacked sub props in slot order: the entry at index i is written to sub-prop slot i, so this
    /// order decides what the maid wears.
    /// </summary>
    private List<SubPropData> _selectSubProp = new List<SubPropData>();

    /// <summary>
    /// Maps each item shown in the main grid to the button created for it; it is cleared on open
    /// and close, and Dictionary.Add throws if one item appears twice in a single Show.
    /// </summary>
    private Dictionary<EditMenuItemData, SceneEditMenuItemContentButton> m_itemButtonList = new Dictionary<EditMenuItemData, SceneEditMenuItemContentButton>();

    #endregion 変数

    #region アクセサ
    public SceneEditArrow ArrowMain
    {
      get
      {
        return this.m_arrowMain;
      }
    }

    public SceneEditArrow ArrowSub
    {
      get
      {
        return this.m_arrowSub;
      }
    }

    public Dictionary<EditMenuItemData, SceneEditMenuItemContentButton> ItemButtonList
    {
      get
      {
        return this.m_itemButtonList;
      }
    }
    #endregion アクセサ

    #region パブリック関数
    public enum ContentSize
    {
      NONE,
      NORMAL_SIZE,
      SET_SIZE,
    }
    #endregion パブリック関数

    #region MonoBehaviour methods
    /// <summary>
    /// Closing the sub window also closes the colour palette, because the palette is only opened
    /// from sub-grid clicks.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      this._selectHolderMainButton.Reset();
      this._selectHolderSubButton.Reset();

      this.m_subItemWindow.OnClose.AddListener(() =>
      {
        SceneEdit.Instance.ColorPaletteWindow.Close();
      });
    }

    /// <summary>
    /// The template button sits inside the main content and is cloned for every entry, so it is
    /// hidden to keep it out of the grid.
    /// </summary>
    private void Start()
    {
      this.m_menuItemButtonPrefab.gameObject.SetActive(false);
    }
    #endregion MonoBehaviour methods

    #region パブリック関数

    /// <summary>
    /// Clears the state left by any earlier Show before the main window opens. Removing the Del and
    /// Random listeners matters because Show only adds listeners, so handlers would stack up across
    /// openings.
    /// </summary>
    protected override void OpenInitialize()
    {
      base.OpenInitialize();

      this.m_itemNameLabel.text = "アイテムを選択してください";
      this._selectHolderMainButton.Reset();
      this._selectHolderSubButton.Reset();
      this._delSubProp = null;
      this._selectSubProp.Clear();
      this._mainView.ResetAction();
      this._subView.ResetAction();

      // The predicate keeps the template button alive, since every later Instantiate clones it.
      this.m_mainScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });
      this.m_subScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });
      // The Del button stays disabled until Show finds an item marked IsDelete and hands the
      // shared button to that item.
      this.m_buttonDel.IsSelected = false;
      this.m_buttonDel.Button.interactable = false;
      this.m_buttonDel.Button.onClick.RemoveAllListeners();
      this.m_buttonRandom.onClick.RemoveAllListeners();
      this.m_itemButtonList.Clear();
      this.m_mainItemWindow.Open();
    }
    /// <summary>
    /// Runs the same reset as OpenInitialize, then also hides the sub grid, passes false to
    /// OpenMouthLookTooth and closes both panels.
    /// </summary>
    protected override void CloseFinalize()
    {
      base.CloseFinalize();

      this._selectHolderMainButton.Reset();
      this._selectHolderSubButton.Reset();
      this._delSubProp = null;
      this._selectSubProp.Clear();
      this._mainView.ResetAction();
      this._subView.ResetAction();

      this.m_mainScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });
      this.m_subScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });
      this.SubHide();
      SceneEdit.Instance.EditMaid.OpenMouthLookTooth(false);
      this.m_itemButtonList.Clear();
      this.m_mainItemWindow.Close();
      this.m_subItemWindow.Close();
    }

    #endregion MonoBehaviour methods

    #region プライベート関数

    /// <summary>
    /// Refreshes the "selected / max" counter every frame, but only while its header is active,
    /// which Show arranges only for tattoo and mole parts.
    /// </summary>
    private void Update()
    {
      if (this.m_subPropCountLabel.transform.parent.gameObject.activeSelf && this._selectSubProp != null)
      {
        this.m_subPropCountLabel.text = string.Format("選択 {0}/{1}", this._selectSubProp.Count, SceneEdit.Instance.SubPropMax);
      }
    }

    /// <summary>
    /// Flips the eyebrow draw priority, then shows it on the button: white means on and gray means
    /// off. Show applies the same colours when the eyebrow folder opens.
    /// </summary>
    public void SetMayuDraw()
    {
      SceneEdit.Instance.EditMaid.MayuDrawPriority = !SceneEdit.Instance.EditMaid.MayuDrawPriority;

      if (SceneEdit.Instance.EditMaid.MayuDrawPriority)
      {
        this.m_buttonMayuDraw.SetNormalColor(Color.white);
      }
      else
      {
        this.m_buttonMayuDraw.SetNormalColor(Color.gray);
      }
    }

    /// <summary>
    /// Int Random.Range excludes its upper bound, so with 5 actions the index is 0 to 4. Nothing
    /// happens while the character manager is busy.
    /// </summary>
    private void RandomItemSet(List<System.Action> actionList)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      actionList[UnityEngine.Random.Range(0, actionList.Count)].SafeExecute();
    }
    #region MainView

    /// <summary>
    /// Click handler for the delete entry of a stacked-prop part. It puts the delete item on the
    /// main slot, deselects every stacked main button, empties the list and destroys the sub-grid
    /// clones. It does nothing if the button is already selected.
    /// </summary>
    private void DelSubPropAction(ButtonSelectSystem button, EditMenuItemData item)
    {
      if (button.IsSelected)
      {
        return;
      }

      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      this.m_itemNameLabel.text = item.ItemName;
      SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
      SceneEdit.Instance.EditMaid.AllProcProp();

      foreach (SubPropData subPropData in this._selectSubProp)
      {
        subPropData.Mgr.IsSelected = false;
      }
      this._selectSubProp.Clear();

      this.m_subScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });
    }

    /// <summary>
    /// Removes one stacked sub prop. The main slot is cleared, then the remaining entries are
    /// written again to slots 0 to n-1, so gaps close: with [A,B,C], removing B leaves A in slot 0
    /// and C in slot 1. button is the main-grid button, which is deselected so that it can be
    /// clicked again.
    /// </summary>
    private void SubViewSubPropAction(ButtonSelectSystem button, EditMenuItemData item, SubPropData subData, GameObject subView)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      button.IsSelected = false;
      this._selectSubProp.Remove(subData);
      Destroy(subView);
      SceneEdit.Instance.EditMaid.DelProp(item.Mpn, false);

      for (int i = 0; i < this._selectSubProp.Count; i++)
      {
        var subPropData = this._selectSubProp[i];

        SceneEdit.Instance.EditMaid.SetSubProp(subPropData.Item.Mpn, i, subPropData.Item.MenuFileName);
      }

      SceneEdit.Instance.EditMaid.AllProcProp();

      // Once the list is empty, the delete entry becomes current again. Its click is invoked
      // before IsSelected is set, because DelSubPropAction returns early on a selected button.
      if (this._selectSubProp.Count <= 0)
      {
        this.m_itemNameLabel.text = this._delSubProp.Item.ItemName;
        this._delSubProp.Mgr.Button.onClick.Invoke();
        this._delSubProp.Mgr.IsSelected = true;
      }
    }

    /// <summary>
    /// Adds an item to the stack of sub props. Below SubPropMax it is appended. At the limit, the
    /// last entry is evicted by invoking its sub button, which runs SubViewSubPropAction, and the
    /// new item takes its slot. For example, with a max of 3 and [A,B,C], clicking D gives [A,B,D].
    /// </summary>
    private void MainViewSubPropAction(SceneEditMenuItemContentButton mgr, EditMenuItemData item)
    {
      // An item that is already stacked is ignored here; it is removed from the sub grid instead.
      if (mgr.IsSelected)
      {
        return;
      }

      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      this.m_itemNameLabel.text = item.ItemName;

      if (this._selectSubProp.Count < SceneEdit.Instance.SubPropMax)
      {
        SubPropData subData = new SubPropData();
        subData.Item = item;
        subData.Mgr = mgr;
        mgr.IsSelected = true;

        // The sub-grid clone reuses the thumbnail the main button already loaded, so it needs no
        // second load.
        SceneEditMenuItemContentButton subMgr = Instantiate(this.m_menuItemButtonPrefab, this.m_subScrollView.content);
        GameObject subView = subMgr.gameObject;
        subView.SetActive(true);
        subMgr.Thumb.texture = mgr.Thumb.texture;
        subMgr.Button.onClick.AddListener(() =>
        {
          this.SubViewSubPropAction(mgr, item, subData, subView);
        });
        subData.SubMgr = subMgr;
        this._selectSubProp.Add(subData);
        // The main slot is emptied and every stacked entry is written to slots 0 to n-1 again, so
        // the slots always match the list order.
        SceneEdit.Instance.EditMaid.DelProp(item.Mpn, false);

        for (int i = 0; i < this._selectSubProp.Count; i++)
        {
          var subPropData = this._selectSubProp[i];

          SceneEdit.Instance.EditMaid.SetSubProp(subPropData.Item.Mpn, i, subPropData.Item.MenuFileName);
        }

        SceneEdit.Instance.EditMaid.AllProcProp();
      }
      else {
        // With SubPropMax 1, evicting the only entry empties the list, and SubViewSubPropAction
        // then re-selects the delete entry. The deselect at the end of this method undoes that.
        SubPropData subData = this._selectSubProp[this._selectSubProp.Count - 1];
        subData.SubMgr.Button.onClick.Invoke();
        subData = new SubPropData();
        subData.Item = item;
        subData.Mgr = mgr;
        mgr.IsSelected = true;

        SceneEditMenuItemContentButton subMgr = Instantiate(this.m_menuItemButtonPrefab, this.m_subScrollView.content);
        GameObject subView = subMgr.gameObject;
        subView.SetActive(true);
        subMgr.Thumb.texture = mgr.Thumb.texture;
        subMgr.Button.onClick.AddListener(() =>
        {
          this.SubViewSubPropAction(mgr, item, subData, subView);
        });
        subData.SubMgr = subMgr;
        this._selectSubProp.Add(subData);
        SceneEdit.Instance.EditMaid.DelProp(item.Mpn, false);

        for (int i = 0; i < this._selectSubProp.Count; i++)
        {
          var subPropData = this._selectSubProp[i];

          SceneEdit.Instance.EditMaid.SetSubProp(subPropData.Item.Mpn, i, subPropData.Item.MenuFileName);
        }

        SceneEdit.Instance.EditMaid.AllProcProp();
      }

      // Any stacked item replaces the "delete" state, so the delete button loses its highlight.
      this._delSubProp.Mgr.IsSelected = false;
    }

    /// <summary>
    /// Applies a folder item (eye, eyebrow, skin) on its colour-set slot and tries to keep the
    /// current colour variant. The last '_' token of the worn file is matched against the last
    /// token of each child, so a worn "x_c05" picks child "y_c05".
    /// </summary>
    private void SetItemFolder(SceneEditMenuItemContentButton mgr, EditMenuItemData item)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      if (this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; }))
      {
        this.m_itemNameLabel.text = item.ItemName;

        // The match works on lowercased file names, so differences in case never break it.
        string mpnName = SceneEdit.Instance.EditMaid.GetProp(item.MpnColorSet).strFileName.ToLower();

        string[] menuNameSplit = mpnName.Split('_');
        string subMenuName = menuNameSplit[menuNameSplit.Length - 1];

        int i = 0;

        foreach (EditMenuItemData childMenu in item.ChildlenMenuList)
        {
          string[] childNameSplit = childMenu.MenuFileName.ToLower().Split('_');
          string childSubMenuName = childNameSplit[childNameSplit.Length - 1];

          if (subMenuName.Equals(childSubMenuName))
          {
            break;
          }

          i++;
        }

        // When i reached Count, no child matched and the first child is used. The index is only
        // valid when a match broke the loop early.
        if (i < item.ChildlenMenuList.Count)
        {
          SceneEdit.Instance.EditMaid.SetProp(item.MpnColorSet, item.ChildlenMenuList[i].MenuFileName, item.MenuRID, false);
        }
        else
        {
          SceneEdit.Instance.EditMaid.SetProp(item.MpnColorSet, item.ChildlenMenuList[0].MenuFileName, item.MenuRID, false);
        }

        SceneEdit.Instance.EditMaid.AllProcProp();

        // A skin folder change is followed by NailReset, as head and skin changes are in ItemSet.
        if (item.Mpn == MPN.folder_skin)
        {
          this.NailReset();
        }

        this.ShowOrHideSubItemWindow(item, mgr.gameObject);
      }
    }
    /// <summary>
    /// Used for set outfits. It does not go through the main select holder, so clicking never
    /// changes which main button is highlighted.
    /// </summary>
    private void SetItemApply(EditMenuItemData item, GameObject button)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      this.m_itemNameLabel.text = item.ItemName;
      SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
      SceneEdit.Instance.EditMaid.AllProcProp();

      this.ShowOrHideSubItemWindow(item, button);
    }
    /// <summary>
    /// Applies an ordinary item to its own slot, but only when the select holder accepts mgr. After
    /// a head or skin change the nails are applied again, then the sub grid is shown or hidden for
    /// the item's children.
    /// </summary>
    public void ItemSet(SceneEditMenuItemContentButton mgr, EditMenuItemData item)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      if (this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; }))
      {
        this.m_itemNameLabel.text = item.ItemName;
        SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
        SceneEdit.Instance.EditMaid.AllProcProp();

        if (item.Mpn == MPN.head || item.Mpn == MPN.skin)
        {
          this.NailReset();
        }

        this.ShowOrHideSubItemWindow(item, mgr.gameObject);
      }
    }

    /// <summary>
    /// Reads the worn nail file and RID, deletes the nail prop and sets it again with the same
    /// values, so the same nail item is applied again after the head or skin has changed.
    /// </summary>
    private void NailReset()
    {
      MaidProp nailMenu = SceneEdit.Instance.EditMaid.GetProp(MPN.accnail);
      string nailName = nailMenu.strFileName;
      int nailRid = nailMenu.nFileNameRID;
      SceneEdit.Instance.EditMaid.DelProp(MPN.accnail, false);
      SceneEdit.Instance.EditMaid.SetProp(MPN.accnail, nailName, nailRid, false);
      SceneEdit.Instance.EditMaid.AllProcProp();
    }

    #endregion MainView

    #region 表示

    /// <summary>
    /// メニュー表示
    /// </summary>
    /// <param name="mpn">表示したいメニューのパーツ</param>
    public void Show(MPN mpn)
    {
      // Open runs OpenInitialize, so the grids, lists and listeners are empty before this loop
      // fills them.
      this.Open();

      // Tattoo and mole parts show the stacked-prop counter; the eyebrow folder shows the
      // draw-priority toggle; every other part hides both.
      if (mpn.EqualsOr(MPN.acctatoo, MPN.hokuro))
      {
        this.m_subPropCountLabel.transform.parent.gameObject.SetActive(true);
        this.m_subPropCountLabel.gameObject.SetActive(true);
        this.m_buttonMayuDraw.gameObject.SetActive(false);
      }
      else if (mpn == MPN.folder_mayu)
      {
        this.m_subPropCountLabel.transform.parent.gameObject.SetActive(false);
        this.m_buttonMayuDraw.gameObject.SetActive(true);
        if (SceneEdit.Instance.EditMaid.MayuDrawPriority)
        {
          this.m_buttonMayuDraw.SetNormalColor(Color.white);
        }
        else
        {
          this.m_buttonMayuDraw.SetNormalColor(Color.gray);
        }
      }
      else
      {
        this.m_subPropCountLabel.transform.parent.gameObject.SetActive(false);
        this.m_buttonMayuDraw.gameObject.SetActive(false);
      }

      this.SetViewContentSize(mpn);

      // OpenMouthLookTooth gets true only for MPN.accha; CloseFinalize passes false again.
      SceneEdit.Instance.EditMaid.OpenMouthLookTooth(mpn == MPN.accha);

      // Each entry gets the same handler as the item's click, so the Random button behaves like
      // clicking a random item.
      List<System.Action> randSetList = new List<System.Action>();

      foreach (EditMenuItemData item in EditMenuItemData.ItemMenuDic[mpn])
      {
        // Child items are left out here; they appear in the sub grid when their parent is chosen.
        if (item.ParentMenu != null)
        {
          continue;
        }

        string mpnName = string.Empty;
        SceneEditMenuItemContentButton mgr = Instantiate(this.m_menuItemButtonPrefab, this.m_mainScrollView.content);
        GameObject button = mgr.gameObject;
        button.SetActive(true);
        button.name = item.ItemName;
        this.m_itemButtonList.Add(item, mgr);

        // A delete item does not keep its own clone: the fixed Del button stands in as mgr and is
        // enabled, and no thumbnail is queued for it.
        if (item.IsDelete)
        {
          Destroy(mgr.gameObject);
          mgr = this.m_buttonDel;
          this.m_buttonDel.Button.interactable = true;
        }
        else
          this._mainView.AddAction(() => { mgr.Thumb.texture = KhUtility.LoadTexture(item.IconFileName); });

        switch (mpn)
        {
          case MPN.set_maidwear:
          case MPN.set_mywear:
            // Set outfits never use the sub grid, so any open sub grid is hidden.
            this.SubHide();
            mgr.Button.onClick.AddListener(() =>
            {
              this.SetItemApply(item, mgr.gameObject);
            });
            randSetList.Add(() =>
            {
              this.SetItemApply(item, mgr.gameObject);
            });
            break;
          case MPN.acctatoo:
          case MPN.hokuro:
            // The delete entry becomes _delSubProp. It starts selected only when the maid has no
            // sub prop of this part in any slot.
            if (item.IsDelete)
            {
              this._delSubProp = new SubPropData();
              this._delSubProp.Item = item;
              this._delSubProp.Mgr = mgr;

              if (!this.IsSubPropSelected(item.Mpn))
              {
                this.DelSubPropAction(mgr, item);
                this._delSubProp.Mgr.IsSelected = true;
              }
              mgr.Button.onClick.AddListener(() =>
              {
                this.DelSubPropAction(mgr, item);
              });
            }
            else
            {
              // An item already worn as a sub prop gets its sub-grid clone built again, in the
              // order of ItemMenuDic, so the stack matches the saved state when the window
              // reopens.
              if (this.IsSubPropContains(item))
              {
                SubPropData subData = new SubPropData();
                subData.Item = item;
                subData.Mgr = mgr;
                mgr.IsSelected = true;

                SceneEditMenuItemContentButton subMgr = Instantiate(this.m_menuItemButtonPrefab, this.m_subScrollView.content);
                GameObject subView = subMgr.gameObject;
                subView.SetActive(true);
                subMgr.Thumb.texture = KhUtility.LoadTexture(item.IconFileName);
                subMgr.Button.onClick.AddListener(() =>
                {
                  this.SubViewSubPropAction(mgr, item, subData, subView);
                });
                subData.SubMgr = subMgr;
                this._selectSubProp.Add(subData);
              }

              mgr.Button.onClick.AddListener(() =>
              {
                this.MainViewSubPropAction(mgr, item);
              });
              randSetList.Add(() =>
              {
                this.MainViewSubPropAction(mgr, item);
              });
            }

            // Tattoo and mole parts always show the sub grid, which holds the stack.
            this.m_subItemWindow.Open();
            break;
          case MPN.folder_eye:
          case MPN.folder_mayu:
          case MPN.folder_skin:
            mpnName = SceneEdit.Instance.EditMaid.GetProp(item.MpnColorSet).strFileName.ToLower();
            // An item counts as worn when its own file or a child's file matches the colour-set
            // prop, compared in lower case.
            if (item.MenuFileName.ToLower().Equals(mpnName))
            {
              this.m_itemNameLabel.text = item.ItemName;
              this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; });
              this.ShowOrHideSubItemWindow(item, mgr.gameObject);
            }
            else
            {
              // Matching a child also selects the parent and opens its variants, but leaves the
              // name label unchanged.
              foreach (EditMenuItemData childItem in item.ChildlenMenuList)
              {
                if (childItem.MenuFileName.ToLower().Equals(mpnName))
                {
                  this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; });
                  this.ShowOrHideSubItemWindow(item, mgr.gameObject);
                }
              }
            }

            mgr.Button.onClick.AddListener(() =>
            {
              this.SetItemFolder(mgr, item);
            });
            randSetList.Add(() =>
            {
              this.SetItemFolder(mgr, item);
            });
            break;
          default:
            // Ordinary parts compare against the prop of the item's own slot, not the colour-set
            // slot.
            mpnName = SceneEdit.Instance.EditMaid.GetProp(item.Mpn).strFileName.ToLower();
            if (item.MenuFileName.ToLower().Equals(mpnName))
            {
              this.m_itemNameLabel.text = item.ItemName;
              this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; });
              this.ShowOrHideSubItemWindow(item, mgr.gameObject);
            }
            else
            {
              foreach (EditMenuItemData childItem in item.ChildlenMenuList)
              {
                if (childItem.MenuFileName.ToLower().Equals(mpnName))
                {
                  this._selectHolderMainButton.Select(mgr, (b) => { mgr.IsSelected = b; });
                  this.ShowOrHideSubItemWindow(item, mgr.gameObject);
                }
              }
            }

            mgr.Button.onClick.AddListener(() =>
            {
              this.ItemSet(mgr, item);
            });
            randSetList.Add(() =>
            {
              this.ItemSet(mgr, item);
            });
            break;
        }

        button.name = item.ItemName;
      }

      this.m_buttonRandom.onClick.AddListener(() =>
      {
        RandomItemSet(randSetList);
      });

      // Starts the queued thumbnail loads and scrolls the main grid back to its origin.
      this._mainView.StartActionCoroutine();
      this.m_mainScrollView.PositionResetH0V0();
    }

    /// <summary>
    /// メニュー非表示
    /// </summary>
    public void Hide()
    {
    }

    #endregion 表示

    #region SubView
    /// <summary>
    /// Used for set outfits in the sub grid. It changes no highlight and calls SetProp even if the
    /// item is already worn.
    /// </summary>
    private void SubSetItemApply(EditMenuItemData item)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      this.m_itemNameLabel.text = item.ItemName;
      SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
      SceneEdit.Instance.EditMaid.AllProcProp();
    }
    /// <summary>
    /// Applies a folder child. For colour sets, Select's result is ignored, so clicking the current
    /// colour again applies it again and reopens the palette. Otherwise it applies only when Select
    /// returns true. Skin also applies the nails again.
    /// </summary>
    private void SubFolderItemApply(bool isColors, SceneEditMenuItemContentButton mgr, EditMenuItemData item)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      if (isColors)
      {
        this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; });
        SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
        SceneEdit.Instance.EditMaid.AllProcProp();

        if (item.MultiColorID != MaidParts.PARTS_COLOR.NONE)
        {
          SceneEdit.Instance.ColorPaletteWindow.ColorPaletteShow(item.MultiColorID);
        }
      }
      else
      {
        if (this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; }))
        {
          this.m_itemNameLabel.text = item.ItemName;
          SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
          SceneEdit.Instance.EditMaid.AllProcProp();

          if (item.MultiColorID != MaidParts.PARTS_COLOR.NONE)
          {
            SceneEdit.Instance.ColorPaletteWindow.ColorPaletteShow(item.MultiColorID);
          }
        }
      }

      if (item.Mpn == MPN.folder_skin)
      {
        this.NailReset();
      }
    }
    /// <summary>
    /// Applies an ordinary child variant. Without colour sets, every attach point of the part is
    /// recorded in world space before SetProp and restored afterwards, so items placed on those
    /// points keep their pose when the variant changes.
    /// </summary>
    private void SubItemApply(bool isColors, SceneEditMenuItemContentButton mgr, EditMenuItemData item)
    {
      if (GameMain.Instance.CharacterMgr.IsBusy())
      {
        return;
      }

      if (isColors)
      {
        this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; });
        SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
        SceneEdit.Instance.EditMaid.AllProcProp();

        if (item.MultiColorID != MaidParts.PARTS_COLOR.NONE)
        {
          SceneEdit.Instance.ColorPaletteWindow.ColorPaletteShow(item.MultiColorID);
        }
      }
      else
      {
        if (this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; }))
        {
          this.m_itemNameLabel.text = item.ItemName;

          List<AttachPointData> apList = new List<AttachPointData>();
          foreach (var apinfo in SceneEdit.Instance.EditMaid.body0.GetAttachPointListFromMPN(item.Mpn))
          {
            Vector3 vec = Vector3.zero;
            Quaternion quaternion = Quaternion.identity;
            Vector3 scale = Vector3.zero;
            SceneEdit.Instance.EditMaid.body0.GetAttachPointWorld(apinfo.Key, apinfo.Value, out vec, out quaternion, out scale);

            apList.Add(new AttachPointData(apinfo.Key, apinfo.Value, vec, quaternion, scale));
          }

          SceneEdit.Instance.EditMaid.SetProp(item.Mpn, item.MenuFileName, item.MenuRID, false);
          foreach (AttachPointData ap in apList)
          {
            SceneEdit.Instance.EditMaid.body0.SetAttachPointWorld(ap.SlotID, ap.Apname, ap.Pos, ap.Rot, ap.Scale);
          }
          SceneEdit.Instance.EditMaid.AllProcProp();

          if (item.MultiColorID != MaidParts.PARTS_COLOR.NONE)
          {
            SceneEdit.Instance.ColorPaletteWindow.ColorPaletteShow(item.MultiColorID);
          }
        }
      }
      if (item.Mpn == MPN.head || item.Mpn == MPN.skin)
      {
        this.NailReset();
      }
    }
    /// <summary>
    /// World-space snapshot of one attach point, captured by GetAttachPointWorld and passed back to
    /// SetAttachPointWorld.
    /// </summary>
    private struct AttachPointData
    {
      public AttachPointData(TBody.SlotID f_slotID, string f_apname, Vector3 f_pos, Quaternion f_rot, Vector3 f_scale)
      {
        this.SlotID = f_slotID;
        this.Apname = f_apname;
        this.Pos = f_pos;
        this.Rot = f_rot;
        this.Scale = f_scale;
      }

      public TBody.SlotID SlotID
      {
        get;
        set;
      }
      public string Apname
      {
        get;
        set;
      }
      public Vector3 Pos
      {
        get;
        set;
      }
      public Quaternion Rot
      {
        get;
        set;
      }
      public Vector3 Scale
      {
        get;
        set;
      }
    }
    /// <summary>
    /// Rebuilds the sub grid from the children given. The child whose file matches the maid's
    /// current prop for its own slot starts selected, and isColors is captured in each click
    /// handler. The window is opened only if it is closed, so a repeated call just refreshes its
    /// contents.
    /// </summary>
    private void SubShow(EditMenuItemData[] itemArray, bool isColors)
    {
      this._subView.ResetAction();
      this.m_subScrollView.content.DestroyFindAllChild((child) =>
      {
        return child != this.m_menuItemButtonPrefab.transform;
      });

      foreach (EditMenuItemData item in itemArray)
      {
        string mpnName = string.Empty;
        SceneEditMenuItemContentButton mgr = Instantiate(this.m_menuItemButtonPrefab, this.m_subScrollView.content);
        GameObject button = mgr.gameObject;
        button.SetActive(true);
        button.name = item.ItemName;
        this._subView.AddAction(() => { mgr.Thumb.texture = KhUtility.LoadTexture(item.IconFileName); });

        switch (item.Mpn)
        {
          case MPN.set_maidwear:
          case MPN.set_mywear:
            mgr.Button.onClick.AddListener(() =>
            {
              this.SubSetItemApply(item);
            });
            break;
          case MPN.folder_eye:
          case MPN.folder_mayu:
          case MPN.folder_skin:
            mpnName = SceneEdit.Instance.EditMaid.GetProp(item.Mpn).strFileName.ToLower();
            if (item.MenuFileName.ToLower().Equals(mpnName))
            {
              this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; });
            }

            mgr.Button.onClick.AddListener(() =>
            {
              this.SubFolderItemApply(isColors, mgr, item);
            });
            break;
          default:
            mpnName = SceneEdit.Instance.EditMaid.GetProp(item.Mpn).strFileName.ToLower();
            if (item.MenuFileName.ToLower().Equals(mpnName))
            {
              this._selectHolderSubButton.Select(mgr, (b) => { mgr.IsSelected = b; });
            }

            mgr.Button.onClick.AddListener(() =>
            {
              this.SubItemApply(isColors, mgr, item);
            });
            break;
        }
      }

      this._subView.StartActionCoroutine();
      this.m_subScrollView.PositionResetH0V0();

      if (this.m_subItemWindow.State == FadePanelBase.PanelState.Close)
      {
        this.m_subItemWindow.Open();
      }
    }

    /// <summary>
    /// Does nothing unless the sub window is open; otherwise it closes it, drops pending thumbnail
    /// loads and destroys the clones.
    /// </summary>
    private void SubHide()
    {
      if (this.m_subItemWindow.State == FadePanelBase.PanelState.Open)
      {
        this.m_subItemWindow.Close();
        this._subView.ResetAction();
        this.m_subScrollView.content.DestroyFindAllChild((child) =>
        {
          return child != this.m_menuItemButtonPrefab.transform;
        });
      }
    }
    #endregion SubView
    /// <summary>
    /// The sub grid appears only for non-delete items with children. A non-empty ColorSetFilesName
    /// makes the children colour choices, and the sub arrow points at the chosen button.
    /// </summary>
    private void ShowOrHideSubItemWindow(EditMenuItemData item, GameObject button)
    {
      if (!item.IsDelete && item.ChildlenMenuList.Count > 0)
      {
        if (string.IsNullOrEmpty(item.ColorSetFilesName))
        {
          this.SubShow(item.ChildlenMenuList.ToArray(), false);
        }
        else
        {
          this.SubShow(item.ChildlenMenuList.ToArray(), true);
        }

        this.m_arrowSub.Target = button.transform;
      }
      else
      {
        this.SubHide();
      }
    }
    /// <summary>
    /// Picks the layout from the MPN name: names containing "set_", such as set_maidwear, get tall
    /// single-column cells of 200.1 by 290; everything else uses 136 by 136 in two columns.
    /// </summary>
    private void SetViewContentSize(MPN mpn)
    {
      if (mpn.ToString().Contains("set_"))
      {
        this.m_mainGrid.cellSize = new Vector2(200.1f, 290f);
        this.m_mainGrid.constraintCount = 1;

        this.m_subGrid.cellSize = new Vector2(89.7f, 130f);
        this.m_subGrid.spacing = new Vector2(20f, 20f);
      }
      else
      {
        this.m_mainGrid.cellSize = new Vector2(136f, 136f);
        this.m_mainGrid.constraintCount = 2;

        this.m_subGrid.cellSize = new Vector2(130f, 130f);
        this.m_subGrid.spacing = new Vector2(20f, 20f);
      }
    }

    /// <summary>
    /// True if any slot from 0 to SubPropMax - 1 holds a sub prop of this part; with a max of 0 the
    /// loop never runs and it returns false.
    /// </summary>
    public bool IsSubPropSelected(MPN mpn)
    {
      for (int i = 0; i < SceneEdit.Instance.SubPropMax; i++)
      {
        var subprop = SceneEdit.Instance.EditMaid.GetSubProp(mpn, i);
        if (subprop != null)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Like IsSubPropSelected, but it also requires the slot's file to equal the item's menu file,
    /// compared in lower case.
    /// </summary>
    private bool IsSubPropContains(EditMenuItemData item)
    {
      for (int i = 0; i < SceneEdit.Instance.SubPropMax; i++)
      {
        var subprop = SceneEdit.Instance.EditMaid.GetSubProp(item.Mpn, i);
        if (subprop != null
          && item.MenuFileName.ToLower().Equals(subprop.strFileName.ToLower()))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// One stacked sub prop: the item, the main-grid button that chose it, and its clone in the sub
    /// grid, whose click removes it.
    /// </summary>
    private class SubPropData
    {
      public SubPropData()
      {
        this.Item = null;
        this.Mgr = null;
        this.SubMgr = null;
      }

      public EditMenuItemData Item
      {
        get;
        set;
      }

      public SceneEditMenuItemContentButton Mgr
      {
        get;
        set;
      }

      public SceneEditMenuItemContentButton SubMgr
      {
        get;
        set;
      }
    }
    #endregion プライベート関数
  }
}
