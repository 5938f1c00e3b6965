/*
 * Drives the character list by building the main menu's UI by hand and clicking through it, then
 * checking the saved character files, the list's data and entries, and the active scene.
 * BuildMainMenu creates every object under an inactive root, fills each component's private fields
 * by name through TestScene.Set, switches the root on, runs 60 steps and clicks the menu's Edit
 * button, so the list is already open when a test gets it. Each test calls TestScene.Fresh and
 * BootToSceneMain before building the menu. The tests read MaidDataList[i] and click
 * MaidViewList[i], relying on the two lists sharing one order.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The character list opened from the main menu's Edit button: new, edit, delete and rename.
/// </summary>
public class CharacterListTests
{
	/// <summary>A main menu panel this file does not open (live, config).</summary>
	class OtherPanel : MainMenu.MenuUI
	{
	}

	/// <summary>
	/// Makes a child named name under parent through TestScene.Child, carrying the given component
	/// types, and returns its T. T has to be one of those types or come with one of them, or
	/// GetComponent finds nothing.
	/// </summary>
	static T Part<T>(Transform parent, string name, params Type[] components) where T : Component
	{
		return TestScene.Child(parent, name, components).GetComponent<T>();
	}

	static Button NewButton(Transform parent, string name)
	{
		return Part<Button>(parent, name, typeof(Image), typeof(Button));
	}

	static Text NewText(Transform parent, string name)
	{
		return Part<Text>(parent, name, typeof(Text));
	}

	static InputField NewInput(Transform parent, string name)
	{
		return Part<InputField>(parent, name, typeof(InputField));
	}

	/// <summary>A list entry template: its button, thumbnail and name.</summary>
	static GameObject NewEntry(Transform parent, string name)
	{
		// The entry is wired by hand like a template. Its MaidViewContentData gets the entry's own
		// Button, a Thumb RawImage and a Name Text, each set by private field name, so every
		// string must match its field exactly.
		var entry = TestScene.Child(parent, name, typeof(Image), typeof(Button), typeof(MaidViewContentData));
		// _myButton is the Button the tests later press through MyButton on a list entry.
		TestScene.Set(entry.GetComponent<MaidViewContentData>(), "_myButton", entry.GetComponent<Button>());
		TestScene.Set(entry.GetComponent<MaidViewContentData>(), "_thumb", Part<RawImage>(entry.transform, "Thumb", typeof(RawImage)));
		TestScene.Set(entry.GetComponent<MaidViewContentData>(), "_nameLabel", NewText(entry.transform, "Name"));
		return entry;
	}

	/// <summary>
	/// What the main menu scene holds: the menu window with its four buttons, and beside it the
	/// character list it opens with Edit (mode buttons, the list, the yes/no and name dialogs and
	/// the three headers); returns the list.
	/// </summary>
	static EditSelectUI BuildMainMenu()
	{
		// The root stays inactive until every reference is set, so the menu and list components do
		// not start with empty fields.
		var panels = new GameObject("Panels");
		panels.SetActive(false);
		var root = TestScene.Child(panels.transform, "MainMenu", typeof(CanvasGroup), typeof(uGUIWindow), typeof(MainMenuUI));
		var menu = root.GetComponent<MainMenuUI>();
		// TestScene.MenuButtons gives the Transform that holds the menu's buttons. Its Edit button
		// is what opens the list.
		Transform buttons = TestScene.MenuButtons(menu);
		// MainMenuUI only needs some MenuUI in its Config and Live fields, so both get the empty
		// OtherPanel.
		TestScene.Set(menu, "m_ConfigWindow", Part<OtherPanel>(panels.transform, "Config", typeof(CanvasGroup), typeof(OtherPanel)));
		TestScene.Set(menu, "m_LiveWindow", Part<OtherPanel>(panels.transform, "Live", typeof(CanvasGroup), typeof(OtherPanel)));

		var edit = Part<EditSelectUI>(panels.transform, "Edit", typeof(CanvasGroup), typeof(EditSelectUI));
		TestScene.Set(menu, "m_EditWindow", edit);
		// The mode buttons become _buttonDelete, _buttonEdit, _buttonNewCreate and _buttonReName.
		// As direct children of the list, they are what Find(edit, name) reaches.
		foreach (string name in new[] { "Delete", "Edit", "NewCreate", "ReName" })
		{
			TestScene.Set(edit, "_button" + name, NewButton(edit.transform, name));
		}
		var view = Part<MaidView>(edit.transform, "View", typeof(CanvasGroup), typeof(MaidView));
		var scroll = Part<ScrollRect>(view.transform, "Scroll", typeof(ScrollRect));
		scroll.content = Part<RectTransform>(scroll.transform, "Content", typeof(RectTransform));
		TestScene.Set(view, "_maidScrollView", scroll);
		TestScene.Set(view, "_maidPrefabTypeA", NewEntry(view.transform, "TypeA"));
		TestScene.Set(view, "_maidPrefabTypeB", NewEntry(view.transform, "TypeB"));
		TestScene.Set(edit, "_maidView", view);

		// The yes/no dialog confirms edit and delete. The tests press its Yes through the path
		// YesNo/Yes below the list.
		var yesNo = Part<EditYesNoDialog>(edit.transform, "YesNo", typeof(RectTransform), typeof(CanvasGroup), typeof(EditYesNoDialog));
		TestScene.Set(yesNo, "_maidName", NewText(yesNo.transform, "Name"));
		TestScene.Set(yesNo, "_messageLabel", NewText(yesNo.transform, "Message"));
		TestScene.Set(yesNo, "_buttonYes", NewButton(yesNo.transform, "Yes"));
		TestScene.Set(yesNo, "_buttonNo", NewButton(yesNo.transform, "No"));
		TestScene.Set(edit, "_yesNoDialog", yesNo);

		// The NewCreate button was added before this dialog of the same name, and Transform.Find
		// returns the first matching child, so Find(edit, "NewCreate") gets the button. Swapping
		// the order would hand it the dialog, which has no Button. This one dialog serves both new
		// and rename.
		var create = Part<NewCreateDialog>(edit.transform, "NewCreate", typeof(RectTransform), typeof(CanvasGroup), typeof(NewCreateDialog));
		TestScene.Set(create, "_messageLabel", NewText(create.transform, "Message"));
		TestScene.Set(create, "_lastNameField", NewInput(create.transform, "LastName"));
		TestScene.Set(create, "_firstNameField", NewInput(create.transform, "FirstName"));
		TestScene.Set(create, "_buttonYes", NewButton(create.transform, "Yes"));
		TestScene.Set(create, "_buttonNo", NewButton(create.transform, "No"));
		// m_errorName is the Error text where a refused name is reported.
		TestScene.Set(create, "m_errorName", NewText(create.transform, "Error"));
		TestScene.Set(edit, "_newCreateDialog", create);

		// The header names are lower case (edit, delete, reName), and Transform.Find matches case,
		// so they do not clash with the Edit, Delete and ReName buttons.
		foreach (string name in new[] { "edit", "delete", "reName" })
		{
			TestScene.Set(edit, "_" + name + "Header", Part<rentara.FadePanel>(edit.transform, name, typeof(RectTransform), typeof(CanvasGroup), typeof(rentara.FadePanel)));
		}
		panels.SetActive(true);
		// The steps run only once everything is wired, so start-up work has finished before Edit
		// is clicked.
		EngineHost.Step(60);

		TestScene.Click(buttons.Find("Edit").GetComponent<Button>());
		return edit;
	}

	static Button Find(Component ui, string path)
	{
		// path may run through children, as in YesNo/Yes. A path that is not found gives a null
		// Transform, and calling GetComponent on it throws.
		return ui.transform.Find(path).GetComponent<Button>();
	}

	static MaidView View(EditSelectUI edit)
	{
		return edit.transform.Find("View").GetComponent<MaidView>();
	}

	[Fact]
	public void NewCreateSavesTheNamedCharacterAndOpensTheEditScene()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();
		// Counted before creating, so the later check is relative to however many characters the
		// fresh save lists.
		int before = View(edit).MaidDataList.Count;

		TestScene.Click(Find(edit, "NewCreate"));
		NewCreateDialog dialog = edit.GetComponentInChildren<NewCreateDialog>();
		dialog.LastNameField.text = "Kobayashi";
		dialog.FirstNameField.text = "Aoi";
		TestScene.Click(Find(dialog, "Yes"));
		// Saving and the scene change take frames, so steps run until SceneEdit is active before
		// the saved record is read.
		TestScene.StepUntilScene("SceneEdit");

		Assert.Equal("SceneEdit", SceneManager.GetActiveScene().name);
		// SceneEdit.GUID names the record just saved, which must hold both typed names.
		CharacterMgr.MaidFileData saved = GameMain.Instance.CharacterMgr.GetMaidDataByGuid(SceneEdit.GUID);
		Assert.Equal("Aoi", saved.status.m_firstName);
		Assert.Equal("Kobayashi", saved.status.m_lastName);
		// One more listed file shows the new character was written, and slot 0 holds it in the
		// edit scene.
		Assert.Equal(before + 1, GameMain.Instance.CharacterMgr.MaidFileListLoad().Count);
		Assert.Equal("Aoi", GameMain.Instance.CharacterMgr.GetMaid(0).Status.m_firstName);
	}

	[Fact]
	public void NewCreateRefusesANameOfSpacesOnly()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();

		TestScene.Click(Find(edit, "NewCreate"));
		NewCreateDialog dialog = edit.GetComponentInChildren<NewCreateDialog>();
		dialog.LastNameField.text = "Kobayashi";
		// Two spaces: not empty, but blank only, which the dialog refuses.
		dialog.FirstNameField.text = "  ";
		TestScene.Click(Find(dialog, "Yes"), 90);

		Assert.Equal("姓・名に空白文字のみの設定はできません！", dialog.transform.Find("Error").GetComponent<Text>().text);
		// The dialog stays open and the scene stays SceneMain, so nothing was saved or loaded.
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
		// 3 is the number of default characters a fresh run lists (see
		// FirstRunListsTheDefaultMaidsAndPresetsFromResources), so no file was added.
		Assert.Equal(3, GameMain.Instance.CharacterMgr.MaidFileListLoad().Count);
	}

	[Fact]
	public void TappingASavedCharacterInEditModeLoadsItIntoTheEditScene()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();
		MaidView view = View(edit);
		// Entry 1 rather than 0, so a pass shows that the tapped character was loaded and not
		// simply the first one.
		CharacterMgr.MaidFileData data = view.MaidDataList[1];

		// No mode button is pressed, so tapping the entry opens the yes/no dialog, and its Yes
		// loads the character.
		TestScene.Click(view.MaidViewList[1].MyButton);
		TestScene.Click(Find(edit, "YesNo/Yes"));
		TestScene.StepUntilScene("SceneEdit");

		Assert.Equal("SceneEdit", SceneManager.GetActiveScene().name);
		Assert.Equal(data.guid, SceneEdit.GUID);
		Assert.Equal(data.status.m_firstName, GameMain.Instance.CharacterMgr.GetMaid(0).Status.m_firstName);
	}

	[Fact]
	public void DeleteModeDeletesTheTappedCharactersFile()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();
		MaidView view = View(edit);
		// Taken before deleting, because afterwards the list no longer holds this record.
		CharacterMgr.MaidFileData data = view.MaidDataList[0];

		TestScene.Click(Find(edit, "Delete"));
		TestScene.Click(view.MaidViewList[0].MyButton);
		TestScene.Click(Find(edit, "YesNo/Yes"));

		Assert.False(File.Exists(data.fileName));
		// The three defaults less the deleted one leave 2, and the record's guid is gone from the
		// list.
		Assert.Equal(2, view.MaidDataList.Count);
		Assert.DoesNotContain(view.MaidDataList, d => d.guid == data.guid);
		Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ReNameModeSavesTheNewNamesUnderTheSameFile()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();
		MaidView view = View(edit);
		// A live character chosen before (the live settings' character select stores it): the
		// rename compares the tapped character with it and reads a null record when there is none.
		GameMain.Instance.LiveMgr.SetMaidData(view.MaidDataList[0].guid);
		// Entry 2 is not the live character set above, so the rename goes through the case where
		// the two differ.
		CharacterMgr.MaidFileData data = view.MaidDataList[2];

		TestScene.Click(Find(edit, "ReName"));
		// In rename mode, tapping an entry opens the name dialog filled with the character's
		// current names.
		TestScene.Click(view.MaidViewList[2].MyButton, 60);
		NewCreateDialog dialog = edit.GetComponentInChildren<NewCreateDialog>();
		Assert.Equal(data.status.m_firstName, dialog.FirstNameField.text);
		dialog.LastNameField.text = "Sato";
		dialog.FirstNameField.text = "Mio";
		TestScene.Click(Find(dialog, "Yes"), 60);

		// MaidFileLoadPre reads the same fileName again, so the new names must have been written
		// to the original file.
		CharacterMgr.MaidFileData renamed = GameMain.Instance.CharacterMgr.MaidFileLoadPre(data.fileName);
		Assert.Equal("Mio", renamed.status.m_firstName);
		Assert.Equal("Sato", renamed.status.m_lastName);
		// Still 3 entries: renaming changes the record rather than adding one. The label shows the
		// last name, then the first.
		Assert.Equal(3, view.MaidDataList.Count);
		Assert.Contains(view.MaidViewList, v => v.NameLabel.text == "Sato Mio");
	}

	[Fact]
	public void ReNameAfterDeletingTheLiveCharacterSavesAndRefreshesTheList()
	{
		TestScene.Fresh();
		TestScene.BootToSceneMain();
		EditSelectUI edit = BuildMainMenu();
		MaidView view = View(edit);
		// The start made the first character live.
		Assert.Equal(view.MaidDataList[0].guid, GameMain.Instance.LiveMgr.liveData.DataGUID);
		TestScene.Click(Find(edit, "Delete"));
		TestScene.Click(view.MaidViewList[0].MyButton);
		TestScene.Click(Find(edit, "YesNo/Yes"));
		// Read after deleting: entry 0 is now the next character, not the deleted live one.
		CharacterMgr.MaidFileData data = view.MaidDataList[0];

		// Renaming now runs while the live setting still holds the guid of a deleted file.
		TestScene.Click(Find(edit, "ReName"));
		TestScene.Click(view.MaidViewList[0].MyButton, 60);
		NewCreateDialog dialog = edit.GetComponentInChildren<NewCreateDialog>();
		dialog.LastNameField.text = "Sato";
		dialog.FirstNameField.text = "Mio";
		TestScene.Click(Find(dialog, "Yes"), 60);

		Assert.Equal("Mio", GameMain.Instance.CharacterMgr.MaidFileLoadPre(data.fileName).status.m_firstName);
		Assert.Contains(view.MaidViewList, v => v.NameLabel.text == "Sato Mio");
	}
}
