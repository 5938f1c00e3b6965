using UnityEngine;

/// <summary>
/// The game's data archive: the files the data repair fetched into the save folder, then those
/// under Application.dataPath + "/GameData/", so a repaired file wins over the shipped one.
/// </summary>
public class FileSystemAB : AFileSystemBase
{
	public FileSystemAB()
	{
		AddFolder(base_path);
		AddFolder(Application.dataPath + "/GameData/");
	}
}
