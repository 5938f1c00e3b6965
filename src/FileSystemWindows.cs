/// <summary>
/// The mod folder: loose files under base_path + "Mod/" (Misc.MOD_PATH) that add to the game data.
/// </summary>
public class FileSystemWindows : AFileSystemBase
{
	public FileSystemWindows()
	{
		AddFolder(base_path + Misc.MOD_PATH + "/");
	}
}
