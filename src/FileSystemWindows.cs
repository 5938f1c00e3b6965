/// <summary>
/// The file system of the mod folder.
/// </summary>
public class FileSystemWindows : AFileSystemBase
{
}
