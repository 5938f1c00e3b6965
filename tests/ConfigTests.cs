using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings reached from the main menu's Config button: the setting windows, the licence list
/// and the help.
/// </summary>
public class ConfigTests
{
	/// <summary>A main menu panel this file does not open (edit, live).</summary>
	class OtherPanel : MainMenu.MenuUI
	{
	}

	/// <summary>The app's start from the title to SceneMain, on the save folder Fresh set.</summary>
	static void Boot()
	{
		TestScene.BootToSceneMain();
		Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
		// The setting windows finish closing on the scene change.
		EngineHost.Step(30);
	}

	/// <summary>The app quit and started again on the same save folder.</summary>
	static void Restart()
	{
		TestScene.Fresh(Application.persistentDataPath);
		Boot();
	}

	/// <summary>
	/// Boots from the title to SceneMain, builds the main menu, closes the help it shows on the
	/// first start and presses Config. Returns the config panel.
	/// </summary>
	static ConfigUI StartToConfig()
	{
		TestScene.Fresh();
		Boot();
		Transform buttons = BuildMainMenu();
		GameMain.Instance.SettingUIMgr.HelpWindow.transform.Find("Buttons/BackSnap").GetComponent<Button>().onClick.Invoke();
		EngineHost.Step(30);
		TestScene.Click(buttons.Find("Config").GetComponent<Button>());
		ConfigUI config = GameObject.Find("Panels/Config").GetComponent<ConfigUI>();
		Assert.True(config.gameObject.activeSelf);
		Assert.False(MainMenuUI.Instance.gameObject.activeSelf);
		return config;
	}

	/// <summary>
	/// What the main menu scene holds: the menu with its four buttons, the config panel with its
	/// two button grids and back button, and the licence window it opens; runs their start.
	/// Returns the menu's buttons.
	/// </summary>
	static Transform BuildMainMenu()
	{
		var panels = new GameObject("Panels");
		panels.SetActive(false);
		var license = TestScene.Child(panels.transform, "License", typeof(LicenseUI)).GetComponent<LicenseUI>();
		var view = TestScene.Child(license.transform, "View", typeof(ScrollRect)).GetComponent<ScrollRect>();
		view.content = TestScene.Child(view.transform, "Content", typeof(RectTransform)).GetComponent<RectTransform>();
		var templates = TestScene.Child(license.transform, "Templates");
		templates.SetActive(false);
		TestScene.Set(license, "m_scrollView", view);
		TestScene.Set(license, "m_textPrefab", TestScene.Child(templates.transform, "Text", typeof(Text)));
		TestScene.Set(license, "m_CloseButton", TestScene.Child(license.transform, "Close", typeof(Image), typeof(Button)).GetComponent<Button>());
		TestScene.Set(license, "m_BackButton", TestScene.Child(license.transform, "Back", typeof(Image), typeof(Button)).GetComponent<Button>());

		var config = TestScene.Child(panels.transform, "Config", typeof(ConfigUI)).GetComponent<ConfigUI>();
		var top = TestScene.Child(config.transform, "Top", typeof(GridLayoutGroup));
		foreach (string name in new[] { "Opinion", "FAQ", "License", "Contract", "Privacy" })
		{
			TestScene.Child(top.transform, name, typeof(Image), typeof(Button));
		}
		var bottom = TestScene.Child(config.transform, "Bottom", typeof(GridLayoutGroup));
		foreach (string name in new[] { "Config", "LipSync", "Flick", "Camera", "Help" })
		{
			TestScene.Child(bottom.transform, name, typeof(Image), typeof(Button));
		}
		TestScene.Set(config, "m_TopGroup", top.GetComponent<GridLayoutGroup>());
		TestScene.Set(config, "m_BottomGroup", bottom.GetComponent<GridLayoutGroup>());
		TestScene.Set(config, "m_license", license);
		TestScene.Set(config, "m_BackButton", TestScene.Child(config.transform, "Back", typeof(Image), typeof(Button)).GetComponent<Button>());

		var root = new GameObject("MainMenu");
		root.SetActive(false);
		root.AddComponent<uGUIWindow>();
		var menu = root.AddComponent<MainMenuUI>();
		Transform buttons = TestScene.MenuButtons(menu);
		TestScene.Set(menu, "m_EditWindow", TestScene.Child(panels.transform, "Edit", typeof(OtherPanel)).GetComponent<OtherPanel>());
		TestScene.Set(menu, "m_LiveWindow", TestScene.Child(panels.transform, "Live", typeof(OtherPanel)).GetComponent<OtherPanel>());
		TestScene.Set(menu, "m_ConfigWindow", config);
		panels.SetActive(true);
		root.SetActive(true);
		EngineHost.Step(60);
		return buttons;
	}

