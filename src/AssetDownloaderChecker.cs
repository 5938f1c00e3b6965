using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title's data repair: fetches the server's path list, diffs it with the local one and
/// downloads the files that differ into the save folder. The server is a setting
/// (m_strServerUrl): an http(s) URL or a local folder, which file:// also names.
/// </summary>
public class AssetDownloaderChecker : MonoBehaviour
{
	[SerializeField]
	private string m_strServerUrl = "";

	[SerializeField]
	private Text m_TextInfo;	// 進捗表示

	private static readonly HttpClient m_Http = new HttpClient();

	public string strPathsFileName { get; set; }

	/// <summary>直近のエラー</summary>
	public string error { get; private set; }

	/// <summary>直近のダウンロードのエラー</summary>
	public string downloaderError { get; private set; }

	private string LocalListPath
	{
		get { return AFileSystemBase.base_path + strPathsFileName; }
	}

	private string TempListPath
	{
		get { return LocalListPath + ".tmp"; }
	}

	public void Init()
	{
		error = string.Empty;
		downloaderError = string.Empty;
	}

	public void SetupInfoUI()
	{
		if (m_TextInfo != null)
		{
			m_TextInfo.text = string.Empty;
		}
	}

	/// <summary>サーバーのファイルリストを一時ファイルに落とす</summary>
	public void DownloadPathListFile(Action<bool> onFinish)
	{
		StartCoroutine(CoDownload(strPathsFileName, TempListPath, onFinish));
	}

	/// <summary>
	/// Lists the files whose entry is new or whose CRC changed against the local list; a file of
	/// the local list that is gone from the save folder counts as changed too.
	/// </summary>
	public void CheckAndGetUpdateRequiredFileDataList(Action<bool, List<FilePathListSerializer.Data>> onFinish)
	{
		FilePathListSerializer correct = FilePathListSerializer.Read(TempListPath);
		if (correct == null || correct.dataList == null)
		{
			error = "ファイルリストを読めません。";
			onFinish(false, null);
			return;
		}
		FilePathListSerializer old = File.Exists(LocalListPath) ? FilePathListSerializer.Read(LocalListPath) : null;
		if (old == null || old.dataList == null)
		{
			old = new FilePathListSerializer();
			old.dataList = new List<FilePathListSerializer.Data>();
		}
		old.dataList.RemoveAll(d => !File.Exists(AFileSystemBase.base_path + d.strFileName));

		List<FilePathListSerializer.Data> result;
		FilePathListSerializer.GetDifferenceDataList(old, correct, out result);
		onFinish(true, result);
	}

	public void DownloadAllFiles(string[] fileNames, Action<bool> onFinish)
	{
		StartCoroutine(CoDownloadAll(fileNames, onFinish));
	}

	/// <summary>ダウンロードしたファイルリストを正式なものにする</summary>
	public void ConfirmPathListTempFile()
	{
		if (File.Exists(TempListPath))
		{
			File.Copy(TempListPath, LocalListPath, true);
			File.Delete(TempListPath);
		}
	}

	private IEnumerator CoDownloadAll(string[] fileNames, Action<bool> onFinish)
	{
		bool allOk = true;
		for (int i = 0; i < fileNames.Length && allOk; i++)
		{
			if (m_TextInfo != null)
			{
				m_TextInfo.text = string.Format("{0} / {1}", i + 1, fileNames.Length);
			}
			yield return CoDownload(fileNames[i], AFileSystemBase.base_path + fileNames[i], ok => allOk = ok);
		}
		onFinish(allOk);
	}

	private IEnumerator CoDownload(string fileName, string savePath, Action<bool> onFinish)
	{
		if (string.IsNullOrEmpty(m_strServerUrl))
		{
			downloaderError = "ダウンロード先が設定されていません。";
			onFinish(false);
			yield break;
		}
		string url = m_strServerUrl.TrimEnd('/') + "/" + fileName;
		Uri uri;
		Task<byte[]> task;
		if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
		{
			task = m_Http.GetByteArrayAsync(uri);
		}
		else
		{
			// ローカルのフォルダからはその場で読む
			TaskCompletionSource<byte[]> local = new TaskCompletionSource<byte[]>();
			try
			{
				local.SetResult(File.ReadAllBytes(uri != null ? uri.LocalPath : url));
			}
			catch (Exception e)
			{
				local.SetException(e);
			}
			task = local.Task;
		}
		while (!task.IsCompleted)
		{
			yield return null;
		}
		if (task.IsFaulted || task.IsCanceled)
		{
			downloaderError = fileName + " : " + (task.Exception != null ? task.Exception.GetBaseException().Message : "canceled");
			onFinish(false);
			yield break;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(savePath));
		File.WriteAllBytes(savePath, task.Result);
		onFinish(true);
	}
}
