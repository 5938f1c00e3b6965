using System;
using System.Collections.Generic;
using System.IO;
using ixtador;
using wf;

public class PhotoMotionData
{
	public static void Create()
	{
		PhotoMotionData.motion_data_ = new List<PhotoMotionData>();
		HashSet<int> list = new HashSet<int>();
		CsvCommonIdManager.ReadEnabledIdList(CsvCommonIdManager.FileSystemType.Normal, true, "phot_motion_enabled_list", ref list);
		using (AFileBase afileBase = GameUty.FileSystem.FileOpen("phot_motion_list.csv"))
		{
			using (CsvReader csvReader = new CsvReader())
			{
				bool flag = csvReader.Open(afileBase);
				NDebug.Assert(flag, "phot_motion_list.csv\nopen failed.");
				for (int i = 1; i < csvReader.max_cell_y; i++)
				{
					if (csvReader.IsCellToExistData(0, i) && list.Contains(csvReader.GetCellAsInteger(0, i)))
					{
						int columnAtLine = 0;
						PhotoMotionData photoMotionData = new PhotoMotionData();
						photoMotionData.id = (long)csvReader.GetCellAsInteger(columnAtLine++, i);
						photoMotionData.category = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.name = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.direct_file = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.is_loop = (csvReader.GetCellAsString(columnAtLine++, i) == "○");
						photoMotionData.call_script_fil = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.call_script_label = csvReader.GetCellAsString(columnAtLine++, i);
						photoMotionData.is_mod = false;
						string cellAsString = csvReader.GetCellAsString(columnAtLine++, i);
						bool flag2 = csvReader.GetCellAsString(columnAtLine++, i) == "○";
						photoMotionData.use_animekey_mune_l = (photoMotionData.use_animekey_mune_r = flag2);
						photoMotionData.is_man_pose = (csvReader.GetCellAsString(columnAtLine++, i) == "○");
						if (string.IsNullOrEmpty(cellAsString))
						{
							PhotoMotionData.motion_data_.Add(photoMotionData);
							if (photoMotionData.call_script_fil == "h_edit_pose_001.ks" && photoMotionData.call_script_label == "*ポーズ001")
							{
								PhotoMotionData.init_data_ = photoMotionData;
							}
							else if (photoMotionData.is_man_pose && PhotoMotionData.init_data_for_man_ == null)
							{
								PhotoMotionData.init_data_for_man_ = photoMotionData;
							}
						}
					}
				}
			}
		}
		// カスタムモーションファイルの取得処理
		Action<string, List<string>> CheckModFile = null;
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
		List<string> list2 = new List<string>();
		// The mod folder is the save folder's Mod, as Menu.ExportModScript writes it.
		string modPath = AFileSystemBase.base_path + Misc.MOD_PATH;
		if (Directory.Exists(modPath))
		{
			CheckModFile(modPath, list2);
		}
		CRC32 crc = new CRC32();
		for (int i = 0; i < list2.Count; i++)
		{
			long num = 0L;
			try
			{
				using (FileStream fileStream = new FileStream(list2[i], FileMode.Open, FileAccess.Read))
				{
					byte[] array = new byte[fileStream.Length];
					fileStream.Read(array, 0, array.Length);
					uint num2 = crc.ComputeChecksum(array);
					num = 4294967295L + (long)((ulong)num2);
				}
			}
			catch
			{
			}
			if (4294967295L <= num)
			{
				string fileName = Path.GetFileName(list2[i]);
				PhotoMotionData photoMotionData2 = new PhotoMotionData();
				photoMotionData2.id = num;
				photoMotionData2.category = "Mod";
				photoMotionData2.name = Path.GetFileNameWithoutExtension(fileName);
				photoMotionData2.direct_file = list2[i];
				photoMotionData2.is_loop = false;
				photoMotionData2.call_script_fil = string.Empty;
				photoMotionData2.call_script_label = string.Empty;
				photoMotionData2.is_mod = true;
				PhotoMotionData.motion_data_.Add(photoMotionData2);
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
		list2.Clear();
		foreach (string path in list2)
		{
			PhotoMotionData.AddMyPose(path);
		}
		List<string> list3 = new List<string>();
		PhotoMotionData.category_list_ = new Dictionary<string, List<PhotoMotionData>>();
		for (int i = 0; i < PhotoMotionData.data.Count; i++)
		{
			PhotoMotionData photoMotionData3 = PhotoMotionData.data[i];
			if (!PhotoMotionData.category_list_.ContainsKey(photoMotionData3.category))
			{
				PhotoMotionData.category_list_.Add(photoMotionData3.category, new List<PhotoMotionData>());
				list3.Add(photoMotionData3.category);
			}
			PhotoMotionData.category_list_[photoMotionData3.category].Add(photoMotionData3);
		}

		HashSet<string> hashSet = new HashSet<string>();
		PhotoMotionData.popup_menu_list_ = new List<KeyValuePair<string, UnityEngine.Object>>();
		for (int j = 0; j < list3.Count; j++)
		{
			string key = list3[j];
			if (!hashSet.Contains(key))
			{
				bool flag3 = false;
				List<PhotoMotionData> list4 = PhotoMotionData.category_list_[key];
				using (List<PhotoMotionData>.Enumerator enumerator = list4.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (!enumerator.Current.is_man_pose)
						{
							flag3 = true;
							break;
						}
					}
				}
				if (flag3)
				{
					hashSet.Add(key);
					PhotoMotionData.popup_menu_list_.Add(new KeyValuePair<string, UnityEngine.Object>(key, null));
				}
			}
		}
		if (!PhotoMotionData.category_list_.ContainsKey("マイポーズ"))
		{
			PhotoMotionData.popup_menu_list_.Add(new KeyValuePair<string, UnityEngine.Object>("マイポーズ", null));
			PhotoMotionData.category_list_.Add("マイポーズ", new List<PhotoMotionData>());
		}
		hashSet.Clear();
		PhotoMotionData.popup_menu_list_for_man_ = new List<KeyValuePair<string, UnityEngine.Object>>();
		for (int j = 0; j < list3.Count; j++)
		{
			string key2 = list3[j];
			if (!hashSet.Contains(key2))
			{
				bool flag4 = false;
				List<PhotoMotionData> list5 = PhotoMotionData.category_list_[key2];
				using (List<PhotoMotionData>.Enumerator enumerator2 = list5.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						if (enumerator2.Current.is_man_pose)
						{
							flag4 = true;
							break;
						}
					}
				}
				if (flag4)
				{
					hashSet.Add(key2);
					PhotoMotionData.popup_menu_list_for_man_.Add(new KeyValuePair<string, UnityEngine.Object>(key2, null));
				}
			}
		}
	}