	static Button MenuButton(ConfigUI config, string name)
	{
		return config.GetComponentsInChildren<Button>(true).First(b => b.name == name);
	}

	/// <summary>
	/// What the config screen holds for a shortcut (ConfigUIMgr), not yet active: the shortcut of
	/// the given type with its ring, and beside it the setter of the given type with its two rings,
	/// its list (set in the given field) and its OK (set in the other given field).
	/// </summary>
	static GameObject BuildShortcutRings(Type shortcut, Type setter, string listField, string okField)
	{
		var root = new GameObject(shortcut.Name);
		root.SetActive(false);
		var ring = TestScene.Child(root.transform, "Shortcut", shortcut, typeof(CircleListSelectUI)).GetComponent<CircleListSelectUI>();
		TestScene.Set(ring.GetComponent(shortcut), "m_CircleList", ring);
		TestScene.Set(ring, "m_CircleCommandUI", Listing(ring.transform, "Ring", typeof(Button), typeof(CircleCommandUI)).GetComponent<CircleCommandUI>());
		var set = TestScene.Child(root.transform, "Setter", setter).GetComponent(setter);
		TestScene.Set(set, "m_ButtonListShortcutRight", Listing(set.transform, "Right", typeof(Button), typeof(uGUIWindow), typeof(CircleCommandUI)).GetComponent<CircleCommandUI>());
		TestScene.Set(set, "m_ButtonListShortcutLeft", Listing(set.transform, "Left", typeof(Button), typeof(uGUIWindow), typeof(CircleCommandUI)).GetComponent<CircleCommandUI>());
		uGUIListViewer list = Listing(set.transform, "List", typeof(uGUITabButton), typeof(uGUIListViewerWindow));
		list.parentItemArea.gameObject.AddComponent<uGUITabPanel>();
		TestScene.Set(set, listField, list.GetComponent<uGUIListViewerWindow>());
		TestScene.Set(set, okField, TestScene.Child(set.transform, "OK", typeof(Image), typeof(Button)).GetComponent<Button>());
		return root;
	}

	/// <summary>The motion shortcuts, started as ConfigUIMgr starts them; returns the setter.</summary>
	static PhotoMotionDataShortcutSetter BuildMotionShortcut()
	{
		GameObject root = BuildShortcutRings(typeof(PhotoMotionDataShortcut), typeof(PhotoMotionDataShortcutSetter), "m_WindowListMotionData", "m_ButtonMotionListOK");
		var shortcut = root.transform.Find("Shortcut").GetComponent<PhotoMotionDataShortcut>();
		var setter = root.transform.Find("Setter").GetComponent<PhotoMotionDataShortcutSetter>();
		root.SetActive(true);
		shortcut.Init(true);
		shortcut.CreateItemList(4);
		setter.Init(null, shortcut);
		EngineHost.Step();
		return setter;
	}

	/// <summary>
	/// The face shortcuts with the setter's option toggles, started as ConfigUIMgr starts them;
	/// returns the setter (the shortcut is its sibling Shortcut).
	/// </summary>
	static PhotoFaceDataShortcutSetter BuildFaceShortcut()
	{
		GameObject root = BuildShortcutRings(typeof(PhotoFaceDataShortcut), typeof(PhotoFaceDataShortcutSetter), "m_WindowListFaceData", "m_ButtonFaceListOK");
		var shortcut = root.transform.Find("Shortcut").GetComponent<PhotoFaceDataShortcut>();
		var setter = root.transform.Find("Setter").GetComponent<PhotoFaceDataShortcutSetter>();
		var options = TestScene.Child(setter.transform, "Options");
		var buttons = TestScene.Child(options.transform, "Buttons");
		foreach (string label in new[] { "頬染め1", "頬染め2", "頬染め3", "涙1", "涙2", "涙3", "涙(玉)", "涎", "赤面", "ショック", "口を開く" })
		{
			var toggle = TestScene.Child(buttons.transform, label, typeof(Toggle));
			TestScene.Child(toggle.transform, "Label", typeof(Text)).GetComponent<Text>().text = label;
		}
		TestScene.Set(setter, "m_ParentAddFaceOptions", options);
		root.SetActive(true);
		shortcut.Init(true);
		shortcut.CreateItemList(4);
		setter.Init(null, shortcut);
		EngineHost.Step();
		return setter;
	}

