/*
 * Lists saved characters and lets the player pick one to customize, delete or rename, or create a
 * new one. Three mode buttons set _selectState, dim the other buttons and show the matching
 * header. MaidView reports clicks on a list entry back through OnMaidClickAction, which asks for
 * confirmation in the current mode. Edit and new create both set SceneEdit.GUID and load the
 * SceneEdit scene behind a camera fade, while delete and rename change the save files and rebuild
 * the list. Opening the panel reloads the list and always starts in Edit mode, and closing it
 * clears the list.
 */
using System;
using System.IO;
using UnityEngine;
using rentara;
using UnityEngine.UI;
using MainMenu;

public class EditSelectUI : MenuUI
{
    [SerializeField] private Button _buttonDelete;
    [SerializeField] private Button _buttonEdit;
    [SerializeField] private Button _buttonNewCreate;
    [SerializeField] private Button _buttonReName;
    [SerializeField]  private MaidView _maidView;
    [SerializeField] private EditYesNoDialog _yesNoDialog;
    [SerializeField] private NewCreateDialog _newCreateDialog;

    [SerializeField] private FadePanel _editHeader;
    [SerializeField] private FadePanel _deleteHeader;
    [SerializeField] private FadePanel _reNameHeader;

    enum SelectState
    {
        Delete,
        Edit,
        ReName,
    }
    SelectState _selectState;

    protected override void Awake()
    {
        base.Awake();

        if (_buttonDelete)
        {
            _buttonDelete.onClick.AddListener(this.OnClickDeleteButton);
        }
        if (_buttonEdit)
        {
            _buttonEdit.onClick.AddListener(this.OnClickEditButton);
        }
        if (_buttonNewCreate)
        {
            _buttonNewCreate.onClick.AddListener(this.OnClickNewCreateButton);
        }
        if (_buttonReName)
        {
            _buttonReName.onClick.AddListener(this.OnClickReNameButton);
        }

        // Close runs before the OnOpen and OnClose handlers below are attached, so this first
        // close does not reach CloseWindow.
        Close();

        OnOpen += OpenWindow;
        OnClose += CloseWindow;

        // Assigned rather than added, so this panel is the single receiver of entry clicks.
        _maidView.MaidClickAction = OnMaidClickAction;
    }

    void Start()
    {
    }

    void OpenWindow()
    {
        _maidView.LoadMaidSaveData();
        OnClickEditButton();
    }

    void CloseWindow()
    {
        _maidView.MaidViewReset();
    }

    /// <summary>
    /// maid is the character in slot 0 that MaidView passes in, and data is the chosen save file;
    /// dialogs show the last name first.
    /// </summary>
    void OnMaidClickAction(Maid maid, CharacterMgr.MaidFileData data)
    {
        if (_selectState == SelectState.Edit)
        {
            string name = string.Format("{0} {1}", data.status.m_lastName, data.status.m_firstName);
            _yesNoDialog.CallDialogAutoClose(name, "このキャラクターをカスタマイズしますか？", () => { OnEditOK(maid,data); });
        }
        else if (_selectState == SelectState.Delete)
        {
            string name = string.Format("{0} {1}", data.status.m_lastName, data.status.m_firstName);
            // OnDeleteOK closes this dialog itself before rebuilding the list.
            _yesNoDialog.CallDialogAutoClose(name, "このキャラクターを削除しますか？", () => { OnDeleteOK(maid, data); });
        }
        else if (_selectState == SelectState.ReName)
        {
            // The Yes callback copies the file's status onto the maid, applies the new names,
            // saves over the same file name and reloads the list. If this is not the live
            // character, it then puts the live character's preset back behind a fade.
            UnityEngine.Events.UnityAction<string, string> onRenameOK = (f_firstName,f_lastName) =>
            {
                maid.Status = data.status;
                maid.Status.m_firstName = f_firstName;
                maid.Status.m_lastName = f_lastName;
                GameMain.Instance.CharacterMgr.MaidFileSave(Path.GetFileNameWithoutExtension(data.fileName), maid);
                _maidView.LoadMaidSaveData();
                if (GameMain.Instance.LiveMgr.liveData.MaidData.guid != data.guid)
                {
                    GameMain.Instance.MainCamera.FadeOut(0.2f, true, () =>
                    {
                        GameMain.Instance.CharacterMgr.PresetSet(maid, GameMain.Instance.LiveMgr.liveData.MaidData.preset);
                        KhUtility.WaitBusyFromAction(()=>
                        {
                            GameMain.Instance.MainCamera.FadeIn(0.2f);
                        });
                    }, false);
                }
            };
            // Cancel only undoes the preview by restoring the live character's preset; nothing is
            // saved.
            UnityEngine.Events.UnityAction<string, string> onRenameCancel = (f_firstName, f_lastName) =>
            {
                if (GameMain.Instance.LiveMgr.liveData.MaidData.guid != data.guid)
                {
                    GameMain.Instance.MainCamera.FadeOut(0.2f, true, () =>
                    {
                        GameMain.Instance.CharacterMgr.PresetSet(maid, GameMain.Instance.LiveMgr.liveData.MaidData.preset);
                        KhUtility.WaitBusyFromAction(() =>
                        {
                            GameMain.Instance.MainCamera.FadeIn(0.2f);
                        });
                    }, false);
                }
            };
            _newCreateDialog.CallDialog("新しい名前を入力してください", onRenameOK, onRenameCancel);
            // The fields are filled after CallDialog, so the current names appear as the starting
            // text in the freshly opened dialog.
            _newCreateDialog.BlocksRaycasts = true;
            _newCreateDialog.FirstNameField.text = data.status.m_firstName;
            _newCreateDialog.LastNameField.text = data.status.m_lastName;
            // Previews a non-live character by putting its preset on slot 0 between a 0.2 s fade
            // out and a fade in; for the live character no preset is swapped.
            if (GameMain.Instance.LiveMgr.liveData.MaidData.guid != data.guid)
            {
                GameMain.Instance.MainCamera.FadeOut(0.2f, true, () =>
                {
                    GameMain.Instance.CharacterMgr.PresetSet(maid, data.preset);
                    KhUtility.WaitBusyFromAction(() =>
                    {
                        GameMain.Instance.MainCamera.FadeIn(0.2f);
                    });
                }, false);
            }
        }
    }

