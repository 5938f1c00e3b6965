/*
 * Collects shared constants: version numbers, data folder names with their file extensions,
 * configuration and system file names, and a default fade time.
 */
using UnityEngine;

public class Misc
{
	/// <summary>
	/// Copied into the version field of ControllerShortcutSettingData's config when that config is
	/// created and before each JSON write.
	/// </summary>
	public const int GAME_VERSION = 10001;
	public const int BUILD_VERSION = 10003;
	public const int GAME_DOWNLOAD_VERSION = 1;
	/// <summary>
	/// Path values are bare names with no separators. Extension values include the leading dot, for
	/// example ".maid".
	/// </summary>
	public const string GAME_DATA_PATH = "GameData";
	public const string MAID_PATH = "Maid";
	public const string MAID_EXT = ".maid";
	public const string PRESET_PATH = "Preset";
	public const string PRESET_EXT = ".preset";
	public const string SAVE_PATH = "SaveData";
	public const string SAVE_EXT = ".save";
	public const string THUMB_PATH = "Thumb";
	public const string THUMB_EXT = ".png";
	public const string SCREENSHOT_PATH = "ScreenShot";
	public const string INI_FILE_NAME = "config.xml";
	public const string INI_FILE_NAME_VR = "config_ovr.xml";
	public const string SYSTEM_FILE_NAME = "system.dat";
	public const string LAUNCHER_CFG_FILE_NAME = "update.cfg";
	public const float DEFAULT_FADE_TIME = 0.5f;
	public const string AUTO_PATH = "paths.dat";
	public const string MOD_PATH = "Mod";
	public const string MOD_EXPORT_PATH = "ModExport";
	public const string MOD_EXPORT_MQO_PATH = "ModExportMqo";
	public const string IMG_PATH = "Img";
	public const string HTML_TEMP_PATH = "html";
	public const string COLOR_PRESET_FILE_NAME = "ColorPreset";
	public const string COLOR_PRESET_EXT = ".copre";
	public const string RANDOM_PRESET_FILE_NAME = "RandomPreset";
	public const string RANDOM_PRESET_EXT = ".randpre";
	public const string CHECK_FILE_NAME = "CheckFiles";
}