	/// <summary>
	/// An object with the given components, the last holding a list viewer that lays out in a child
	/// Area, under a title, items made from a template button with a label.
	/// </summary>
	static uGUIListViewer Listing(Transform parent, string name, Type button, params Type[] components)
	{
		var viewer = TestScene.Child(parent, name, components).AddComponent<uGUIListViewer>();
		TestScene.Child(viewer.transform, "Title", typeof(Text));
		viewer.parentItemArea = TestScene.Child(viewer.transform, "Area").transform;
		viewer.tempItem = TestScene.Child(viewer.parentItemArea, "Item", typeof(Image), button);
		TestScene.Child(viewer.tempItem.transform, "Label", typeof(Text));
		TestScene.Set(viewer.GetComponent(components[components.Length - 1]), "m_ListViewer", viewer);
		return viewer;
	}

	[Fact]
	public void CameraAndLipSyncSettingsApplyAndAreReadBackAfterARestart()
	{
		ConfigUI config = StartToConfig();
		SettingUIMgr ui = GameMain.Instance.SettingUIMgr;

		TestScene.Click(MenuButton(config, "Camera"));
		Assert.True(ui.CameraConfig.gameObject.activeSelf);
		Assert.False(config.gameObject.activeSelf);
		((GenericUICreater.ItemSelectButton)TestScene.Item(ui.CameraConfig, "ジャイロカメラ(背景)")).buttonLeft.onClick.Invoke();
		TestScene.Click(ui.CameraConfig.BackButton);
		Assert.False(ui.CameraConfig.gameObject.activeSelf);
		Assert.True(config.gameObject.activeSelf);

		TestScene.Click(MenuButton(config, "LipSync"));
		Assert.NotEqual(0f, GameMain.Instance.LipSyncMgr.Variable.MicSensitivity);
		((GenericUICreater.ItemSlider)TestScene.Item(ui.LipsyncConfig, "音量の反映度")).slider.value = 0f;
		Assert.Equal(0f, GameMain.Instance.LipSyncMgr.Variable.MicSensitivity);
		TestScene.Click(ui.LipsyncConfig.MyWindow.BackButton);
		Assert.True(config.gameObject.activeSelf);

		Restart();
		// Outside the live scene the camera settings change only the config.
		Assert.True(MobileConfigData.config.useSensor);
		Assert.Equal(0f, ((GenericUICreater.ItemSlider)TestScene.Item(GameMain.Instance.SettingUIMgr.LipsyncConfig, "音量の反映度")).value);
		Assert.Equal(0f, GameMain.Instance.LipSyncMgr.Variable.MicSensitivity);
	}

	[Fact]
	public void LicenseWindowListsTheLicenceTexts()
	{
		ConfigUI config = StartToConfig();

		TestScene.Click(MenuButton(config, "License"));
		LicenseUI license = GameObject.Find("Panels/License").GetComponent<LicenseUI>();
		Assert.True(license.gameObject.activeSelf);
		Transform content = license.transform.Find("View/Content");
		TextAsset[] texts = Resources.LoadAll<TextAsset>("License");
		Assert.NotEmpty(texts);
		Assert.Equal(texts.Select(t => t.text), content.GetComponentsInChildren<Text>(true).Select(t => t.text));

		TestScene.Click(license.transform.Find("Back").GetComponent<Button>());
		Assert.False(license.gameObject.activeSelf);
		Assert.True(config.gameObject.activeSelf);
	}