    void OnEditOK(Maid maid, CharacterMgr.MaidFileData data)
    {
        // Set before the fade. The file is loaded onto the character only once the screen has
        // faded out, and SceneEdit is loaded from the callback given to
        // KhUtility.WaitBusyFromAction.
        SceneEdit.GUID = data.guid;
        GameMain.Instance.MainCamera.FadeOut(
            0.5f,
            false,
            () =>
            {
                GameMain.Instance.CharacterMgr.MaidFileLoad(data, maid);
                KhUtility.WaitBusyFromAction(() => { GameMain.Instance.LoadScene("SceneEdit"); });
            }
        );
    }

    void OnDeleteOK(Maid maid, CharacterMgr.MaidFileData data)
    {
        // The list is rebuilt after the delete so MaidDataList no longer holds the removed file,
        // which the check below relies on.
        GameMain.Instance.CharacterMgr.MaidFileDelete(data);
        _yesNoDialog.Close();
        _maidView.LoadMaidSaveData();
        // With the live character deleted, the first one left becomes live, as at start.
        if (!GameMain.Instance.LiveMgr.liveData.MaidDataExist && _maidView.MaidDataList.Count > 0)
        {
            GameMain.Instance.LiveMgr.SetMaidData(_maidView.MaidDataList[0].guid);
        }
    }

    /// <summary>
    /// Builds a fresh status holding only the two names. After the fade-out it resets slot 0 to the
    /// default preset, then applies the status and saves it under a new file name.
    /// </summary>
    void OnNewCreateOK(string firstName, string lastName)
    {
        MaidStatus status = new MaidStatus();
        status.m_firstName = firstName;
        status.m_lastName = lastName;
        GameMain.Instance.MainCamera.FadeOut(
            0.5f,
            false,
            ()  =>
            {
                Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
                GameMain.Instance.CharacterMgr.PresetSet(maid, GameMain.Instance.CharacterMgr.PresetLoadFromResources("pre_default"));
                KhUtility.WaitBusyFromAction(()=> {
                    maid.Status = status;

                    // The name is the current time to the second, an underscore, "MaidData_", then
                    // the guid as 32 hex digits with no hyphens ("N" format), escaped for the file
                    // system; the same guid string becomes SceneEdit.GUID.
                    string fileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_";
                    fileName += "MaidData_";
                    Guid guid = Guid.NewGuid();
                    fileName += guid.ToString("N");
                    fileName = UTY.FileNameEscape(fileName);
                    SceneEdit.GUID = guid.ToString("N");
                    if (!GameMain.Instance.CharacterMgr.MaidFileSave(fileName, maid))
                    {
                    }
                    GameMain.Instance.LoadScene("SceneEdit");
                });
            }
        );
    }

    /// <summary>
    /// The mode buttons share one pattern: the chosen button at full alpha, the other two at 0.5,
    /// and only the matching header open.
    /// </summary>
    private void OnClickDeleteButton()
    {
        _selectState = SelectState.Delete;
        _buttonDelete.SetNormalColorAlpha(1f);
        _buttonEdit.SetNormalColorAlpha(0.5f);
        _buttonReName.SetNormalColorAlpha(0.5f);

        _editHeader.Close();
        _deleteHeader.Open();
        _reNameHeader.Close();

    }

    private void OnClickEditButton()
    {
        _selectState = SelectState.Edit;
        _buttonDelete.SetNormalColorAlpha(0.5f);
        _buttonEdit.SetNormalColorAlpha(1f);
        _buttonReName.SetNormalColorAlpha(0.5f);

        _editHeader.Open();
        _deleteHeader.Close();
        _reNameHeader.Close();
    }

    private void OnClickReNameButton()
    {
        _selectState = SelectState.ReName;

        _buttonDelete.SetNormalColorAlpha(0.5f);
        _buttonEdit.SetNormalColorAlpha(0.5f);
        _buttonReName.SetNormalColorAlpha(1f);

        _editHeader.Close();
        _deleteHeader.Close();
        _reNameHeader.Open();
    }

    private void OnClickNewCreateButton()
    {
        // Re-enables the dialog buttons and clears both fields so names left by an earlier rename
        // do not carry over; no cancel callback is passed.
        _newCreateDialog.Setinteractable(true);
        _newCreateDialog.FirstNameField.text = string.Empty;
        _newCreateDialog.LastNameField.text = string.Empty;
        _newCreateDialog.CallDialog("キャラクターを新規作成します", OnNewCreateOK);
    }
}
