using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: sets the save folder, builds the first scene (__GameMain__ with its cameras, light
/// and managers' objects, and the title screen), runs frames, presses Start and runs on until
/// "SceneMain" is loaded. The data folder (with GameData/ and Resources/) is found by the
/// engine's default, the first folder upwards that has GameData/.
/// </summary>
public static class Program
{
	static int Main(string[] args)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "PlayerSave");
		Directory.CreateDirectory(Application.persistentDataPath);

		BuildGameMain();
		Button start = BuildTitle();

		// The title fades in over one second once InitMgr has run.
		EngineHost.Step(90);
		Debug.Log("Player: Start");
		start.onClick.Invoke();
		for (int i = 0; i < 3600 && SceneManager.GetActiveScene().name != "SceneMain"; i++)
		{
			EngineHost.Step();
		}
		bool ok = SceneManager.GetActiveScene().name == "SceneMain";
		Debug.Log(ok ? "Player: SceneMain loaded" : "Player: SceneMain was not reached");
		return ok ? 0 : 1;
	}

	/// <summary>
	/// What the first scene holds: GameMain's object with BG, Camera (main and thumbnail
	/// cameras), light, load icon, sound, settings UI, system dialog and share UI.
	/// </summary>
	public static GameMain BuildGameMain()
	{
		GameObject main = new GameObject("__GameMain__");
		main.SetActive(false);
		Add(Add(Add(main, "BG"), "Canvas2DBG", typeof(Canvas)), "BG-Texture", typeof(RawImage));
		GameObject camera = Add(main, "Camera");
		GameObject mainCamera = Add(camera, "MainCamera", typeof(Camera), typeof(UltimateOrbitCamera), typeof(FadeInAndFadeOutOnGUI), typeof(CameraMain));
		mainCamera.tag = "MainCamera";
		mainCamera.GetComponent<CameraMain>().m_FadeTargetCamera = mainCamera.GetComponent<FadeInAndFadeOutOnGUI>();
		GameObject thumCamera = Add(camera, "ThumCamera", typeof(Camera), typeof(ThumShot));
		GameObject light = Add(main, "Light", typeof(Light), typeof(LightMain));
		Add(main, "LoadIcon", typeof(GUITexture), typeof(LoadIcon)).GetComponent<LoadIcon>().FrameTextures = new Texture2D[] { new Texture2D(32, 32) };
		AudioSource bgm = Add(Add(main, "SoundMgr", typeof(SoundMgr)), "BGM", typeof(AudioSource)).GetComponent<AudioSource>();
		bgm.outputAudioMixerGroup = new UnityEngine.Audio.AudioMixerGroup();
		bgm.loop = true;
		foreach (string part in new string[] { "SettingUI", "SystemDialog", "SNSShare" })
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SceneFirst/" + part), main.transform);
		}
		GameMain gameMain = main.AddComponent<GameMain>();
		Set(gameMain, "m_camMainCamera", mainCamera.GetComponent<CameraMain>());
		Set(gameMain, "m_camThumCamera", thumCamera.GetComponent<Camera>());
		Set(gameMain, "m_camMainLight", light.GetComponent<LightMain>());
		main.SetActive(true);
		return gameMain;
	}

	/// <summary>The title screen; returns its Start button.</summary>
	public static Button BuildTitle()
	{
		GameObject title = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SceneFirst/SceneTitle"));
		return title.transform.Find("Start").GetComponent<Button>();
	}

	static GameObject Add(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		foreach (Type component in components)
		{
			go.AddComponent(component);
		}
		return go;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
