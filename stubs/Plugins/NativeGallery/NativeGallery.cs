// Stands in for NativeGallery (saving pictures to the device gallery): the gallery is a folder under the save folder; the user grants access unless a test sets another answer.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
	public enum Permission
	{
		Denied = 0,
		Granted = 1,
	}

	// What the user answers.
	public static Permission UserAnswer = Permission.Granted;

	public static Permission CheckPermission()
	{
		return UserAnswer;
	}

	public static Permission RequestPermission()
	{
		return UserAnswer;
	}

	/// <summary>
	/// Application.persistentDataPath/Gallery/album/filename.
	/// </summary>
	public static string GetSavePath(string album, string filename)
	{
		return Path.Combine(Application.persistentDataPath, "Gallery", album, filename);
	}

	public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filename)
	{
		if (UserAnswer == Permission.Granted)
		{
			var path = GetSavePath(album, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, mediaBytes);
		}
		return UserAnswer;
	}

	public static Permission SaveImageToGallery(string existingMediaPath, string album, string filename)
	{
		return SaveImageToGallery(File.ReadAllBytes(existingMediaPath), album, filename);
	}
}
