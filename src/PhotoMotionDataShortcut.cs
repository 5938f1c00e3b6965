/*
 * Runs a circular menu of motion shortcuts for one hand. CreateItemList builds one button per
 * slot, each with an ItemData component, and on the left hand it loads saved MotionData into the
 * slots. When an item is decided, or Emulate is called, the slot's PhotoMotionData is applied to
 * the maid at index 0. MotionData persists only a name, the blend flags and the mouth flag.
 * ItemData turns that name back into a PhotoMotionData through a static name-to-id table shared by
 * all items.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using TMorph = CharacterMorph;

// 常時呼び出し系のショートカットをセットアップ
public class PhotoMotionDataShortcut : MonoBehaviour
{
	/// <summary>
	/// m_Data is private and has no SerializeField, so it is not serialized; after loading, only
	/// m_strData identifies the motion.
	/// </summary>
	[System.Serializable]
	public class MotionData
	{
		private PhotoMotionData m_Data;

		[SerializeField]
		private TMorph.AddBlendType m_BlendType;

		[SerializeField]
		private bool m_IsOpenMouth;

		[SerializeField]
		private string m_strData;

		public string dataName
		{
			get { return m_strData; }
		}

		public PhotoMotionData data
		{
			get { return m_Data; }
			set
			{
				// The name follows the data: null stores "通常", and any other value stores
				// value.name.
				m_Data = value;
				if (value == null)
				{
					m_strData = strDataNull;
				}
				else
				{
					m_strData = value.name;
				}
			}
		}
		private static string strDataNull = "通常";

		/// <summary>
		/// Built lazily, once, and shared by every caller, so changes made to it affect every user.
		/// </summary>
		private static MotionData m_DefaultData;
		public static MotionData defaultData
		{
			get
			{
				if (m_DefaultData == null)
				{
					PhotoMotionData.Create();
					m_DefaultData = new MotionData();
					m_DefaultData.data = PhotoMotionData.init_data; // 棒立ちポーズを設定
					// Overrides the init_data name that the data setter just wrote.
					m_DefaultData.m_strData = strDataNull;
				}
				return m_DefaultData;
			}
		}
	}

	[SerializeField]
	private CircleListSelectUI m_CircleList;

	public class ItemData : MonoBehaviour
	{
		private UnityEngine.UI.Text m_Text;

		private MotionData m_MotionData = new MotionData();
		/// <summary>
		/// Static, so one table serves every slot on both hands.
		/// </summary>
		private static System.Collections.Generic.SortedDictionary<string, long> m_PhotoMotionDataNameDic;

		public PhotoMotionDataShortcut handController
		{
			get;
			set;
		}

		public int index
		{
			get;
			set;
		}

		public MotionData motionData
		{
			get { return m_MotionData; }
			set
			{
				// The data setter writes into this object, so a config entry passed in is changed
				// too. For example, a stored name missing from the table gives null data and the
				// name "通常".
				m_MotionData = value;
				UpdateData();
			}
		}

		public PhotoMotionData data
		{
			get { return m_MotionData.data; }
			set
			{
				m_MotionData.data = value;
				UpdateText();
				UpdateConfigData();
			}
		}

		public UnityEngine.UI.Text text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		private void UpdateText()
		{
			if (text == null) return;
			text.text = GetDataName();
		}

		public string GetDataName()
		{
			// Reports "無し" for an empty slot. The list setter's label and the slot's own text both
			// use this name.
			if (data == null)
			{
				return "無し";
			}
			return data.name;
		}

		private void UpdateConfigData()
		{
		}

		private void UpdateData()
		{
			CreatePhotoMotionDataNameDic();
			long id;
			if (photoMotionDataNameDic.TryGetValue(motionData.dataName, out id))
			{
				data = PhotoMotionData.Get(id);
			}
			else
			{
				data = null;
			}
		}

		private static void CreatePhotoMotionDataNameDic()
		{
			// m_PhotoMotionDataNameDicが生成済み（要素数が入ってる）の場合はここで終了
			if (m_PhotoMotionDataNameDic != null && m_PhotoMotionDataNameDic.Count > 0) return;
			PhotoMotionData.Create();
			m_PhotoMotionDataNameDic = new SortedDictionary<string, long>();
			foreach (var data in PhotoMotionData.data)
			{
				// When names are duplicated, the first id wins.
				if (m_PhotoMotionDataNameDic.ContainsKey(data.name)) continue;
				m_PhotoMotionDataNameDic.Add(data.name, data.id);
			}
		}
		public static SortedDictionary<string, long> photoMotionDataNameDic
		{
			get
			{
				CreatePhotoMotionDataNameDic();
				return m_PhotoMotionDataNameDic;
			}
			private set { m_PhotoMotionDataNameDic = value; }
		}
	}

	private List<ItemData> m_ItemDataList = new List<ItemData>();
	public List<ItemData> itemDataList { get { return m_ItemDataList; } }
	public void Init(bool isLeftHand)
	{
		m_IsLeftHand = isLeftHand;
		var circleControl = m_CircleList.circleCommandUI;
		circleControl.onSelect.AddListener(OnSelectItem);
		circleControl.onDeselect.AddListener(OnDeselectItem);
		circleControl.onDecide.AddListener(OnDecide);

		// Init only wires events; slots come from CreateItemList.
		m_CircleList.SetActiveUI(true);
	}

	private bool m_IsLeftHand;
	public bool IsLeftHand
	{
		get { return m_IsLeftHand; }
		set { m_IsLeftHand = value; }
	}

	public void CreateItemList(int count)
	{
		var circleControl = m_CircleList.circleCommandUI;

		var temp_item = circleControl.listViewer.tempItem;
		var temp_item_trans = temp_item.transform;
		// Half scale matches the deselected size, so new buttons start out looking deselected.
		temp_item_trans.localScale = Vector3.one * 0.5f;

		// Clearing the list drops old references, but the earlier button components are not
		// removed here.
		itemDataList.Clear();
		PhotoMotionData.Create();
		circleControl.Show<Transform>(count, (index, trans) =>
		{
			var text = trans.GetComponentInChildren<Text>();
			var itemData = trans.gameObject.AddComponent<ItemData>();
			itemData.handController = this;
			itemData.index = index;
			itemData.text = text;
			itemDataList.Add(itemData);
		});
		ControllerShortcutSettingData.LoadDefault();
		// Only the left hand loads saved motions; other slots keep empty MotionData. Extra saved
		// entries are ignored, and missing ones leave slots empty.
		if (m_IsLeftHand)
		{
			var dataList = ControllerShortcutSettingData.config.motionListLeft;
			for (int index = 0; index < dataList.Count; index++)
			{
				if (index < itemDataList.Count)
				{
					itemDataList[index].motionData = dataList[index];
				}
			}
		}
	}

	private void OnSelectItem(GameObject item)
	{
		if (item == null) return;
		var graph = item.GetComponent<UnityEngine.UI.Graphic>();
		if (graph != null)
		{
			graph.color = Color.red;
		}
		item.transform.localScale = Vector3.one;
		// Moving the item to the last sibling draws it above the other items.
		item.transform.SetAsLastSibling();
	}

	private void OnDeselectItem(GameObject item)
	{
		if (item == null) return;
		var graph = item.GetComponent<UnityEngine.UI.Graphic>();
		if (graph != null)
		{
			var c = Color.white;
			// Deselected items become half-transparent white at half scale.
			c.a = 0.5f;
			graph.color = c;
		}
		item.transform.localScale = Vector3.one * 0.5f;
	}

	private void OnDecide(GameObject selectItem)
	{
		if(selectItem == null)
		{
			Debug.LogWarning("選択項目にnullが入った");
			return;
		}

		// Objects without ItemData are ignored.
		var itemData = selectItem.GetComponent<ItemData>();
		if (itemData != null)
		{
			ApplyMaidMotion(GetMaid(), itemData);
		}
	}

	private void ApplyMaidMotion(Maid maid, ItemData itemData)
	{
		if (itemData == null || itemData.data == null)
		{
			Debug.Log("モーションデータにnullが指定されました。");
			return;
		}
		if (maid == null)
		{
			Debug.Log("メイドにnullが指定されました。");
			return;
		}

		itemData.data.Apply(maid);
		Debug.Log("モーション：" + itemData.data.name);
	}

	/// <summary>
	/// Rejects items that belong to another controller's list.
	/// </summary>
	public void Emulate(ItemData itemData)
	{
		if (!m_ItemDataList.Contains(itemData))
		{
			Debug.Log("コントローラ上に存在しないデータを選んだ");
			return;
		}

		ApplyMaidMotion(GetMaid(), itemData);
	}

	private Maid GetMaid()
	{
		// Always targets the maid at index 0.
		var cm = GameMain.Instance.CharacterMgr;
		return cm.GetMaid(0);
	}
}