	[Fact]
	public void HelpOpensOnACategoryAndPagesThrough()
	{
		ConfigUI config = StartToConfig();
		HelpWindow help = GameMain.Instance.SettingUIMgr.HelpWindow;

		TestScene.Click(MenuButton(config, "Help"));
		Assert.True(help.gameObject.activeSelf);
		Button category = help.transform.Find("Menu/View/Content").GetComponentsInChildren<Button>()
			.First(b => b.GetComponentInChildren<Text>().text == "遊び方");
		TestScene.Click(category);
		Transform snap = help.transform.Find("Snap");
		Assert.True(snap.gameObject.activeSelf);
		Image[] pages = snap.Find("View/Content").GetComponentsInChildren<Image>();
		Assert.Equal(new[] { "help_play_1", "help_play_2" }, pages.Select(p => p.sprite.name));

		// A drag past a quarter page towards the next page snaps onto it.
		Scrollbar bar = snap.Find("View/Scrollbar").GetComponent<Scrollbar>();
		bar.value = 0.4f;
		var trigger = snap.GetComponent<EventTrigger>();
		trigger.triggers.First(t => t.eventID == EventTriggerType.EndDrag).callback.Invoke(new PointerEventData(null));
		EngineHost.Step(60);
		Assert.Equal(1f, bar.value);
		Image[] marks = snap.Find("Marks").GetComponentsInChildren<Image>();
		Assert.Equal(new[] { 1f, 2f }, marks.Select(m => m.rectTransform.localScale.x));

		// Back goes to the category menu; Close leaves the help for the main menu.
		TestScene.Click(help.transform.Find("Buttons/BackSnap").GetComponent<Button>());
		Assert.False(snap.gameObject.activeSelf);
		Assert.True(help.transform.Find("Menu").gameObject.activeSelf);
		TestScene.Click(help.CloseButton);
		Assert.False(help.gameObject.activeSelf);
		Assert.True(MainMenuUI.Instance.MyWindow.gameObject.activeSelf);
	}

	[Fact]
	public void HelpOpensByItselfOnlyOnTheFirstStartEvenAfterARestart()
	{
		TestScene.Fresh();
		Boot();
		BuildMainMenu();
		HelpWindow help = GameMain.Instance.SettingUIMgr.HelpWindow;
		Assert.True(help.gameObject.activeSelf);
		Assert.Equal(2, help.transform.Find("Snap/View/Content").GetComponentsInChildren<Image>().Length);
		TestScene.Click(help.transform.Find("Buttons/BackSnap").GetComponent<Button>());
		Assert.False(help.gameObject.activeSelf);

		Restart();
		BuildMainMenu();
		Assert.False(GameMain.Instance.SettingUIMgr.HelpWindow.gameObject.activeSelf);
		Assert.True(MainMenuUI.Instance.MyWindow.gameObject.activeSelf);
	}

	[Fact]
	public void GenericSettingsApplyToSoundAndScreenAndAreSavedOnClose()
	{
		ConfigUI config = StartToConfig();
		GenericConfigUI generic = GameMain.Instance.SettingUIMgr.GenericConfig;

		TestScene.Click(MenuButton(config, "Config"));
		Assert.True(generic.gameObject.activeSelf);
		((GenericUICreater.ItemSlider)TestScene.Item(generic, "音量")).slider.value = 0.2f;
		Assert.Equal(0.2f, GameMain.Instance.SoundMgr.GetVolumeBGM(), 4);
		// The buttons run from the highest anti-aliasing to none.
		((GenericUICreater.TripleSelectButton)TestScene.Item(generic, "アンチエイリアス")).buttonList[0].onClick.Invoke();
		Assert.Equal(4, QualitySettings.antiAliasing);
		TestScene.Click(generic.BackButton);
		Assert.True(config.gameObject.activeSelf);

		// A new run of the app starts on the engine's default.
		QualitySettings.antiAliasing = 0;
		Restart();
		Assert.Equal(0.2f, GameMain.Instance.SoundMgr.GetVolumeBGM(), 4);
		Assert.Equal(4, QualitySettings.antiAliasing);
	}

