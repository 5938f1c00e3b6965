/*
 * Loads the photo-mode expression list from phot_face_list.csv once into static lists, groups it
 * by category and builds the category popup list. Each entry names a face setting: Apply plays it
 * on a character, and BlendArray looks it up in the face's blend sets. Both return without effect
 * when the character, its body or its bones are missing, or when it is busy. Create must run
 * before data, Get or the category lists are used, because they stay null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class PhotoFaceData
{
	public static void Create()
	{
		// Repeat calls keep the first load.
		if (PhotoFaceData.face_data_ != null)
		{
			return;
		}
		PhotoFaceData.face_data_ = new List<PhotoFaceData>();
		using (AFileBase afileBase = GameUty.FileSystem.FileOpen("phot_face_list.csv"))
		{
			using (CsvReader csvReader = new CsvReader())
			{
				bool isOpen = csvReader.Open(afileBase);
				NDebug.Assert(isOpen, "phot_face_list.csv\nopen failed.");
				for (int i = 1; i < csvReader.max_cell_y; i++)
				{
					if (csvReader.IsCellToExistData(0, i))
					{
						int columnAtLine = 0;
						PhotoFaceData photoFaceData = new PhotoFaceData();
						photoFaceData.id = csvReader.GetCellAsInteger(columnAtLine++, i);
						photoFaceData.category = csvReader.GetCellAsString(columnAtLine++, i);
						photoFaceData.name = csvReader.GetCellAsString(columnAtLine++, i);
						photoFaceData.setting_name = csvReader.GetCellAsString(columnAtLine++, i);
						PhotoFaceData.face_data_.Add(photoFaceData);
						// The row whose setting name is 通常 becomes init_data. If several rows
						// match, the last one wins, and if none does, init_data stays null.
						if (photoFaceData.setting_name == "通常")
						{
							PhotoFaceData.init_data_ = photoFaceData;
						}
					}
				}
			}
		}
		PhotoFaceData.category_list_ = new Dictionary<string, List<PhotoFaceData>>();
		PhotoFaceData.popup_menu_list_ = new List<KeyValuePair<string, Object>>();
		HashSet<string> addedCategories = new HashSet<string>();
		// Categories keep the order of their first row, e.g. rows A, B, A give the groups A and B
		// and the popup list A, B.
		foreach (PhotoFaceData faceData in PhotoFaceData.data)
		{
			if (!PhotoFaceData.category_list_.ContainsKey(faceData.category))
			{
				PhotoFaceData.category_list_.Add(faceData.category, new List<PhotoFaceData>());
			}
			PhotoFaceData.category_list_[faceData.category].Add(faceData);
			if (!addedCategories.Contains(faceData.category))
			{
				// The popup entries carry no object, only the category name.
				PhotoFaceData.popup_menu_list_.Add(new KeyValuePair<string, Object>(faceData.category, null));
				addedCategories.Add(faceData.category);
			}
		}
	}

	public string termName
	{
		get
		{
			// Trailing spaces of the name are dropped before it is joined to the term path.
			return "ScenePhotoMode/表情タイプ/" + this.name.TrimEnd();
		}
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
		// Switches the expression at once, with no fade.
		maid.FaceAnime(this.setting_name, 0f, 0);
	}

	public float[] BlendArray(Maid maid)
	{
		if (maid == null)
		{
			return null;
		}
		if (maid.body0 == null)
		{
			return null;
		}
		if (maid.body0.m_Bones == null)
		{
			return null;
		}
		if (maid.IsBusy)
		{
			return null;
		}
		return maid.body0.Face.morph.dicBlendSet[this.setting_name];
	}

	public static List<PhotoFaceData> data
	{
		get
		{
			return PhotoFaceData.face_data_;
		}
	}

	public static PhotoFaceData init_data
	{
		get
		{
			return PhotoFaceData.init_data_;
		}
	}

	public static Dictionary<string, List<PhotoFaceData>> category_list
	{
		get
		{
			return PhotoFaceData.category_list_;
		}
	}

	public static List<KeyValuePair<string, Object>> popup_category_list
	{
		get
		{
			return PhotoFaceData.popup_menu_list_;
		}
	}

	/// <summary>
	/// Linear search that returns null when no row has the id.
	/// </summary>
	public static PhotoFaceData Get(long id)
	{
		for (int i = 0; i < PhotoFaceData.face_data_.Count; i++)
		{
			if (PhotoFaceData.face_data_[i].id == id)
			{
				return PhotoFaceData.face_data_[i];
			}
		}
		return null;
	}

	private PhotoFaceData()
	{
	}

	public int id;

	public string category;

	public string name;

	public string setting_name;

	private static PhotoFaceData init_data_;

	private static List<PhotoFaceData> face_data_;

	private static Dictionary<string, List<PhotoFaceData>> category_list_;

	private static List<KeyValuePair<string, Object>> popup_menu_list_;
}
