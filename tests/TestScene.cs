using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The set-up the test files share. The data folder is the engine's default: the first folder
/// upwards that has GameData/.
/// </summary>
public static class TestScene
{
	/// <summary>A fresh engine and an empty save folder, which it returns.</summary>
	public static string Fresh()
	{
		EngineHost.Reset();
		string save = Path.Combine(Path.GetTempPath(), "Tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		return save;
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
}