	public static PhotoMotionData AddMyPose(string fullpath)
	{
		string fileName = Path.GetFileName(fullpath);
		PhotoMotionData photoMotionData = new PhotoMotionData();
		photoMotionData.id = (long)fileName.GetHashCode();
		photoMotionData.category = "マイポーズ";
		photoMotionData.name = Path.GetFileNameWithoutExtension(fileName);
		photoMotionData.direct_file = fullpath;
		photoMotionData.is_loop = false;
		photoMotionData.call_script_fil = string.Empty;
		photoMotionData.call_script_label = string.Empty;
		photoMotionData.is_mod = false;
		photoMotionData.is_mypose = true;
		byte[] array = new byte[2];
		try
		{
			using (FileStream fileStream = new FileStream(photoMotionData.direct_file, FileMode.Open, FileAccess.Read))
			{
				int num = 1000;
				using (BinaryReader binaryReader = new BinaryReader(fileStream))
				{
					string a = binaryReader.ReadString();
					if ("CM3D2_ANIM" != a)
					{
						return null;
					}
					num = binaryReader.ReadInt32();
					if (1001 <= num)
					{
						fileStream.Seek(-2L, SeekOrigin.End);
						fileStream.Read(array, 0, array.Length);
						photoMotionData.use_animekey_mune_l = (array[0] != 0);
						photoMotionData.use_animekey_mune_r = (array[1] != 0);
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
			maid.body0.MuneYureL(this.use_animekey_mune_l ? 0 : 1);
			maid.body0.MuneYureR(this.use_animekey_mune_r ? 0 : 1);
			maid.body0.jbMuneL.enabled = (maid.body0.GetMuneYureL() != 0f);
			maid.body0.jbMuneR.enabled = (maid.body0.GetMuneYureR() != 0f);
		}
		if (!string.IsNullOrEmpty(this.direct_file))
		{
			if (!GameUty.FileSystem.IsExistentFile(this.direct_file))
			{
				return;
			}
			maid.IKTargetToBone("左手", null, "無し", default(UnityEngine.Vector3), IKMgrData.IKAttachType.Point, false);
			maid.IKTargetToBone("右手", null, "無し", default(UnityEngine.Vector3), IKMgrData.IKAttachType.Point, false);
			if (!this.is_mod && !this.is_mypose)
			{
				maid.CrossFade(this.direct_file, false, this.is_loop, false, 0f, 1f);
			}
			else
			{
				byte[] array = new byte[0];
				try
				{
					using (FileStream fileStream = new FileStream(this.direct_file, FileMode.Open, FileAccess.Read))
					{
						array = new byte[fileStream.Length];
						fileStream.Read(array, 0, array.Length);
					}
				}
				catch
				{
				}
				if (0 < array.Length)
				{
					maid.body0.CrossFade(this.id.ToString(), array, false, this.is_loop, false, 0f, 1f);
					Maid.AutoTwist[] array2 = new Maid.AutoTwist[]
					{
						Maid.AutoTwist.ShoulderL,
						Maid.AutoTwist.ShoulderR,
						Maid.AutoTwist.WristL,
						Maid.AutoTwist.WristR,
						Maid.AutoTwist.ThighL,
						Maid.AutoTwist.ThighR
					};
					for (int j = 0; j < array2.Length; j++)
					{
						maid.SetAutoTwist(array2[j], true);
					}
				}
			}
		}
		else if (!string.IsNullOrEmpty(this.call_script_fil) && !string.IsNullOrEmpty(this.call_script_label))
		{
			CharacterMgr characterMgr = GameMain.Instance.CharacterMgr;
			int num = 0;
			for (int i = 0; i < characterMgr.GetMaidCount(); i++)
			{
				if (maid == characterMgr.GetMaid(i))
				{
					num = i;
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
