/*
 * Presents face presets on a circular command list and applies the chosen one to the first maid.
 * Init subscribes to the list's select, deselect and decide events. CreateItemList builds the
 * entries, attaching an ItemData component to each, and for the left hand copies presets from the
 * loaded shortcut config. FaceData stores a preset as a serialized setting-name string plus blend
 * and mouth options. ItemData resolves that name to a live PhotoFaceData through a static
 * name-to-id table, and both deciding an item and Emulate end in ApplyMaidFace.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMorph = CharacterMorph;

public class PhotoFaceDataShortcut : MonoBehaviour
{
	[System.Serializable]
	public class FaceData
	{
		// 表示にかかるデータ
		PhotoFaceData m_Data;

		// 外見やモーフに関わるデータ
		[SerializeField]
		TMorph.AddBlendType m_BlendType;
		[SerializeField]
		bool m_IsOpenMouth;

		/// <summary>
		/// The preset reference Unity serializes, since m_Data has no SerializeField;
		/// ItemData.UpdateData rebuilds m_Data from this name.
		/// </summary>
		[SerializeField]
		string m_strData;

		public string dataName { get { return m_strData; } }
		public PhotoFaceData data {
			get { return m_Data; }
			set {
				m_Data = value;
				// Keeps the name in step with the data: null stores the strDataNull label,
				// otherwise the setting_name that UpdateData later looks up.
				m_strData = (value == null) ? strDataNull : value.setting_name; 
			}
		}

		public TMorph.AddBlendType blendType { get { return m_BlendType; } set { m_BlendType = value; } }
		public bool isOpenMouth { get { return m_IsOpenMouth; } set { m_IsOpenMouth = value; } }

		private static readonly string strDataNull = "通常";

		private static FaceData m_DefaultData;
		/// <summary>
		/// Built once and shared: PhotoFaceData.Create runs before init_data is read, and the name
		/// is then overwritten with strDataNull, so dataName reports that label even though data
		/// holds init_data. Changes made through the returned instance reach every caller.
		/// </summary>
		public static FaceData defaultData
		{
			get
			{
				if (m_DefaultData == null)
				{
					PhotoFaceData.Create();

					m_DefaultData = new FaceData();
					m_DefaultData.data = PhotoFaceData.init_data;
					m_DefaultData.m_strData = strDataNull;
					m_DefaultData.blendType = TMorph.AddBlendType.None;
					m_DefaultData.isOpenMouth = false;
				}

				return m_DefaultData;
			}
		}
	}

    public class ItemData : MonoBehaviour
    {
		/// <summary>
		/// Starts empty, so until faceData is assigned data is null and GetDataName returns
		/// STR_UI_DATA_NULL.
		/// </summary>
		FaceData m_FaceData = new FaceData();
		Text m_Text;

		public PhotoFaceDataShortcut handController { get; set; }
		public int index { get; set; }

		public FaceData faceData { get { return m_FaceData; }
			// Stores the instance by reference and then re-resolves it, so the resolved data and
			// name are written back into the object passed in, such as a config list entry.
			set {
				m_FaceData = value;

				UpdateData();
			}
		}
		public PhotoFaceData data
		{
			get { return m_FaceData.data; }
			// The label is refreshed after storing, so text must already be assigned for it to
			// change.
			set {
				m_FaceData.data = value;

				UpdateText();
				UpdateConfigData();
			}
		}
		public Text text { get { return m_Text; } set { m_Text = value; } }

		public TMorph.AddBlendType blendType { get { return m_FaceData.blendType; } set { m_FaceData.blendType = value; } }
		public bool isOpenMouth { get { return m_FaceData.isOpenMouth;  } set { m_FaceData.isOpenMouth = value; } }

		void UpdateText()
		{
			if (text == null) { return; }

			text.text = GetDataName();
		}

		public string GetDataName()
		{
			// Returns the display name, while the lookup table is keyed by setting_name.
			if (data == null) { return STR_UI_DATA_NULL; }

			return data.name;
		}

		public string GetDataTermName()
		{
			if (data == null) { return STR_UI_DATA_NULL; }

			return data.termName;
		}

		void UpdateConfigData()
		{
		}

		/// <summary>
		/// If dataName is not in the table, data becomes null, the data setter rewrites dataName to
		/// strDataNull, and the label shows STR_UI_DATA_NULL.
		/// </summary>
		void UpdateData()
		{
			CreatePhotoFaceDataNameDic();

			int id;
			if (photoFaceDataNameDic.TryGetValue(faceData.dataName, out id))
			{
				data = PhotoFaceData.Get(id);
			}
			else
			{
				data = null;
			}


		}

		static SortedDictionary<string, int> m_PhotoFaceDataNameDic = null;
		/// <summary>
		/// The table is shared by all ItemData instances and rebuilt only while it is null or
		/// empty, so an empty PhotoFaceData.data is re-read on every call; SortedDictionary.Add
		/// throws if two entries share a setting_name.
		/// </summary>
		static void CreatePhotoFaceDataNameDic()
		{
			if (m_PhotoFaceDataNameDic != null && m_PhotoFaceDataNameDic.Count > 0) { return; }

			PhotoFaceData.Create();
			m_PhotoFaceDataNameDic = new SortedDictionary<string, int>();

			foreach (var e in PhotoFaceData.data)
			{
				m_PhotoFaceDataNameDic.Add(e.setting_name, e.id);
			}
		}

		public static SortedDictionary<string, int> photoFaceDataNameDic
		{
			get { CreatePhotoFaceDataNameDic(); return m_PhotoFaceDataNameDic; }
			private set { m_PhotoFaceDataNameDic = value; }
		}
	}

	[SerializeField]
	CircleListSelectUI m_CircleList;

	bool m_IsLeftHand;
	List<ItemData> m_ItemDataList = new List<ItemData>();

	public List<ItemData> itemDataList { get { return m_ItemDataList; } }
	public bool IsLeftHand { get { return m_IsLeftHand; } set { m_IsLeftHand = value; } }

	/// <summary>
	/// Listeners are added on each call; CreateItemList reads m_IsLeftHand, so set it here or via
	/// IsLeftHand first.
	/// </summary>
	public void Init(bool isLeftHand)
	{
		m_IsLeftHand = isLeftHand;

		var circleList = m_CircleList.circleCommandUI;
		circleList.onSelect.AddListener(OnSelectItem);
		circleList.onDeselect.AddListener(OnDeselectItem);
		circleList.onDecide.AddListener(OnDecide);

		m_CircleList.SetActiveUI(true);
	}

	public void CreateItemList(int count)
	{
		var circleList = m_CircleList.circleCommandUI;

		// テンプレートアイテムの大きさを半分にする
		var tempItem = circleList.listViewer.tempItem;
		var tempTransform = tempItem.transform;
		// Entries are created from this template, so they start at the same half scale
		// OnDeselectItem restores, and OnSelectItem raises a selected one to full size.
		tempTransform.localScale = Vector3.one * 0.5f;

		// Only the list is cleared; the Show callback then appends one ItemData per created entry,
		// with the index Show passes.
		itemDataList.Clear();
		PhotoFaceData.Create();
		circleList.Show<Transform>(count, (index, trans) =>
		{
			var text = trans.GetComponentInChildren<Text>();

			var itemData = trans.gameObject.AddComponent<ItemData>();
			itemData.handController = this;
			itemData.index = index;
			itemData.text = text;
			itemDataList.Add(itemData);
		});

		// コンフィグから取ってくる
		ControllerShortcutSettingData.LoadDefault();

		// 左手用
		if (m_IsLeftHand)
		{
			// Copies as many presets as both lists allow: with 8 items and 10 entries the last 2
			// entries are skipped, and with 10 items and 8 entries items 8 and 9 keep their empty
			// FaceData. Right-hand lists get no presets from this method.
			var listFace = ControllerShortcutSettingData.config.faceListLeft;
			for (int i = 0; i < listFace.Count; i++)
			{
				if (i < itemDataList.Count)
				{
					itemDataList[i].faceData = listFace[i];
				}
			}
		}
	}

	void OnSelectItem(GameObject item)
	{
		if (item == null) { return; }

		var graphic = item.GetComponent<Graphic>();
		if (graphic != null)
		{
			graphic.color = Color.red;
		}

		// Full scale plus last sibling draws the selected entry above its neighbours in the UI.
		item.transform.localScale = Vector3.one;
		item.transform.SetAsLastSibling();
	}

	void OnDeselectItem(GameObject item)
	{
		if (item == null) { return; }

		var graphic = item.GetComponent<Graphic>();
		if (graphic != null)
		{
			var color = Color.white;
			color.a = 0.5f;
			graphic.color = color;
		}
		// Half scale and translucent white undo the selection styling.
		item.transform.localScale = Vector3.one * 0.5f;
	}

	void OnDecide(GameObject selectItem)
	{
		if (selectItem == null)
		{
			Debug.LogWarning(STR_LOG_WARNING_SELECT_ITEM_NULL);
			return;
		}

		// Entries without an ItemData component are ignored.
		var item = selectItem.GetComponent<ItemData>();
		if (item != null)
		{
			ApplyMaidFace(GetMaid(), item);
		}
	}

	// 表情，感情データに基づいて
	// メイド表情を変更する
	void ApplyMaidFace(Maid maid, ItemData itemData)
	{
		// ヌルチェック
		if (itemData == null || itemData.data == null)
		{
			// Data is checked before the maid, so a null item logs the data message even when no
			// maid exists.
			Debug.Log(STR_LOG_WARNING_DATA_NULL);
			return;
		}
		if (maid == null)
		{
			Debug.Log(STR_LOG_WARNING_MAID_NULL);
			return;
		}

		// 表情変更
		maid.FaceAnime(itemData.data.setting_name, 0.5f);

		// モーフ表情設定
		maid.body0.Face.morph.SetValueOriginalBlendSet(itemData.blendType);
		// Runs after SetValueOriginalBlendSet has stored this item's blendType.
		maid.FaceBlend(STR_VALUE_ORIGINAL);

		// 口
		maid.OpenMouth(itemData.isOpenMouth);

		Debug.Log(STR_LABEL_BASE_FACE + itemData.data.name + "\n"
			+ STR_LABEL_ADDITIONAL_FACE + itemData.blendType);
	}

	/// <summary>
	/// Only entries created by this instance's CreateItemList pass the check, so an ItemData from
	/// the other hand's list is rejected.
	/// </summary>
	public void Emulate(ItemData itemData)
	{
		// データがない場合警告を出す
		if (!itemDataList.Contains(itemData))
		{
			Debug.Log(STR_LOG_WARNING_INVALID_DATA);
			return;
		}

		ApplyMaidFace(GetMaid(), itemData);
	}

	Maid GetMaid()
	{
		var gm = GameMain.Instance;
		var cm = gm.CharacterMgr;
		// Always slot 0, whichever hand this list serves; if it returns null, ApplyMaidFace only
		// logs and returns.
		return cm.GetMaid(0);
	}

	private const string STR_UI_DATA_NULL = "無し";
	private const string STR_VALUE_ORIGINAL = "オリジナル";
	private const string STR_LABEL_BASE_FACE = "基本表情：";
	private const string STR_LABEL_ADDITIONAL_FACE = "追加表情：";
	private const string STR_LOG_WARNING_SELECT_ITEM_NULL = "選択項目にnullが入った";
	private const string STR_LOG_WARNING_DATA_NULL = "表情データにnullが指定されました。";
	private const string STR_LOG_WARNING_MAID_NULL = "メイドにnullが指定されました。";
	private const string STR_LOG_WARNING_INVALID_DATA = "コントローラ上に存在しないデータを選んだ";
}
