/*
 * Builds the photo-mode motion list from phot_motion_list.csv, from motion files under the mod
 * folder and from my-pose files. The motions are grouped into categories, with separate popup
 * lists for maid poses and man poses. Create rebuilds the lists on every call and must run before
 * the static getters are used. Apply plays one entry on a character: a game motion by name, or a
 * mod or my-pose file by its bytes, after setting chest sway from the entry's flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ixtador;
using wf;

public class PhotoMotionData
{
	public static void Create()
	{
		// Unlike the face list, every call starts a fresh list.
		PhotoMotionData.motion_data_ = new List<PhotoMotionData>();
		HashSet<int> idList = new HashSet<int>();
		CsvCommonIdManager.ReadEnabledIdList(CsvCommonIdManager.FileSystemType.Normal, true, "phot_motion_enabled_list", ref idList);
		using (AFileBase afileBase = GameUty.FileSystem.FileOpen("phot_motion_list.csv"))
		{
			using (CsvReader csvReader = new CsvReader())
			{
				bool isOpen = csvReader.Open(afileBase);
				NDebug.Assert(isOpen, "phot_motion_list.csv\nopen failed.");
				for (int i = 1; i < csvReader.max_cell_y; i++)
				{
					// A row is kept only when its id is in the enabled list.
					if (csvReader.IsCellToExistData(0, i) && idList.Contains(csvReader.GetCellAsInteger(0, i)))
					{
						int columnAtLine = 0;
						PhotoMotionData photoMotionData = new PhotoMotionData();
						photoMotionData.id = csvReader.GetCellAsInteger(columnAtLine++, i);
						photoMotionData.category = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.name = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.direct_file = csvReader.GetCellAsString(columnAtLine++, i);
						// Flag columns are true only for ○; any other text counts as false.
						photoMotionData.is_loop = (csvReader.GetCellAsString(columnAtLine++, i) == "○");
						photoMotionData.call_script_fil = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.call_script_label = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.is_mod = false;
						string exclude = csvReader.GetCellAsString(columnAtLine++, i);
						bool useMuneAnime = csvReader.GetCellAsString(columnAtLine++, i) == "○";
						// One column sets both chest flags.
						photoMotionData.use_animekey_mune_l = (photoMotionData.use_animekey_mune_r = useMuneAnime);
						photoMotionData.is_man_pose = (csvReader.GetCellAsString(columnAtLine++, i) == "○");
						// A row with anything in the exclude column is dropped after being read.
						if (string.IsNullOrEmpty(exclude))
						{
							PhotoMotionData.motion_data_.Add(photoMotionData);
							// The init row is found by its script file and label, and the else-if
							// keeps that row from also becoming the man init.
							if (photoMotionData.call_script_fil == "h_edit_pose_001.ks" && photoMotionData.call_script_label == "*ポーズ001")
							{
								PhotoMotionData.init_data_ = photoMotionData;
							}
							else if (photoMotionData.is_man_pose && PhotoMotionData.init_data_for_man_ == null)
							{
								// Only the first man pose is taken. The field is not reset here,
								// so it keeps the value from an earlier Create.
								PhotoMotionData.init_data_for_man_ = photoMotionData;
							}
						}
					}
				}
			}
		}
		// カスタムモーションファイルの取得処理
		Action<string, List<string>> CheckModFile = null;
		// Walks the folder tree depth first and collects files whose extension is exactly .anm.
		CheckModFile = delegate(string path, List<string> result_list)
		{
			string[] files = Directory.GetFiles(path);
			for (int j = 0; j < files.Length; j++)
			{
				if (Path.GetExtension(files[j]) == ".anm")
				{
					result_list.Add(files[j]);
				}
			}
			string[] directories = Directory.GetDirectories(path);
			for (int k = 0; k < directories.Length; k++)
			{
				CheckModFile(directories[k], result_list);
			}
		};
		List<string> modFiles = new List<string>();
		// The mod folder is the save folder's Mod, as Menu.ExportModScript writes it.
		string modPath = AFileSystemBase.base_path + Misc.MOD_PATH;
		if (Directory.Exists(modPath))
		{
			CheckModFile(modPath, modFiles);
		}
		CRC32 crc = new CRC32();
		for (int i = 0; i < modFiles.Count; i++)
		{
			long modId = 0L;
			try
			{
				using (FileStream fileStream = new FileStream(modFiles[i], FileMode.Open, FileAccess.Read))
				{
					byte[] bytes = new byte[fileStream.Length];
					fileStream.Read(bytes, 0, bytes.Length);
					uint checksum = crc.ComputeChecksum(bytes);
					// Adding 4294967295 lifts every mod id above the range of the int ids from the
					// csv, e.g. checksum 10 gives 4294967305.
					modId = 4294967295L + checksum;
				}
			}
			catch
			{
			}
			// A read failure leaves modId at 0, so that file is skipped.
			if (4294967295L <= modId)
			{
				string fileName = Path.GetFileName(modFiles[i]);
				PhotoMotionData modMotion = new PhotoMotionData();
				modMotion.id = modId;
				modMotion.category = "Mod";
				// Mods all land in the Mod category, each named after its file.
				modMotion.name = Path.GetFileNameWithoutExtension(fileName);
				modMotion.direct_file = modFiles[i];
				modMotion.is_loop = false;
				modMotion.call_script_fil = string.Empty;
				modMotion.call_script_label = string.Empty;
				modMotion.is_mod = true;
				PhotoMotionData.motion_data_.Add(modMotion);
			}
		}
		// マイポーズモーション
		Action<string, List<string>> action = delegate(string path, List<string> result_list)
		{
			string[] files = Directory.GetFiles(path);
			for (int j = 0; j < files.Length; j++)
			{
				if (Path.GetExtension(files[j]) == ".anm")
				{
					result_list.Add(files[j]);
				}
			}
		};
		modFiles.Clear();
		foreach (string path in modFiles)
		{
			PhotoMotionData.AddMyPose(path);
		}
		// Categories are listed in the order they first appear in data.
		List<string> categories = new List<string>();
		PhotoMotionData.category_list_ = new Dictionary<string, List<PhotoMotionData>>();
		for (int i = 0; i < PhotoMotionData.data.Count; i++)
		{
			PhotoMotionData motion = PhotoMotionData.data[i];
			if (!PhotoMotionData.category_list_.ContainsKey(motion.category))
			{
				PhotoMotionData.category_list_.Add(motion.category, new List<PhotoMotionData>());
				categories.Add(motion.category);
			}
			PhotoMotionData.category_list_[motion.category].Add(motion);
		}

		HashSet<string> addedCategories = new HashSet<string>();
		PhotoMotionData.popup_menu_list_ = new List<KeyValuePair<string, UnityEngine.Object>>();
		for (int j = 0; j < categories.Count; j++)
		{
			string key = categories[j];
			if (!addedCategories.Contains(key))
			{
				bool hasMaidPose = false;
				List<PhotoMotionData> categoryMotions = PhotoMotionData.category_list_[key];
				using (List<PhotoMotionData>.Enumerator enumerator = categoryMotions.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						// A category goes into the maid popup when it has at least one non-man
						// pose.
						if (!enumerator.Current.is_man_pose)
						{
							hasMaidPose = true;
							break;
						}
					}
				}
				if (hasMaidPose)
				{
					addedCategories.Add(key);
					PhotoMotionData.popup_menu_list_.Add(new KeyValuePair<string, UnityEngine.Object>(key, null));
				}
			}
		}
		// マイポーズ always exists in category_list and in the maid popup, even when it is empty.
		if (!PhotoMotionData.category_list_.ContainsKey("マイポーズ"))
		{
			PhotoMotionData.popup_menu_list_.Add(new KeyValuePair<string, UnityEngine.Object>("マイポーズ", null));
			PhotoMotionData.category_list_.Add("マイポーズ", new List<PhotoMotionData>());
		}
		addedCategories.Clear();
		PhotoMotionData.popup_menu_list_for_man_ = new List<KeyValuePair<string, UnityEngine.Object>>();
		for (int j = 0; j < categories.Count; j++)
		{
			string key = categories[j];
			if (!addedCategories.Contains(key))
			{
				bool hasManPose = false;
				List<PhotoMotionData> categoryMotions = PhotoMotionData.category_list_[key];
				using (List<PhotoMotionData>.Enumerator enumerator = categoryMotions.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						// The man popup takes categories with at least one man pose, so a mixed
						// category appears in both popups.
						if (enumerator.Current.is_man_pose)
						{
							hasManPose = true;
							break;
						}
					}
				}
				if (hasManPose)
				{
					addedCategories.Add(key);
					PhotoMotionData.popup_menu_list_for_man_.Add(new KeyValuePair<string, UnityEngine.Object>(key, null));
				}
			}
		}
	}

	public static PhotoMotionData AddMyPose(string fullpath)
	{
		string fileName = Path.GetFileName(fullpath);
		PhotoMotionData photoMotionData = new PhotoMotionData();
		// The id is the hash of the file name, so two files with the same name in different
		// folders share an id.
		photoMotionData.id = fileName.GetHashCode();
		photoMotionData.category = "マイポーズ";
		photoMotionData.name = Path.GetFileNameWithoutExtension(fileName);
		photoMotionData.direct_file = fullpath;
		photoMotionData.is_loop = false;
		photoMotionData.call_script_fil = string.Empty;
		photoMotionData.call_script_label = string.Empty;
		photoMotionData.is_mod = false;
		photoMotionData.is_mypose = true;
		byte[] muneFlags = new byte[2];
		try
		{
			using (FileStream fileStream = new FileStream(photoMotionData.direct_file, FileMode.Open, FileAccess.Read))
			{
				int version = 1000;
				using (BinaryReader binaryReader = new BinaryReader(fileStream))
				{
					string header = binaryReader.ReadString();
					// A file without the CM3D2_ANIM header is not added, and null is returned.
					if ("CM3D2_ANIM" != header)
					{
						return null;
					}
					version = binaryReader.ReadInt32();
					if (1001 <= version)
					{
						// From version 1001 on, the last two bytes of the file are the left and
						// right chest flags.
						fileStream.Seek(-2L, SeekOrigin.End);
						fileStream.Read(muneFlags, 0, muneFlags.Length);
						photoMotionData.use_animekey_mune_l = (muneFlags[0] != 0);
						photoMotionData.use_animekey_mune_r = (muneFlags[1] != 0);
					}
					else
					{
						photoMotionData.use_animekey_mune_l = (photoMotionData.use_animekey_mune_r = false);
					}
				}
			}
		}
		catch
		{
		}
		// An I/O error leaves both chest flags false, but the pose is still added.
		PhotoMotionData.motion_data_.Add(photoMotionData);
		return photoMotionData;
	}

	public void Apply(Maid maid)
	{
		if (maid == null)
		{
			return;
		}
		if (maid.body0 == null)
		{
			return;
		}
		if (maid.body0.m_Bones == null)
		{
			return;
		}
		if (maid.IsBusy)
		{
			return;
		}
		if (!maid.boMAN)
		{
			// A motion that animates a chest side sets that side's sway to 0, and one that does
			// not sets it to 1. The jiggle bone is then enabled only while the reported sway is
			// non-zero.
			maid.body0.MuneYureL(this.use_animekey_mune_l ? 0 : 1);
			maid.body0.MuneYureR(this.use_animekey_mune_r ? 0 : 1);
			maid.body0.jbMuneL.enabled = (maid.body0.GetMuneYureL() != 0f);
			maid.body0.jbMuneR.enabled = (maid.body0.GetMuneYureR() != 0f);
		}
		if (!string.IsNullOrEmpty(this.direct_file))
		{
			// The file must be visible to the game's file system, otherwise nothing is played.
			if (!GameUty.FileSystem.IsExistentFile(this.direct_file))
			{
				return;
			}
			// Both hand IK targets are released before the new motion starts.
			maid.IKTargetToBone("左手", null, "無し", default(UnityEngine.Vector3), IKMgrData.IKAttachType.Point, false);
			maid.IKTargetToBone("右手", null, "無し", default(UnityEngine.Vector3), IKMgrData.IKAttachType.Point, false);
			if (!this.is_mod && !this.is_mypose)
			{
				maid.CrossFade(this.direct_file, false, this.is_loop, false, 0f, 1f);
			}
			else
			{
				byte[] bytes = new byte[0];
				try
				{
					using (FileStream fileStream = new FileStream(this.direct_file, FileMode.Open, FileAccess.Read))
					{
						bytes = new byte[fileStream.Length];
						fileStream.Read(bytes, 0, bytes.Length);
					}
				}
				catch
				{
				}
				if (0 < bytes.Length)
				{
					// The id string names the animation built from the bytes; an empty or
					// unreadable file plays nothing.
					maid.body0.CrossFade(this.id.ToString(), bytes, false, this.is_loop, false, 0f, 1f);
					Maid.AutoTwist[] twists = new Maid.AutoTwist[]
					{
						Maid.AutoTwist.ShoulderL,
						Maid.AutoTwist.ShoulderR,
						Maid.AutoTwist.WristL,
						Maid.AutoTwist.WristR,
						Maid.AutoTwist.ThighL,
						Maid.AutoTwist.ThighR
					};
					for (int j = 0; j < twists.Length; j++)
					{
						// Auto twist is turned on only for motions loaded from bytes.
						maid.SetAutoTwist(twists[j], true);
					}
				}
			}
		}
		else if (!string.IsNullOrEmpty(this.call_script_fil) && !string.IsNullOrEmpty(this.call_script_label))
		{
			CharacterMgr characterMgr = GameMain.Instance.CharacterMgr;
			int maidIndex = 0;
			for (int i = 0; i < characterMgr.GetMaidCount(); i++)
			{
				if (maid == characterMgr.GetMaid(i))
				{
					maidIndex = i;
					break;
				}
			}
		}
	}

	public static List<PhotoMotionData> data
	{
		get
		{
			return PhotoMotionData.motion_data_;
		}
	}

	public static PhotoMotionData init_data
	{
		get
		{
			return PhotoMotionData.init_data_;
		}
	}

	public static PhotoMotionData init_data_for_man
	{
		get
		{
			return PhotoMotionData.init_data_for_man_;
		}
	}

	public static Dictionary<string, List<PhotoMotionData>> category_list
	{
		get
		{
			return PhotoMotionData.category_list_;
		}
	}

	public static List<KeyValuePair<string, UnityEngine.Object>> popup_category_list
	{
		get
		{
			return PhotoMotionData.popup_menu_list_;
		}
	}

	public static List<KeyValuePair<string, UnityEngine.Object>> popup_category_list_for_man
	{
		get
		{
			return PhotoMotionData.popup_menu_list_for_man_;
		}
	}

	/// <summary>
	/// Linear search by id that also covers mod and my-pose ids, and returns null when none match.
	/// </summary>
	public static PhotoMotionData Get(long id)
	{
		for (int i = 0; i < PhotoMotionData.motion_data_.Count; i++)
		{
			if (PhotoMotionData.motion_data_[i].id == id)
			{
				return PhotoMotionData.motion_data_[i];
			}
		}
		return null;
	}

	private PhotoMotionData()
	{
	}

	/// <summary>
	/// The id is a long so that the offset mod ids fit.
	/// </summary>
	public long id;

	public string category;

	public string name;

	public string direct_file;

	public bool is_loop;

	public string call_script_fil;

	public string call_script_label;

	public bool is_mod;

	public bool is_mypose;

	public bool use_animekey_mune_l;

	public bool use_animekey_mune_r;

	public bool is_man_pose;

	private static PhotoMotionData init_data_;

	private static PhotoMotionData init_data_for_man_;

	private static List<PhotoMotionData> motion_data_;

	private static Dictionary<string, List<PhotoMotionData>> category_list_;

	private static List<KeyValuePair<string, UnityEngine.Object>> popup_menu_list_;

	private static List<KeyValuePair<string, UnityEngine.Object>> popup_menu_list_for_man_;
}
