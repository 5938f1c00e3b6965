/*
 * Checks startup and persistence: the title scene booting into the main scene, data repair against
 * a missing server and against a local folder acting as one, CMSystem settings surviving a save
 * and load, and camera fade timing. Each test begins with TestScene.Fresh, whose result, where
 * used, is the save folder the code writes to. The repair tests call AssetDownloaderChecker in its
 * required order: Init, download the path list, compare it with the local list, download the
 * differing files, then confirm the temporary list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleStartBootsToSceneMainWithAVisibleMaid()
	{
		TestScene.Fresh();
		Program.BuildGameMain();
		Button start = Program.BuildTitle();

		EngineHost.Step(90);
		Assert.NotNull(GameMain.Instance.BgMgr);
		Assert.NotNull(GameMain.Instance.SettingUIMgr);
		// CharacterMgr is still null on the title screen; it appears only after Start leads into
		// SceneMain.
		Assert.Null(GameMain.Instance.CharacterMgr);

		start.onClick.Invoke();
		// Up to 3600 frames are allowed for loading into SceneMain.
		TestScene.StepUntilScene("SceneMain", 3600);

		Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameMain.Instance.LipSyncMgr);
		Assert.NotNull(GameMain.Instance.LiveMgr);
		Assert.NotNull(GameMain.Instance.SNSShare);
		Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
		Assert.NotNull(maid);
		Assert.True(maid.Visible);
		// Not busy means character loading has finished, not merely begun.
		Assert.False(GameMain.Instance.CharacterMgr.IsBusy());
	}

	[Fact]
	public void TitleDataRepairWithoutAServerReportsTheFailedListDownload()
	{
		TestScene.Fresh();
		Program.BuildGameMain();
		Program.BuildTitle();
		EngineHost.Step(90);
		Button repair = GameObject.Find("SceneTitle(Clone)/DataRepair").GetComponent<Button>();

		repair.onClick.Invoke();
		Assert.True(uGUISystemDialog.IsOpen);
		GameObject dialog = GameObject.Find("Canvas System Dialog(Clone)/Dialog");
		// Yes confirms the repair; the path list download then fails, a second dialog reports it,
		// and the checker keeps a non-empty error.
		dialog.transform.Find("Yes").GetComponent<Button>().onClick.Invoke();

		Assert.True(uGUISystemDialog.IsOpen);
		Assert.StartsWith("更新ファイルリストの\nダウンロードに失敗しました。", dialog.transform.Find("Message").GetComponent<Text>().text);
		Assert.False(string.IsNullOrEmpty(GameObject.Find("SceneTitle(Clone)/Downloader").GetComponent<AssetDownloaderChecker>().downloaderError));
	}

	[Fact]
	public void CMSystemSettingsAreSavedAndReadBack()
	{
		TestScene.Fresh();
		CMSystem system = new CMSystem();
		// Each area gets a non-default value: a quality choice, a number, a nested config flag and
		// an entry in the OvrDDBG dictionary.
		system.Antialias = CMSystem.AntiAliasType.X4;
		system.BloomValue = 42;
		system.SConfig.OvrDDtoBG = false;
		CMSystem.TransDD dd = new CMSystem.TransDD();
		dd.m_vPos = new Vector3(1f, 2.5f, -3f);
		dd.m_bShow = false;
		system.OvrDDBG.Add("__NoDDtoBG", dd);
		system.SaveIni();
		system.SaveSystem();

		CMSystem loaded = new CMSystem();
		// Only LoadIni is called to read the settings back, so the assertions cover what that one
		// read restores.
		loaded.LoadIni();
		Assert.Equal(CMSystem.AntiAliasType.X4, loaded.Antialias);
		Assert.Equal(42, loaded.BloomValue);
		Assert.False(loaded.SConfig.OvrDDtoBG);
		Assert.Equal(new Vector3(1f, 2.5f, -3f), loaded.OvrDDBG["__NoDDtoBG"].m_vPos);
		Assert.False(loaded.OvrDDBG["__NoDDtoBG"].m_bShow);
		// Loading also applies the setting: X4 sets QualitySettings.antiAliasing to 4.
		Assert.Equal(4, QualitySettings.antiAliasing);
	}

	[Fact]
	public void CameraFadeOutEndsDarkAndCallsBackAfterItsTime()
	{
		TestScene.Fresh();
		GameObject go = new GameObject("MainCamera", typeof(Camera), typeof(FadeInAndFadeOutOnGUI), typeof(CameraMain));
		CameraMain cam = go.GetComponent<CameraMain>();
		cam.m_FadeTargetCamera = go.GetComponent<FadeInAndFadeOutOnGUI>();
		int called = 0;

		// The checks below bracket the 0.5 seconds: after 15 frames the fade is still running with
		// intensity strictly between 0 and 1, and after 35 it is finished and the callback has run
		// once.
		cam.FadeOut(0.5f, false, () => called++);
		EngineHost.Step(15);
		Assert.True(cam.IsFadeProc());
		Assert.Equal(0, called);
		Assert.InRange(cam.m_FadeTargetCamera.intensity, 0.01f, 0.99f);

		EngineHost.Step(20);
		Assert.False(cam.IsFadeProc());
		Assert.Equal(1, called);
		Assert.Equal(0f, cam.m_FadeTargetCamera.intensity);
	}

	[Fact]
	public void DataRepairDownloadsOnlyWhatDiffersFromTheLocalList()
	{
		string save = TestScene.Fresh();
		// A folder inside the save directory acts as the server; m_strServerUrl is pointed at it
		// below.
		string server = Path.Combine(save, "server");
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, "a.txt"), "A");
		File.WriteAllText(Path.Combine(server, "b.txt"), "B2");
		FilePathListSerializer list = new FilePathListSerializer();
		list.dataList = new List<FilePathListSerializer.Data>();
		list.dataList.Add(new FilePathListSerializer.Data("a.txt", 1, 11UL, 1));
		// The server's b.txt carries CRC 22 against the local 21, so it alone should need
		// downloading, while a.txt matches at 11 on both sides.
		list.dataList.Add(new FilePathListSerializer.Data("b.txt", 2, 22UL, 2));
		list.Write(Path.Combine(server, "path_list.json"));
		// Locally a.txt is current; b.txt has an older CRC.
		File.WriteAllText(Path.Combine(save, "a.txt"), "A");
		File.WriteAllText(Path.Combine(save, "b.txt"), "B1");
		FilePathListSerializer local = new FilePathListSerializer();
		local.dataList = new List<FilePathListSerializer.Data>();
		local.dataList.Add(new FilePathListSerializer.Data("a.txt", 1, 11UL, 1));
		local.dataList.Add(new FilePathListSerializer.Data("b.txt", 1, 21UL, 2));
		local.Write(Path.Combine(save, "path_list.json"));

		AssetDownloaderChecker checker = new GameObject("Downloader", typeof(AssetDownloaderChecker)).GetComponent<AssetDownloaderChecker>();
		TestScene.Set(checker, "m_strServerUrl", server);
		checker.Init();
		// The list file name is set after Init and before the list download.
		checker.strPathsFileName = "path_list.json";
		bool? listOk = null;
		checker.DownloadPathListFile(ok => listOk = ok);
		// Downloads complete over frames, so the loop steps until the callback fires, giving up
		// after 300 frames.
		for (int i = 0; i < 300 && listOk == null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(listOk);

		List<FilePathListSerializer.Data> required = null;
		// The result is read right after this call, so the callback must run synchronously.
		checker.CheckAndGetUpdateRequiredFileDataList((ok, result) => required = result);
		Assert.Single(required);
		Assert.Equal("b.txt", required[0].strFileName);

		bool? downloadOk = null;
		checker.DownloadAllFiles(new string[] { "b.txt" }, ok => downloadOk = ok);
		for (int i = 0; i < 300 && downloadOk == null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(downloadOk);
		Assert.Equal("B2", File.ReadAllText(Path.Combine(save, "b.txt")));
		// Until ConfirmPathListTempFile runs, the new list stays temporary; afterwards the local
		// list holds b.txt's new CRC of 22.
		checker.ConfirmPathListTempFile();
		Assert.Equal(22UL, FilePathListSerializer.Read(Path.Combine(save, "path_list.json")).dataList[1].crc);
	}

	[Fact]
	public void AFileFetchedByTheTitlesDataRepairIsReadAfterARestart()
	{
		string save = TestScene.Fresh();
		string server = Path.Combine(Path.GetTempPath(), "Server-" + Path.GetFileName(save));
		Directory.CreateDirectory(Path.Combine(server, "csv"));
		// The shipped backdrop list, repaired to its white backdrop alone.
		string repaired = "ID,名前,アイコン,種類\n100,bg_white.png,icon_bg_white.png,2D\n";
		File.WriteAllText(Path.Combine(server, "csv", "live_bg_list.csv"), repaired);
		FilePathListSerializer list = new FilePathListSerializer();
		list.dataList = new List<FilePathListSerializer.Data>();
		list.dataList.Add(new FilePathListSerializer.Data("csv/live_bg_list.csv", 1, 1UL, repaired.Length));
		list.Write(Path.Combine(server, "path_list.json"));
		Program.BuildGameMain();
		// The Start button's parent is the title root, under which Downloader and DataRepair sit.
		Transform title = Program.BuildTitle().transform.parent;
		EngineHost.Step(90);
		// The downloader is pointed at the local server folder after the title has started.
		TestScene.Set(title.Find("Downloader").GetComponent<AssetDownloaderChecker>(), "m_strServerUrl", server);

		title.Find("DataRepair").GetComponent<Button>().onClick.Invoke();
		// The Yes button is fetched once and clicked for each dialog in turn.
		Button yes = GameObject.Find("Canvas System Dialog(Clone)/Dialog/Yes").GetComponent<Button>();
		// Yes to the check, Yes to the download, OK to the end.
		for (int i = 0; i < 3; i++)
		{
			TestScene.Click(yes);
		}
		// Fresh with the same save folder, followed by a new game main, acts as a restart that
		// keeps the downloaded file.
		TestScene.Fresh(save);
		TestScene.StartGameMain();

		// Opened by bare file name through the game's file system, the csv must come back as the
		// repaired copy.
		using (AFileBase file = GameUty.FileSystem.FileOpen("live_bg_list.csv"))
		{
			Assert.Equal(repaired, System.Text.Encoding.UTF8.GetString(file.ReadAll()));
		}
	}
}
