/*
 * Checks the game's data layer against a freshly reset scene. It covers catalogue lookups by id
 * and by name, and JSON config files that create their defaults on first read and read a written
 * change back. It also covers the CSV reader's handling of quoted cells, file lookups that
 * tolerate a missing file, grouping of GameData folder names, and repeated text loads from
 * bundles. Every test calls Setup first, so no test depends on files or state another one left
 * behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Fresh engine, an empty save folder and the game's file system.
	/// </summary>
	private static void Setup()
	{
		TestScene.Fresh();
		// GameUty.Init sets up GameUty.FileSystem, which the file-system and bundle tests below
		// query directly.
		GameUty.Init();
	}

	[Fact]
	public void CatalogueFindsRowsByIdAndNameAndKeepsOnlyEnabledIds()
	{
		Setup();
		// Get by ID returns the catalogue row, whose display name, next motion and loop flag are
		// checked field by field.
		LiveMotionData bow = LiveMotionData.Get(300);
		Assert.Equal("もー！待機", bow.DisplayName);
		Assert.Equal("maid_stand01.anm", bow.NextMotion);
		Assert.True(bow.IsLoop);
		// A lookup by display name reaches a row as well; this name resolves to ID 200.
		Assert.Equal(200, LiveMotionData.Get("腰に手を当て立つ").ID);
		// Row 900 is in the list but not in live_motion_enabled_list.
		Assert.Null(LiveMotionData.Get(900));
		// A name lookup also gives null when it finds no enabled row.
		Assert.Null(LiveMotionData.Get("おじぎ"));
	}

	[Fact]
	public void MobileConfigWritesDefaultsOnFirstReadAndReadsBackAChange()
	{
		Setup();
		string path = AFileSystemBase.base_path + "MobileConfig.json";
		// The file must not exist yet, so the following ReadAndSet exercises the write-defaults
		// path rather than a plain read.
		Assert.False(File.Exists(path));
		// Reading a missing file creates it with defaults, which include eight shortcut entries.
		MobileConfigData.MobileConfig config = new MobileConfigData.MobileConfig().ReadAndSet();
		Assert.True(File.Exists(path));
		Assert.Equal(8, config.shortcutList.Count);

		config.bgmVolume = 80f;
		Assert.True(config.Write());
		// A second, separate instance reads the value back, proving Write stored it on disk and
		// not just in the object.
		Assert.Equal(80f, new MobileConfigData.MobileConfig().ReadAndSet().bgmVolume);
	}

	[Fact]
	public void ControllerShortcutConfigWritesDefaultsWhereItReadsThem()
	{
		Setup();
		string path = AFileSystemBase.base_path + "OvrControllerShortcutConfig.json";
		ControllerShortcutSettingData.OvrControllerShortcutConfig config = new ControllerShortcutSettingData.OvrControllerShortcutConfig().ReadAndSet();
		Assert.True(File.Exists(path));
		Assert.Equal(4, config.faceListLeft.Count);
		// The default left face list has four entries, and the entry at index 1 carries the given
		// data name.
		Assert.Equal("微笑み", config.faceListLeft[1].dataName);

		config.chestRotationWeight = 0.8f;
		Assert.True(config.Write());
		// Assert.Equal on floats is exact, so 0.8f must survive the write and read unchanged.
		Assert.Equal(0.8f, new ControllerShortcutSettingData.OvrControllerShortcutConfig().ReadAndSet().chestRotationWeight);
	}

	[Fact]
	public void CsvReaderKeepsCommasInsideQuotes()
	{
		Setup();
		string path = Path.Combine(Application.persistentDataPath, "quoted.csv");
		// UTF8Encoding(false) writes no byte-order mark, so the first cell is exactly "a".
		File.WriteAllText(path, "a,\"b,c\",d\n1,2,3\n", new UTF8Encoding(false));
		using (AFileBase file = new AFileBase(path))
		using (ixtador.CsvReader csv = new ixtador.CsvReader())
		{
			Assert.True(csv.Open(file));
			// Three columns and not four: the comma inside the quotes does not split the cell.
			Assert.Equal(3, csv.max_cell_x);
			// Cells are addressed as column then row. The quoted cell keeps its quote characters;
			// only the splitting honours them.
			Assert.Equal("\"b,c\"", csv.GetCellAsString(1, 0));
			Assert.Equal("d", csv.GetCellAsString(2, 0));
			Assert.Equal(3, csv.GetCellAsInteger(2, 1));
		}
	}

	[Fact]
	public void FileSystemFindsFilesByNameAloneAndGivesNoDataForAMissingOne()
	{
		Setup();
		Assert.True(GameUty.FileSystem.IsExistentFile("LIVE_BG_LIST.CSV"));
		Assert.False(GameUty.FileSystem.IsExistentFile("no_such_list.csv"));
		// GameUty.FileOpen gives null for a missing file. FileSystem.FileOpen below instead
		// returns an object that reports itself invalid, and CsvReader.Open refuses that object.
		Assert.Null(GameUty.FileOpen("no_such_list.csv"));
		using (AFileBase file = GameUty.FileSystem.FileOpen("no_such_list.csv"))
		using (ixtador.CsvReader csv = new ixtador.CsvReader())
		{
			Assert.False(file.IsValid());
			Assert.False(csv.Open(file));
		}
	}

	[Fact]
	public void GameDataFoldersPastAFilterGroupByTheirNextPart()
	{
		Setup();
		string root = Path.Combine(Application.persistentDataPath, "GameData");
		foreach (string name in new[] { "script_cbl_live_001", "script_cbl_live_002", "bg_room" })
		{
			Directory.CreateDirectory(Path.Combine(root, name));
		}
		// The expected grouping splits each folder name at its last underscore.
		// "script_cbl_live_001" gives key "script_cbl_live" with "001", and "bg_room" gives "bg"
		// with "room". That yields two keys from three folders.
		Dictionary<string, HashSet<string>> list = GameUty.GetGameDataResourceList(root);
		Assert.Equal(2, list.Count);
		Assert.True(list["script_cbl_live"].SetEquals(new[] { "001", "002" }));
		Assert.True(list["bg"].SetEquals(new[] { "room" }));
	}

	[Fact]
	public void BundledTextReadsAgainFromTheSameFile()
	{
		Setup();
		AssetUty assets = new AssetUty(GameUty.FileSystem);
		string text = assets.LoadAssetBundleToString("live_bg_list.csv");
		Assert.Contains(",", text);
		// The second load of the same name must give identical text, so reading a bundled file
		// twice is repeatable.
		Assert.Equal(text, assets.LoadAssetBundleToString("live_bg_list.csv"));
	}
}
