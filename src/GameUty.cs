/*
 * Static helpers shared across the game: they hold a main file system and an optional mod file
 * system, look files up across both in a set order, and cache loaded asset bundles and system
 * materials. Init must run before file lookups or bundle loading, since it creates the main file
 * system those methods read, and Finish unloads every cached bundle and disposes both file
 * systems. LoadAssetBundle and GetSystemMaterial fill static caches on first use and reuse them
 * afterwards. The rest groups game data folder names, reads a binary path list file and formats
 * version numbers as dotted strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class GameUty
{
	/// <summary>
	/// Each value is used as an index into m_strSystemMaterialName and m_matSystem, so only the
	/// four members before Max address a slot.
	/// </summary>
	public enum SystemMaterial
	{
		Alpha = 0,
		Multiply,
		InfinityColor,
		TexTo8bitTex,
		Max
	}

	static private AFileSystemBase m_FileSystem = null;

	static private FileSystemWindows m_ModFileSystem = null;

	static public AFileSystemBase FileSystem
	{
		get
		{
			return m_FileSystem;
		}
	}

	static public AFileSystemBase FileSystemMod
	{
		get
		{
			return m_ModFileSystem;
		}
	}

    static public List<string> PathList = new List<string>();
    static public List<string> ExistCsvPathList = new List<string>();

    static string[] m_aryMenuFiles = null;

	static public string[] MenuFiles
	{
		get
		{
			return m_aryMenuFiles;
		}
	}

	static string[] m_aryModOnlysMenuFiles = new string[]{};

	static public string[] ModOnlysMenuFiles
	{
		get
		{
			return m_aryModOnlysMenuFiles;
		}
	}

	static Dictionary<int, string> rid_menu_dic_ = new Dictionary<int, string>();

	static public Dictionary<int, string> RidMenuDic
	{
		get
		{
			return rid_menu_dic_;
		}
	}
    
	static public Dictionary<string, AFileSystemBase> BgFiles { get; private set; }

	/// <summary>
	/// Converts with float division, so 1500 gives 1.5 rather than a truncated 1.
	/// </summary>
	static public float MillisecondToSecond( int millisecond )
	{
		return ( float )millisecond / 1000.0f;
	}


	static string[] m_strSystemMaterialName = new string[] {
		"System/Material/2dAlpha",
		"System/Material/2dMultiply",
		"System/Material/InfinityColor",
		"System/Material/TexTo8bitTex",
	};

	/// <summary>
	/// Lazily filled cache, one slot per SystemMaterial value, in the same order as
	/// m_strSystemMaterialName.
	/// </summary>
	static Material[] m_matSystem = new Material[4];

	/// <summary>
	/// The first call for a value loads the resource and keeps an instantiated copy, so later
	/// callers get that same Material instance and changes to it are seen by all of them.
	/// </summary>
	static public Material GetSystemMaterial( SystemMaterial f_mat )
	{
		Material mat = m_matSystem[ ( int )f_mat ];
		if ( mat == null ) {
			UnityEngine.Object obj = Resources.Load( m_strSystemMaterialName[ ( int )f_mat ] );
			mat = UnityEngine.Object.Instantiate( obj ) as Material;
			m_matSystem[ ( int )f_mat ] = mat;
		}

		return mat;
	}
    
    static string ModPriorityToModFolderInfo = "以下のフラグをtrueにするとMODフォルダのファイルが優先されるが、モザイクも安易に外すことが可能になる為に現在はオミット。";

	/// <summary>
	/// When true, FileOpen and IsExistFile search the mod file system before the main or priority
	/// one.
	/// </summary>
	static public bool ModPriorityToModFolder = false;

	/// <summary>
	/// Bundles stay loaded here, keyed by file name, until Finish unloads them.
	/// </summary>
	static Dictionary<string, AssetBundle>	asset_bundle_dic	= new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Returns null when no file system exists or the file is absent; otherwise every call returns
	/// a new instance of the bundle's main asset, or of its first GameObject when there is no main
	/// asset.
	/// </summary>
	static public GameObject LoadAssetBundle( string file_name )
	{
		if( ( FileSystem == null ) || ( FileSystem.IsExistentFile( file_name ) == false ) ) {
			return null;
		}

		UnityEngine.Object obj = null;
		if( ( asset_bundle_dic.ContainsKey( file_name ) == false ) ) {
			using ( AFileBase file = FileSystem.FileOpen( file_name ) ) {
				// The whole file is read into memory and the bundle is cached, so later calls for
				// the same name skip the file system entirely.
				var asset = AssetBundle.LoadFromMemory( file.ReadAll() );
				if ( asset.mainAsset != null )
				{
					obj = asset.mainAsset;
				}
				else
				{
					obj = asset.LoadAllAssets<GameObject>()[ 0 ];
				}
				asset_bundle_dic.Add( file_name, asset );
			}
		}else{
			obj = asset_bundle_dic[ file_name ].mainAsset;
			if ( obj == null )
			{
				obj = asset_bundle_dic[ file_name ].LoadAllAssets<GameObject>()[ 0 ];
			}
		}
		var result = UnityEngine.Object.Instantiate( obj ) as GameObject;
		// Unity appends "(Clone)" to instantiated objects; it is removed so the instance keeps the
		// asset's own name.
		result.name = result.name.Replace( "(Clone)", string.Empty );
		
		return result;
	}
    
	static public void DeviceInitialize()
	{
		
	}

	/// <summary>
	/// The file system is created first because the path update calls that follow run against it.
	/// </summary>
	static public void Init()
	{
        m_FileSystem = new FileSystemAB();

		UpdateFileSystemPath();
		UpdateFileSystemPathOld();
	}

	/// <summary>
	/// Unload(true) also destroys objects loaded from each bundle; Init must have run first, since
	/// the main file system is disposed without a null check.
	/// </summary>
	static public void Finish()
	{
		foreach( var pair in asset_bundle_dic ) 
		{
			pair.Value.Unload( true );
		}
		asset_bundle_dic.Clear();

		m_FileSystem.Dispose();
		m_FileSystem = null;
		if ( m_ModFileSystem != null )
		{
			m_ModFileSystem.Dispose();
			m_ModFileSystem = null;
		}
    }

    /// <summary>
    /// Each subfolder name is lowercased and split at an underscore into a group key and a resource
    /// name. For example "bg_house" gives key "bg" with "house", while "script_cbl_foo_bar" skips
    /// the filter prefix and gives key "script_cbl_foo" with "bar".
    /// </summary>
    static public Dictionary<string, HashSet<string>> GetGameDataResourceList( string gameDataPath )
    {
        string[] searchFilterList = new string[]{ "script_cbl", "motion_cbl", "voice_cbl" };
        int gameDataPathLen = ( gameDataPath + "\\" ).Length;
        string[] filePathList = Directory.GetDirectories( gameDataPath );
        Dictionary<string,HashSet<string>> dataNameList = new Dictionary<string,HashSet<string>>();

        for( int i = 0 ; i < filePathList.Length ; i++ ) {
            string localName = filePathList[i].Substring( gameDataPathLen, filePathList[i].Length - gameDataPathLen ).ToLower();
            int index = 0;
            foreach( string filter in searchFilterList ) {
                if( localName.IndexOf( filter ) == 0 ) {
                    // The split is searched for past the underscore that follows the filter.
                    index = Math.Min( filter.Length + 1, localName.Length );
                    break;
                }
            }
            // With "script_cbl_foo" the search starts at index 11, finds no underscore, and the
            // whole name becomes a key with an empty set.
            int left = localName.IndexOf( '_', index );
            if( 0 <= left ) {
                string fixed_name = localName.Substring( 0, left );
                if( string.IsNullOrEmpty( fixed_name ) ) {
                    continue;
                }
                
                string resourceName = localName.Substring( fixed_name.Length + 1, localName.Length - (fixed_name.Length + 1) );
                if( string.IsNullOrEmpty( resourceName ) ) {
                    continue;
                }

                if( !dataNameList.ContainsKey( fixed_name ) ) {
                    dataNameList.Add( fixed_name, new HashSet<string >() );
                }
                if( !dataNameList[ fixed_name ].Contains( resourceName ) ) {
                    dataNameList[ fixed_name ].Add( resourceName );
                }
                else {
                    Debug.LogWarning( fixed_name + "_" + resourceName + "は既にリストに存在します" );
                }
            }
            else {
                // A name without an underscore is kept as a key with no resources.
                if( !dataNameList.ContainsKey( localName ) ) {
                    dataNameList.Add( localName , new HashSet<string>() );
                }
                else {
                    Debug.LogWarning( localName + "は既にリストに存在します" );
                }
            }
        }

        return dataNameList;
    }

    /// <summary>
    /// Returns null when the file does not exist, as opposed to an empty list for a file with zero
    /// entries. The file holds a length-prefixed header string, an Int32 version, an Int32 count
    /// and then that many length-prefixed strings.
    /// </summary>
    static public List<string> ReadAutoPathFile(string uniqueName, string filePath)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        List<string> pathList = new List<string>();

        using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader reader = new BinaryReader(file))
            {
                string header = reader.ReadString();
                NDebug.Assert(header == "CM3D2_PATHS", "パスファイルのヘッダーが不正です。");
                int version = reader.ReadInt32();

                int count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    string path = reader.ReadString();

                    pathList.Add(path);
                }
            }
        }
        return pathList;
    }

    public static void UpdateFileSystemPath()
    {

    }

    public static void UpdateFileSystemPathOld()
    {
        
    }

    /// <summary>
    /// Looks in the priority file system (the main one by default) and the mod file system in the
    /// order set by ModPriorityToModFolder, skipping null systems, and returns null if neither has
    /// the file; the caller disposes the result, as LoadAssetBundle does with a using block.
    /// </summary>
    static public AFileBase FileOpen( string fileName, AFileSystemBase priorityFileSystem = null )
    {
        if ( priorityFileSystem == null )
        {
            priorityFileSystem = m_FileSystem;
        }

        AFileSystemBase[] fileSystemList = null;
        if ( ModPriorityToModFolder )
        {
            fileSystemList = new AFileSystemBase[] {
                m_ModFileSystem, priorityFileSystem,
            };
        }
        else
        {
            fileSystemList = new AFileSystemBase[] {
                priorityFileSystem, m_ModFileSystem, 
            };
        }

        AFileBase file = null;
        foreach ( AFileSystemBase f in fileSystemList )
        {
            if ( ( f == null ) || ( f.IsExistentFile( fileName ) == false ) )
            {
                continue;
            }
            file = f.FileOpen( fileName );
            break;
        }

        return file;
    }

    /// <summary>
    /// Uses the same search order and null skipping as FileOpen but only reports whether any system
    /// has the file.
    /// </summary>
    static public bool IsExistFile( string fileName, AFileSystemBase priorityFileSystem = null )
    {
        if ( priorityFileSystem == null )
        {
            priorityFileSystem = m_FileSystem;
        }

        AFileSystemBase[] fileSystemList = null;
        if ( ModPriorityToModFolder )
        {
            fileSystemList = new AFileSystemBase[] {
                m_ModFileSystem, priorityFileSystem,
            };
        }
        else
        {
            fileSystemList = new AFileSystemBase[] {
                priorityFileSystem, m_ModFileSystem,
            };
        }

        foreach ( AFileSystemBase f in fileSystemList )
        {
            if ( ( f == null ) || ( f.IsExistentFile( fileName ) == false ) )
            {
                continue;
            }
            return true;
        }

        return false;
    }

    public static string GetBuildVersionText()
    {
        int buildVersion = 10001;

        string buildVersionString;
        if( buildVersion < 1000 )
        {
            buildVersionString = ( buildVersion / 100.0f ).ToString( "F2" );
        }
        else
        {
            // The fixed value 10001 becomes 10.001, formatted with two decimals as "10.00".
            buildVersionString = ( buildVersion / 1000.0f ).ToString( "F2" );
        }

        return buildVersionString;
    }

    /// <summary>
    /// Dots are inserted after the third and then the first digit, so 12345 becomes "1.23.45"; a
    /// value with fewer than three digits makes Insert throw.
    /// </summary>
    public static string GetBuildVersionTextMobile()
    {
        int buildVersion = Misc.BUILD_VERSION;

        string buildVersionString;

        buildVersionString = buildVersion.ToString();
        buildVersionString = buildVersionString.Insert( 3, "." );
        buildVersionString = buildVersionString.Insert( 1, "." );

        return buildVersionString;
    }

    public static string GetGameVersionText()
    {
        string compileTargetName = "COM3D2x64.exe";
        int gameVersion = Misc.GAME_VERSION;

        string updateLstPath = Path.GetFullPath( ".\\" ) + "update.lst";

        //update.lstが見つかれば
        string[] dataList = new string[0];
        if( File.Exists( updateLstPath ) )
        {
            try
            {
                dataList = File.ReadAllLines( updateLstPath, Encoding.GetEncoding( "utf-8" ) );
            }
            catch( System.Exception e )
            {
                Debug.LogError( e.Message );
                dataList = new string[0];
            }
        }

        // A line such as "COM3D2x64.exe,1234" replaces the version from Misc; the executable name
        // is compared case-insensitively and lines without exactly one comma are ignored.
        foreach( string line in dataList )
        {
            if( string.IsNullOrEmpty( line ) ) { continue; }
            string[] work = line.Split( ',' );
            if( work != null && work.Length == 2 && work[0].Trim().ToLower() == compileTargetName.ToLower() )
            {
                // If parsing fails, TryParse sets gameVersion to 0.
                int.TryParse( work[1].Trim(), out gameVersion );
                break;
            }
        }

        string gameVersionString;
        if( gameVersion < 1000 )
        {
            gameVersionString = ( gameVersion / 100.0f ).ToString( "F3" );
        }
        else
        {
            gameVersionString = ( gameVersion / 1000.0f ).ToString( "F3" );
        }

        // A five-character result gets a dot before its last digit, so 1234 becomes "1.234" and
        // then "1.23.4", and 123 becomes "1.230" and then "1.23.0".
        if( gameVersionString.Length == 5 )
        {
            gameVersionString = gameVersionString.Insert( 4, "." );
        }

        return gameVersionString;
    }

    public static string GetGameVersionTextMobile()
    {
        int gameVersion = 1;

        string gameVersionString;

        // Padding to five digits keeps both inserts in range: 1 becomes "00001" and then
        // "0.00.01".
        gameVersionString = gameVersion.ToString( "D5" );
        gameVersionString = gameVersionString.Insert( 3, "." );
        gameVersionString = gameVersionString.Insert( 1, "." );

        return gameVersionString;
    }

    public static string InternalGameVersionText()
    {
        int internalVersion = Misc.GAME_VERSION;

        string internalVersionString;

        // Same dotted layout as GetBuildVersionTextMobile, without padding, so the value needs at
        // least three digits.
        internalVersionString = internalVersion.ToString();
        internalVersionString = internalVersionString.Insert( 3, "." );
        internalVersionString = internalVersionString.Insert( 1, "." );

        return internalVersionString;
    }

    public static string GetGameDownloadVersionText()
    {
        int gameVersion = Misc.GAME_DOWNLOAD_VERSION;

        string gameVersionString;

        // Pads to at least four digits, so 12 becomes "0012".
        gameVersionString = gameVersion.ToString( "D4" );

        return gameVersionString;
    }
}
