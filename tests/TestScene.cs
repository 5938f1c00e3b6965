using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The set-up the test files share. The data folder is the engine's default: the first folder
/// upwards that has GameData/.
/// </summary>
public static class TestScene
{
	/// <summary>
	/// A fresh engine on a save folder, which it returns: the given one (the app started again),
	/// else a new empty one.
	/// </summary>
	public static string Fresh(string save = null)
	{
		EngineHost.Reset();
		// The program runs on one thread in the culture GameMain sets, and its static name tables
		// are sorted in it; each test's thread starts in it too.
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ja-JP");
		if (save == null)
		{
			save = Path.Combine(Path.GetTempPath(), "Tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(save);
		}
		Application.persistentDataPath = save;
		// The program caches its settings in statics; they are read anew from the save folder.
		foreach (Type t in new[] { typeof(MobileConfigData), typeof(ControllerShortcutSettingData) })
		{
			FieldInfo config = t.GetField("m_Config", BindingFlags.Static | BindingFlags.NonPublic);
			config.SetValue(null, Activator.CreateInstance(config.FieldType));
			t.GetField("m_IsLoadedDefault", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}
		// The backdrop list is built once a run from the data; a new run reads it again.
		foreach (string name in new[] { "m_BgList", "m_InitData" })
		{
			typeof(LiveBgData).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
		typeof(LiveBgData).GetProperty("curBg").SetValue(null, null);
		return save;
	}

	/// <summary>The app's start: the title's Start pressed and run on until SceneMain is loaded.</summary>
	public static void BootToSceneMain()
	{
		Program.BuildGameMain();
		Button start = Program.BuildTitle();
		EngineHost.Step(90);
		start.onClick.Invoke();
		StepUntilScene("SceneMain", 3600);
	}

	/// <summary>The game's base objects, as the first scene holds them, with managers and character ready.</summary>
	public static void StartGameMain()
	{
		Program.BuildGameMain();
		EngineHost.Step();
		GameMain.Instance.InitMgr();
		GameMain.Instance.InitMgr2();
		EngineHost.Step(60);
	}

	/// <summary>Runs frames, at most the given number, until the scene has changed to the given one.</summary>
	public static void StepUntilScene(string name, int most = 600)
	{
		for (int i = 0; i < most && SceneManager.GetActiveScene().name != name; i++)
		{
			EngineHost.Step();
		}
	}

	/// <summary>
	/// The game data opened, and what the character code looks up on GameMain: its thumbnail
	/// camera and the character manager.
	/// </summary>
	public static CharacterMgr StartCharacterMgr()
	{
		GameUty.Init();
		GameObject main = new GameObject("__GameMain__");
		main.SetActive(false);
		GameObject thum = new GameObject("ThumCamera");
		thum.transform.SetParent(main.transform, false);
		Camera cam = thum.AddComponent<Camera>();
		thum.AddComponent<ThumShot>();
		GameMain gameMain = main.AddComponent<GameMain>();
		typeof(GameMain).GetField("m_objInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, gameMain);
		Set(gameMain, "m_camThumCamera", cam);

		// GameMain stays inactive (its start-up needs the whole first scene), so the characters
		// are moved out from under it.
		CharacterMgr mgr = new GameObject("CharacterMgr").AddComponent<CharacterMgr>();
		mgr.Init(gameMain);
		mgr.CharacterAll.transform.SetParent(null, false);
		return mgr;
	}

	/// <summary>A stock maid made active in the slot, shown, and loaded over frames.</summary>
	public static Maid ActiveMaid(CharacterMgr mgr, int slot)
	{
		Maid maid = mgr.AddStockMaid();
		mgr.SetActiveMaid(maid, slot);
		maid.Visible = true;
		for (int i = 0; i < 600 && maid.IsBusy; i++)
		{
			EngineHost.Step();
		}
		return maid;
	}

	public static FieldInfo FindField(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return f;
			}
		}
		throw new MissingFieldException(name);
	}

	public static void Set(object o, string name, object value)
	{
		FindField(o.GetType(), name).SetValue(o, value);
	}

	/// <summary>
	/// The main menu's four buttons, on a child Buttons of the menu as MainMenuUI holds them;
	/// returns that child.
	/// </summary>
	public static Transform MenuButtons(MainMenuUI menu)
	{
		var buttons = Child(menu.transform, "Buttons");
		foreach (string name in new[] { "End", "Config", "Live", "Edit" })
		{
			Child(buttons.transform, name, typeof(Image), typeof(Button));
		}
		Set(menu, "m_Buttons", buttons.transform);
		return buttons.transform;
	}

	/// <summary>The row of a settings window with the given label.</summary>
	public static GenericUICreater.Item Item(GenericUICreater window, string label)
	{
		var items = (System.Collections.IDictionary)FindField(typeof(GenericUICreater), "m_ItemDic").GetValue(window);
		return (GenericUICreater.Item)items[label];
	}

	public static GameObject Child(Transform parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	public static void Click(Button button, int frames = 30)
	{
		button.onClick.Invoke();
		EngineHost.Step(frames);
	}
}
