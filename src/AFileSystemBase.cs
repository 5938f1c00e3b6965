using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A set of data files found by file name alone, as in an archive: folders only group the files,
/// and "Foo.CSV" and "foo.csv" are the same name. When two folders hold the same name, the first
/// one added wins.
/// </summary>
public abstract class AFileSystemBase : IDisposable
{
	/// <summary>
	/// The save folder, with a trailing '/'.
	/// </summary>
	public static string base_path
	{
		get { return Application.persistentDataPath + "/"; }
	}

	private Dictionary<string, string> m_dicFiles = new Dictionary<string, string>();

	/// <summary>
	/// Adds every file under f_strPath and its subfolders; a missing folder adds nothing.
	/// </summary>
	public void AddFolder(string f_strPath)
	{
		if (!Directory.Exists(f_strPath))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(f_strPath, "*", SearchOption.AllDirectories))
		{
			string key = Path.GetFileName(file).ToLower();
			if (!m_dicFiles.ContainsKey(key))
			{
				m_dicFiles.Add(key, file);
			}
		}
	}

	private string GetFullPath(string f_strFileName)
	{
		string path;
		if (string.IsNullOrEmpty(f_strFileName) || !m_dicFiles.TryGetValue(Path.GetFileName(f_strFileName).ToLower(), out path))
		{
			return null;
		}
		return path;
	}

	public bool IsExistentFile(string f_strFileName)
	{
		return GetFullPath(f_strFileName) != null;
	}

	/// <summary>
	/// A missing file gives a file whose IsValid is false.
	/// </summary>
	public AFileBase FileOpen(string f_strFileName)
	{
		return new AFileBase(GetFullPath(f_strFileName));
	}

	/// <summary>
	/// Loads a sound (16-bit PCM WAV); a name without extension is looked up as name.wav. Returns
	/// null when there is no such file.
	/// </summary>
	public AudioClip GetAudioClip(string f_strFileName)
	{
		if (string.IsNullOrEmpty(Path.GetExtension(f_strFileName)))
		{
			f_strFileName += ".wav";
		}
		if (!IsExistentFile(f_strFileName))
		{
			return null;
		}
		byte[] data;
		using (AFileBase file = FileOpen(f_strFileName))
		{
			data = file.ReadAll();
		}
		// RIFF chunks after the 12-byte header: "fmt " holds channels and rate, "data" the samples.
		int channels = 1;
		int frequency = 44100;
		int pos = 12;
		while (pos + 8 <= data.Length)
		{
			string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
			int size = BitConverter.ToInt32(data, pos + 4);
			if (id == "fmt ")
			{
				channels = BitConverter.ToInt16(data, pos + 10);
				frequency = BitConverter.ToInt32(data, pos + 12);
			}
			else if (id == "data")
			{
				size = Math.Min(size, data.Length - pos - 8);
				float[] samples = new float[size / 2];
				for (int i = 0; i < samples.Length; i++)
				{
					samples[i] = BitConverter.ToInt16(data, pos + 8 + i * 2) / 32768f;
				}
				AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(f_strFileName), Math.Max(1, samples.Length / channels), channels, frequency, false);
				clip.SetData(samples, 0);
				return clip;
			}
			pos += 8 + size + (size & 1);
		}
		return null;
	}

	public void Dispose()
	{
		m_dicFiles.Clear();
	}
}
