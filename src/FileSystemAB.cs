using UnityEngine;

/// <summary>
/// The game's data archive: the files under Application.dataPath + "/GameData/".
/// </summary>
public class FileSystemAB : AFileSystemBase
{
	public FileSystemAB()
	{
		AddFolder(Application.dataPath + "/GameData/");
	}
}
