using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The live scene's jobs: lip sync from the microphone, the face shortcuts, the camera settings and
/// the streaming switch.
/// </summary>
public class LiveTests
{
	/// <summary>
	/// The game's managers and character, the settings made before going live, then the live scene
	/// as it would hold its menu button and flick area, run until it has loaded.
	/// </summary>
	static void StartLive(Action settings = null)
	{
		TestScene.Fresh();
		TestScene.StartGameMain();
		if (settings != null)
		{
			settings();
		}
		// The main menu's way in.
		SceneManager.LoadScene("SceneLive");
		EngineHost.Step();

		var root = new GameObject("SceneLive");
		root.SetActive(false);
		var scene = root.AddComponent<SceneLive>();
		var menu = new GameObject("Menu", typeof(Image), typeof(Button));
		menu.transform.SetParent(root.transform, false);
		TestScene.Set(scene, "m_MenuButton", menu.GetComponent<Button>());
		AddFlick(root.transform);
		root.SetActive(true);
		EngineHost.Step(60);
	}

	static GenericUICreater.Item LipSyncItem(string label)
	{
		return TestScene.Item(GameMain.Instance.SettingUIMgr.LipsyncConfig, label);
	}

	static GenericUICreater.ItemSelectButton CameraRow(string label)
	{
		return (GenericUICreater.ItemSelectButton)TestScene.Item(GameMain.Instance.SettingUIMgr.CameraConfig, label);
	}

	/// <summary>The streaming switch of the live scene's menu (LiveConfigUI).</summary>
	static Transform LiveSwitch()
	{
		return GameMain.Instance.SettingUIMgr.LiveConfig.transform.Find("Under/LiveSwitch");
	}

	static float Mouth(Maid maid)
	{
		CharacterMorph morph = maid.body0.Face.morph;
		return morph.BlendValuesFinal[morph.hash["moutha"]];
	}

