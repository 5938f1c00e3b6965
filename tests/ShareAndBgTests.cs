/*
 * Drives the live-scene flow end to end: it boots the game, loads the main menu scene, builds the
 * menu and live scene objects by hand, and clicks through the settings windows. It then checks
 * background choice and screenshot sharing. StartToSceneMain runs first in every test because the
 * builders and helpers read GameMain.Instance and its managers. The builders keep each root
 * inactive while private fields are set through TestScene.Set, then activate it so the components'
 * start code sees the wired fields. Permission fakes on UniAndroidPermission and NativeGallery are
 * restored in finally blocks, so later tests see granted access.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The live scene's way in from the main menu, its backgrounds, and sharing a screenshot.
/// </summary>
public class ShareAndBgTests
{
	/// <summary>A main menu panel this file does not open (edit, config).</summary>
	class OtherPanel : MainMenu.MenuUI
	{
	}

	/// <summary>The first scene booted, its managers ready and the main menu scene loaded.</summary>
	static void StartToSceneMain()
	{
		TestScene.Fresh();
		TestScene.StartGameMain();
		SceneManager.LoadScene("SceneMain");
		// Sixty frames let the loaded scene's objects start before the caller builds on it.
		EngineHost.Step(60);
	}

	/// <summary>
	/// What the main menu scene holds: the menu window with its four buttons, and beside it the
	/// panels it opens (opening one closes the menu window); returns the Live button.
	/// </summary>
	static Button BuildMainMenu()
	{
		var panels = new GameObject("Panels").transform;
		var root = new GameObject("MainMenu");
		// Stays inactive until its serialized fields are set, so the menu's startup runs with its
		// windows already wired.
		root.SetActive(false);
		root.AddComponent<CanvasGroup>();
		root.AddComponent<uGUIWindow>();
		var menu = root.AddComponent<MainMenuUI>();
		// Returns the parent holding the menu buttons; the Live button is later looked up under it
		// by name.
		Transform buttons = TestScene.MenuButtons(menu);
		TestScene.Set(menu, "m_EditWindow", TestScene.Child(panels, "Edit", typeof(CanvasGroup), typeof(OtherPanel)).GetComponent<OtherPanel>());
		TestScene.Set(menu, "m_ConfigWindow", TestScene.Child(panels, "Config", typeof(CanvasGroup), typeof(OtherPanel)).GetComponent<OtherPanel>());
		// Only the Live panel carries its real component, since this path is the one the tests
		// follow.
		TestScene.Set(menu, "m_LiveWindow", TestScene.Child(panels, "Live", typeof(CanvasGroup), typeof(LiveSettingUI)).GetComponent<LiveSettingUI>());
		root.SetActive(true);
		EngineHost.Step(60);
		return buttons.Find("Live").GetComponent<Button>();
	}

	/// <summary>What the live scene holds: its manager with the settings menu button; runs its start.</summary>
	static SceneLive BuildSceneLive()
	{
		var scene = new GameObject("SceneLive");
		scene.SetActive(false);
		var sceneLive = scene.AddComponent<SceneLive>();
		TestScene.Set(sceneLive, "m_MenuButton", TestScene.Child(scene.transform, "Menu", typeof(Image), typeof(Button)).GetComponent<Button>());
		scene.SetActive(true);
		// 120 frames give the scene's start code time to complete before the test inspects it.
		EngineHost.Step(120);
		return sceneLive;
	}

	static uGUITabButton BgListItem(string name)
	{
		var panel = GameMain.Instance.SettingUIMgr.BgSelectWindow.GetComponentInChildren<uGUITabPanel>();
		// Buttons in the panel follow the order of LiveBgData.BgList, so the index of the named
		// entry picks its button; a name not in the list gives an index of -1.
		return panel.button_list[LiveBgData.BgList.FindIndex(d => d.Name == name)];
	}

	[Fact]
	public void MainMenuLiveGoesThroughTheLiveSettingsIntoSceneLive()
	{
		StartToSceneMain();
		Button live = BuildMainMenu();
		SettingUIMgr ui = GameMain.Instance.SettingUIMgr;
		LiveMgr.LiveData data = GameMain.Instance.LiveMgr.liveData;

		// Each click opens the next window in turn: maid select, background select, lip sync
		// config, then shortcut set. The last click gets 60 frames for the scene change.
		TestScene.Click(live);
		Assert.True(ui.MaidSelectWindow.gameObject.activeSelf);
		TestScene.Click(ui.MaidSelectWindow.NextButton);
		Assert.True(ui.BgSelectWindow.gameObject.activeSelf);
		TestScene.Click(BgListItem("Room"));
		TestScene.Click(ui.BgSelectWindow.NextButton);
		TestScene.Click(ui.LipsyncConfig.MyWindow.NextButton);
		TestScene.Click(ui.ShortcutSet.NextButton, 60);
		Assert.Equal("SceneLive", SceneManager.GetActiveScene().name);

		// The scene starts on the live data's background and character.
		GameMain.Instance.BgMgr.DeleteBg();
		BuildSceneLive();
		Assert.Equal("Room", GameMain.Instance.BgMgr.GetBGName());
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		Assert.Equal(data.MaidData.status.m_firstName, maid.Status.m_firstName);
		Assert.False(GameMain.Instance.MainCamera.IsFadeProc());
		// No fade running and a camera target on the head show that the scene has finished its
		// camera setup.
		Assert.Equal(maid.body0.trsHead.position, GameMain.Instance.MainCamera.GetTargetPos());
	}

	[Fact]
	public void LiveSettingsWithoutCameraAndMicrophoneStopAtTheBackgroundAndQuit()
	{
		// Access is denied only while the game boots and is restored in finally even if booting
		// throws, yet the refusal still appears later in the flow.
		UniAndroidPermission.Granted = false;
		try
		{
			StartToSceneMain();
		}
		finally
		{
			UniAndroidPermission.Granted = true;
		}
		SettingUIMgr ui = GameMain.Instance.SettingUIMgr;

		TestScene.Click(BuildMainMenu());
		TestScene.Click(ui.MaidSelectWindow.NextButton);
		TestScene.Click(ui.BgSelectWindow.NextButton);

		// The Next click leaves the background window open and the lip sync window closed, with
		// the system dialog shown instead.
		Assert.True(ui.BgSelectWindow.gameObject.activeSelf);
		Assert.False(ui.LipsyncConfig.MyWindow.gameObject.activeSelf);
		Transform dialog = GameObject.Find("Canvas System Dialog(Clone)/Dialog").transform;
		Assert.Equal("マイクとカメラへのアクセスが許可されてません。\nアプリを終了します。", dialog.Find("Message").GetComponent<Text>().text);
		TestScene.Click(dialog.Find("Yes").GetComponent<Button>());
		// Answering Yes requests that the application quit, which EngineHost records.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ABackgroundChosenInTheLiveSceneIsShownAndSaved()
	{
		StartToSceneMain();
		SceneManager.LoadScene("SceneLive");
		// One frame lets the scene load before its manager object is built into it.
		EngineHost.Step();
		SceneLive scene = BuildSceneLive();
		SettingUIMgr ui = GameMain.Instance.SettingUIMgr;
		BgMgr bg = GameMain.Instance.BgMgr;

		// m_MenuButton is private, so its value is read through reflection.
		TestScene.Click(TestScene.FindField(typeof(SceneLive), "m_MenuButton").GetValue(scene) as Button);
		TestScene.Click(ui.LiveConfig.transform.Find("Middle/ChangeBg").GetComponent<Button>());
		Assert.True(ui.BgSelectWindow.gameObject.activeSelf);
		TestScene.Click(BgListItem("Room"));
		Assert.Equal("Room", bg.GetBGName());
		Assert.NotNull(bg.BgObject);
		// Picking a 2D image removes the 3D background object and shows the 2D thumbnail in its
		// place.
		TestScene.Click(BgListItem("bg_room.png"));
		Assert.Null(bg.BgObject);
		Assert.True(bg.Bg2DThumb.enabled);
		TestScene.Click(ui.BgSelectWindow.BackButton);

		// Blanking the name in memory and then reloading proves the choice was saved, not just
		// held.
		GameMain.Instance.LiveMgr.liveData.BgName = string.Empty;
		GameMain.Instance.LiveMgr.Load();
		Assert.Equal("bg_room.png", GameMain.Instance.LiveMgr.liveData.BgName);
	}

	static Button SNSButton(string name)
	{
		return GameMain.Instance.SNSShare.transform.Find(name).GetComponent<Button>();
	}

	[Fact]
	public void ShareSavesTheScreenshotToTheGalleryAndHandsItToTheApp()
	{
		StartToSceneMain();
		// Console output is captured because the share handoff writes its target and image path
		// there; the finally restores the real writer.
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			TestScene.Click(SNSButton("Share"));
			// With the UI included, the screen is captured into the temp folder first.
			GameMain.Instance.SNSShare.GetComponentInChildren<Toggle>().isOn = true;
			TestScene.Click(SNSButton("Dialog/SNS/Twitter"), 60);
		}
		finally
		{
			Console.SetOut(console);
		}

		// The gallery folder is derived from the save path NativeGallery builds for a file name,
		// and exactly one png must be there.
		string[] saved = Directory.GetFiles(Path.GetDirectoryName(NativeGallery.GetSavePath("CustomCast", "x.png")), "*.png");
		Assert.Single(saved);
		string shared = log.ToString();
		Assert.Contains("share to Twitter", shared);
		// The image handed on is the gallery copy, not the temporary capture.
		Assert.Contains("image=" + saved[0], shared);
		// The temp capture is removed once handed on.
		Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "ScreenShot")));
		// The Share button is shown again once the flow ends.
		Assert.True(SNSButton("Share").gameObject.activeSelf);
	}

	[Fact]
	public void ShareWithoutPhotoAccessOnlyTellsTheUser()
	{
		StartToSceneMain();
		// Denied is the answer only for the Share click, and it is reset to Granted afterwards.
		NativeGallery.UserAnswer = NativeGallery.Permission.Denied;
		try
		{
			TestScene.Click(SNSButton("Share"));
		}
		finally
		{
			NativeGallery.UserAnswer = NativeGallery.Permission.Granted;
		}

		Assert.True(uGUISystemDialog.IsOpen);
		Assert.Equal("写真へのアクセスが許可されてません", GameObject.Find("Canvas System Dialog(Clone)/Dialog/Message").GetComponent<Text>().text);
		// The share dialog stays closed; only the system message appears.
		Assert.False(GameMain.Instance.SNSShare.transform.Find("Dialog").gameObject.activeSelf);
	}
}