	[Fact]
	public void MotionShortcutEditIsReadBackAfterARestart()
	{
		TestScene.Fresh();
		TestScene.StartGameMain();
		PhotoMotionDataShortcutSetter setter = BuildMotionShortcut();
		TestScene.Click(setter.transform.Find("Left/Area").GetComponentsInChildren<Button>()[0]);
		setter.transform.Find("List/Area").GetComponentsInChildren<uGUITabButton>().First(b => b.GetComponentInChildren<Text>().text == "腰に手を当て立つ").onClick.Invoke();
		TestScene.Click(setter.transform.Find("OK").GetComponent<Button>());

		TestScene.Fresh(Application.persistentDataPath);
		TestScene.StartGameMain();
		Assert.Equal("腰に手を当て立つ", BuildMotionShortcut().transform.Find("Left/Area").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void FaceShortcutTogglesKeepEachEntrysExtras()
	{
		TestScene.Fresh();
		TestScene.StartGameMain();
		PhotoFaceDataShortcutSetter setter = BuildFaceShortcut();
		PhotoFaceDataShortcut shortcut = setter.transform.parent.Find("Shortcut").GetComponent<PhotoFaceDataShortcut>();
		Button[] slots = setter.transform.Find("Left/Area").GetComponentsInChildren<Button>();
		Func<string, Toggle> option = label => setter.transform.Find("Options/Buttons/" + label).GetComponent<Toggle>();

		// The first entry gets a blush, a tear and an open mouth; a second tear level replaces the first.
		TestScene.Click(slots[0]);
		option("頬染め1").isOn = true;
		option("涙1").isOn = true;
		option("涙2").isOn = true;
		Assert.False(option("涙1").isOn);
		Assert.True(option("涙2").isOn);
		option("口を開く").isOn = true;
		Assert.Equal(CharacterMorph.AddBlendType.Cheek1 | CharacterMorph.AddBlendType.Tear2, shortcut.itemDataList[0].blendType);

		// The second entry shows its own extras (none) and gets another blush.
		TestScene.Click(slots[1]);
		Assert.False(option("口を開く").isOn);
		option("頬染め2").isOn = true;

		// Going back to the first shows its extras again, and neither entry has changed.
		TestScene.Click(slots[0]);
		Assert.True(option("頬染め1").isOn && option("涙2").isOn && option("口を開く").isOn);
		Assert.False(option("頬染め2").isOn);
		Assert.Equal(CharacterMorph.AddBlendType.Cheek1 | CharacterMorph.AddBlendType.Tear2, shortcut.itemDataList[0].blendType);
		Assert.True(shortcut.itemDataList[0].isOpenMouth);
		Assert.Equal(CharacterMorph.AddBlendType.Cheek2, shortcut.itemDataList[1].blendType);
		Assert.False(shortcut.itemDataList[1].isOpenMouth);
	}

	[Fact]
	public void MotionListTakesScriptPosesAndModMotions()
	{
		string save = TestScene.Fresh();
		// A repaired list whose first pose is named by its script and label only, and a motion in
		// the mod folder.
		File.WriteAllText(Path.Combine(save, "phot_motion_list.csv"),
			"ID,カテゴリー,名前,モーション,ループ,スクリプト,ラベル,除外,胸アニメ,男\n10,立ち,素立ち,,○,h_edit_pose_001.ks,*ポーズ001,,,\n20,立ち,腰に手を当て立つ,maid_stand02.anm,○,,,,,\n");
		Directory.CreateDirectory(Path.Combine(save, "Mod"));
		File.WriteAllBytes(Path.Combine(save, "Mod", "wave.anm"), new byte[] { 1, 2, 3 });
		GameUty.Init();

		PhotoMotionData.Create();
		Assert.Equal(new[] { "素立ち", "腰に手を当て立つ", "wave" }, PhotoMotionData.data.Select(d => d.name));
		Assert.Same(PhotoMotionData.Get(10), PhotoMotionData.init_data);
		Assert.Equal("Mod", PhotoMotionData.data[2].category);
	}

	[Fact]
	public void BrokenConfigFileIsReplacedByTheDefaults()
	{
		string save = TestScene.Fresh();
		// A write cut off part way.
		File.WriteAllText(Path.Combine(save, "MobileConfig.json"), "{\n    \"m_nVersion\": 10001,\n    \"BgmVolume\": 2");
		GameUty.Init();

		Assert.Equal(8, MobileConfigData.config.shortcutList.Count);
		Assert.Equal(50f, MobileConfigData.config.bgmVolume);
		Assert.Equal(8, JsonUtility.FromJson<MobileConfigData.MobileConfig>(File.ReadAllText(Path.Combine(save, "MobileConfig.json"))).shortcutList.Count);
	}

	[Fact]
	public void CloseHandlerRemovedAfterAddingRunsNoMore()
	{
		TestScene.Fresh();
		TestScene.StartGameMain();
		SettingUIWindow window = GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow;
		int closed = 0;
		Action count = () => closed++;
		window.AddOnClose(count);
		window.Open(0f);
		EngineHost.Step();
		TestScene.Click(window.BackButton);
		Assert.Equal(1, closed);

		window.RemoveOnClose(count);
		window.Open(0f);
		EngineHost.Step();
		TestScene.Click(window.BackButton);
		Assert.Equal(1, closed);
	}
}