	/// <summary>Fills the microphone's recording with a tone of the given loudness, as the device would.</summary>
	static void Speak(Maid maid, float level)
	{
		AudioClip clip = maid.audioVoice.clip;
		float[] data = new float[clip.frequency];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = level * (Mathf.Sin(i * 0.3f) + 0.5f * Mathf.Sin(i * 0.9f) + 0.3f * Mathf.Sin(i * 1.7f));
		}
		clip.SetData(data, 0);
	}

	/// <summary>The live scene's flick area: a touch area inside its parent rect, as FlickShortcut holds it.</summary>
	static void AddFlick(Transform scene)
	{
		var go = new GameObject("Flick");
		go.transform.SetParent(scene, false);
		var flick = go.AddComponent<FlickShortcut>();
		var area = new GameObject("Area", typeof(RectTransform));
		area.transform.SetParent(go.transform, false);
		var touch = new GameObject("TouchOn", typeof(RectTransform), typeof(GenericEventUI));
		touch.transform.SetParent(area.transform, false);
		touch.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
		TestScene.Set(flick, "m_TouchOnUI", touch.GetComponent<GenericEventUI>());
	}

	static Touch Finger(Vector2 pos, TouchPhase phase)
	{
		Touch t = new Touch();
		t.position = pos;
		t.phase = phase;
		return t;
	}

	[Fact]
	public void LiveMouthOpensToALoudMicrophoneAndClosesOnSilence()
	{
		// The lip sync settings: recognise the voice (left) rather than the camera.
		StartLive(() => ((GenericUICreater.ItemSelectButton)LipSyncItem("リップシンクの認識設定")).buttonLeft.onClick.Invoke());
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		Assert.True(maid.MicLipSync);

		Speak(maid, 0.5f);
		EngineHost.Step(30);
		Assert.True(Mouth(maid) > 0.5f, "mouth " + Mouth(maid));

		Speak(maid, 0f);
		EngineHost.Step(30);
		Assert.Equal(0f, Mouth(maid));
	}

	[Fact]
	public void LipSyncVolumeAtZeroKeepsTheMouthStill()
	{
		StartLive(() =>
		{
			((GenericUICreater.ItemSelectButton)LipSyncItem("リップシンクの認識設定")).buttonLeft.onClick.Invoke();
			((GenericUICreater.ItemSlider)LipSyncItem("音量の反映度")).slider.value = 0f;
		});
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);

		Speak(maid, 0.5f);
		EngineHost.Step(30);
		Assert.Equal(0f, Mouth(maid));
	}

	[Fact]
	public void FaceSetOnAShortcutIsPutOnTheMaidByAFlick()
	{
		StartLive();
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		// The help shown on the first visit is closed.
		GameMain.Instance.SettingUIMgr.HelpWindow.Close(false, 0f);
		// The shortcut settings: the first circle entry (at angle 0, to the right) gets the face にっこり.
		ShortcutSetUI set = GameMain.Instance.SettingUIMgr.ShortcutSet;
		set.Open(0f);
		set.CircleCommand.listViewer.ItemArray[0].GetComponent<uGUITabButton>().onClick.Invoke();
		set.transform.Find("FaceList/Area").GetComponentsInChildren<uGUITabButton>(true)
			.First(b => b.GetComponentInChildren<Text>(true).text == "にっこり").onClick.Invoke();
		set.Close(false, 0f);
		// The flick help that the shortcut settings show on their first open is closed too.
		GameMain.Instance.SettingUIMgr.HelpWindow.Close(false, 0f);
		EngineHost.Step();

		// A touch held in the flick area for longer than the flick start time, then flicked right out of it.
		GenericEventUI touch = GameObject.Find("SceneLive/Flick/Area/TouchOn").GetComponent<GenericEventUI>();
		Vector2 start = new Vector2(Screen.width / 2, Screen.height * 3 / 4);
		Input.SetTouches(Finger(start, TouchPhase.Began));
		touch.OnPointerDown(new PointerEventData(null));
		EngineHost.Step();
		Input.SetTouches(Finger(start, TouchPhase.Moved));
		EngineHost.Step(70);
		Input.SetTouches(Finger(new Vector2(start.x + 200f, start.y), TouchPhase.Moved));
		touch.OnPointerExit(new PointerEventData(null));
		EngineHost.Step();
		Input.SetTouches(Finger(new Vector2(start.x + 200f, start.y), TouchPhase.Ended));
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.Step(60);

		// にっこり: eyesmile 1, mouthsmile 1.
		CharacterMorph morph = maid.body0.Face.morph;
		Assert.Equal(1f, morph.BlendValuesFinal[morph.hash["mouthsmile"]], 3);
		Assert.Equal(1f, morph.BlendValuesFinal[morph.hash["eyesmile"]], 3);
	}

	[Fact]
	public void CameraLookOffKeepsTheEyesOffTheCameraUntilTurnedOnLive()
	{
		StartLive(() => CameraRow("カメラ目線").buttonRight.onClick.Invoke());
		TBody body = GameMain.Instance.CharacterMgr.GetMaid(0).body0;
		Assert.False(body.boEyeToCam);

		CameraRow("カメラ目線").buttonLeft.onClick.Invoke();
		Assert.True(body.boEyeToCam);
	}

	[Fact]
	public void GyroTurnSetByTheHostTurnsTheLiveCamera()
	{
		StartLive(() => CameraRow("ジャイロカメラ(背景)").buttonLeft.onClick.Invoke());
		Transform cam = GameMain.Instance.MainCamera.transform;
		Vector3 before = cam.forward;

		// The device turned to the side, as its gyro reports it.
		Input.gyro.attitude = Quaternion.Euler(0f, 40f, 0f);
		Input.gyro.rotationRateUnbiased = new Vector3(0f, 0.5f, 0f);
		EngineHost.Step();
		Assert.True(Vector3.Angle(before, cam.forward) > 10f, "turned " + Vector3.Angle(before, cam.forward));
	}

	[Fact]
	public void StreamingSwitchShowsTheStartAndEndIcons()
	{
		StartLive();
		NicocasBridge.NicoasAndroidBridge.AppInstalled = true;
		try
		{
			// The app answers a second after the switch is pressed, then again every second.
			TestScene.Click(LiveSwitch().GetComponent<Button>(), 90);
			Assert.Equal("icon_system_haishinstart", LiveSwitch().GetComponent<Image>().sprite.name);
			NicocasBridge.NicoasAndroidBridge.Broadcasting = true;
			EngineHost.Step(90);
			Assert.Equal("icon_system_haishinend", LiveSwitch().GetComponent<Image>().sprite.name);
		}
		finally
		{
			NicocasBridge.NicoasAndroidBridge.AppInstalled = false;
			NicocasBridge.NicoasAndroidBridge.Broadcasting = false;
		}
	}

	[Fact]
	public void StreamingAppInstallPromptClosesOnOK()
	{
		StartLive();
		// Without the streaming app, the switch brings up its install prompt.
		TestScene.Click(LiveSwitch().GetComponent<Button>(), 90);
		Assert.True(uGUISystemDialog.IsOpen);

		TestScene.Click(GameObject.Find("Canvas System Dialog(Clone)/Dialog/Yes").GetComponent<Button>());
		Assert.False(uGUISystemDialog.IsOpen);
	}

	[Fact]
	public void ShortcutTurnedToAStampGetsTheFirstStamp()
	{
		TestScene.Fresh();
		GameUty.Init();
		FlickShortcut.Shortcut shortcut = FlickShortcut.Shortcut.CreateShortcut(FlickShortcut.Category.Nothing, -1);

		shortcut.ChangeCategory(FlickShortcut.Category.Stamp);
		Assert.Equal(LiveStampData.StampList[0].ID, shortcut.dataID);
		Assert.Equal(LiveStampData.StampList[0].DisplayName, shortcut.myData.Name);
	}
}
