/*
 * Holds whether maid selection is in edit or delete mode and shows the current mode on two
 * serialized buttons by changing their mask colors. SelectModeToEdit and SelectModeToDelete are
 * parameterless setters for that mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SCENE_MAID_SELECT
{
/// <summary>
/// 画面上と画面下を繋ぐクラス
/// </summary>
[DisallowMultipleComponent]
public class MaidSelectUI : MonoBehaviour, ISelfEditor
{
    void ISelfEditor.ValueReset()
    {
    }
    void ISelfEditor.FindObject()
    {
    }
    public enum EventID
    {
        SceneBack,
        SelectMode_ToDelete,
        SelectMode_ToEdit,
        MaidSelect,
        MaidSelect_Favorite,
        NewMaidCreate,
    }

    public enum MaidSelectMode
    {
        Edit,
        Delete,
    }

    /// <summary>
    /// The field initializer sets Edit without running the setter, so the masks keep their
    /// serialized colors until SelectMode is first assigned.
    /// </summary>
    MaidSelectMode _selectMode = MaidSelectMode.Edit;
    public MaidSelectMode SelectMode
    {
        get
        {
            return _selectMode;
        }
        set
        {
            _selectMode = value;
            switch (_selectMode)
            {
                case MaidSelectMode.Edit:
                    {
                        // The active mode's button gets a fully transparent mask, and the other
                        // gets black at alpha 100 of 255, which dims it.
                        this._buttonToMaidEditMode.P_Mask.color = new Color32(0, 0, 0, 0);
                        this._buttonToMaidDeleteMode.P_Mask.color = new Color32(0, 0, 0, 100);
                        break;
                    }
                case MaidSelectMode.Delete:
                    {
                        this._buttonToMaidEditMode.P_Mask.color = new Color32(0, 0, 0, 100);
                        this._buttonToMaidDeleteMode.P_Mask.color = new Color32(0, 0, 0, 0);
                        break;
                    }
            }
        }
    }

    [SerializeField]
    SCENE_EDIT.ButtonMgr _buttonToMaidEditMode;
	public void SelectModeToEdit(){
		this.SelectMode = MaidSelectMode.Edit;
	}
    [SerializeField]
    SCENE_EDIT.ButtonMgr _buttonToMaidDeleteMode;
	public void SelectModeToDelete(){
		this.SelectMode = MaidSelectMode.Delete;
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
}
