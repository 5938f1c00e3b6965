/*
 * Sets up an editor for the left-hand face shortcuts: one list window shows every PhotoFaceData,
 * and one circle menu shows the entries of the left PhotoFaceDataShortcut. Init must run first,
 * because it fills the pair and option dictionaries and wires every handler. Clicking a shortcut
 * stores that entry in nowSelectItem, fades the menu out and, after fadeSpeed seconds, fades the
 * face list in. Picking a face, or switching an option toggle, writes the face, blend flags and
 * mouth flag into the stored entry. OK reverses the fade and writes the shortcut config.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMorph = CharacterMorph;

// PhotoFaceData 表情用のシュートカットをセットアップ
public class PhotoFaceDataShortcutSetter : MonoBehaviour
{
	[SerializeField]
	private CircleCommandUI m_ButtonListShortcutRight;

	[SerializeField]
	private CircleCommandUI m_ButtonListShortcutLeft;

	[SerializeField]
	private uGUIListViewerWindow m_WindowListFaceData;

	/// <summary>
	/// The Range attribute limits only the inspector; values set from code are clamped by fadeSpeed
	/// instead.
	/// </summary>
	[SerializeField]
	[Range(0.001f, 1.0f)]
	private float m_FadeSpeed = 0.25f;

	[SerializeField]
	private GameObject m_ParentAddFaceOptions;

	[SerializeField]
	private UnityEngine.UI.Button m_ButtonFaceListOK;

	/// <summary>
	/// Clamps into the Range bounds, so setting 2 stores 1 and setting 0 stores 0.001.
	/// </summary>
	public float fadeSpeed
	{
		get { return m_FadeSpeed; }
		set { m_FadeSpeed = Mathf.Clamp(value, 0.001f, 1.0f); }
	}

	private PhotoFaceDataShortcut targetControllerRight
	{
		get;
		set;
	}

	private PhotoFaceDataShortcut targetControllerLeft
	{
		get;
		set;
	}

	private uGUIWindow m_FadeWindowShortcutButtonsRight = null;
	private uGUIWindow m_FadeWindowShortcutButtonsLeft = null;
	private uGUIWindow m_FadeWindowFaceDataList = null;

	/// <summary>
	/// Shared by every handler; null means no shortcut entry is being edited, and the apply steps
	/// then do nothing.
	/// </summary>
	private PhotoFaceDataShortcut.ItemData m_NowSelectItem = null;
	private PhotoFaceDataShortcut.ItemData nowSelectItem
	{
		get { return m_NowSelectItem; }
		set { m_NowSelectItem = value; }
	}

	public void Init(PhotoFaceDataShortcut rightHandUI, PhotoFaceDataShortcut LeftHandUI)
	{
		// These stay null until Init runs, so every fade handler depends on Init having been
		// called.
		m_FadeWindowShortcutButtonsRight = m_ButtonListShortcutRight.GetComponent<uGUIWindow>();
		m_FadeWindowShortcutButtonsLeft = m_ButtonListShortcutLeft.GetComponent<uGUIWindow>();
		m_FadeWindowFaceDataList = m_WindowListFaceData.GetComponent<uGUIWindow>();

		targetControllerRight = rightHandUI;
		targetControllerLeft = LeftHandUI;

		PhotoFaceData.Create();
		List<PhotoFaceData> dataList = PhotoFaceData.data;
		var window = m_WindowListFaceData;
		window.Show<PhotoFaceData, uGUITabButton>(dataList, (index, data, item) =>
		{
			var label = item.GetComponentInChildren<UnityEngine.UI.Text>();
			label.text = data.name;
			// Each item's callback captures its own data, so a click applies the face shown on
			// that item.
			item.onSelect.AddListener(() => OnClickData(data));
		});
		var window_tab = window.viewer.parentItemArea.GetComponent<uGUITabPanel>();
		if (window_tab) window_tab.UpdateChildren();

		m_ButtonListShortcutRight.gameObject.SetActive(false);
		// Adjust position.
		m_ButtonListShortcutLeft.transform.localPosition -= Vector3.right * m_ButtonListShortcutLeft.transform.localPosition.x;

		var labelTitle = m_ButtonListShortcutLeft.listViewer.GetComponentInChildren<UnityEngine.UI.Text>();
		labelTitle.text = "表情";
		m_ButtonListShortcutLeft.Show<Transform>(targetControllerLeft.itemDataList.Count, (index, trans) =>
		{
			var data = targetControllerLeft.itemDataList[index];
			var label = trans.GetComponentInChildren<UnityEngine.UI.Text>();
			var button = trans.GetComponentInChildren<UnityEngine.UI.Button>();
			label.text = data.GetDataName();
			button.onClick.AddListener(() => OnClickShortcutButton(data));
			// LabelとItemDataをペア化
			ItemData itemData = trans.gameObject.AddComponent<ItemData>();
			itemData.label = label;
			// Add throws if the same entry appears twice in itemDataList, and also on a second
			// Init call.
			m_ItemPairDic.Add(data, itemData);
		});

		Transform parent = m_ParentAddFaceOptions.transform.Find("Buttons");
		for (int i = 0; i < parent.childCount; i++)
		{
			UnityEngine.UI.Toggle check_box = parent.GetChild(i).GetComponent<UnityEngine.UI.Toggle>();
			// The state is reset before the listener exists, so this change does not run
			// OnClickCheckBoxAddOption.
			check_box.isOn = false;
			check_box.enabled = true;
			// Toggles are keyed by their label text; two toggles with the same text make Add
			// throw.
			m_AddFaceOptionDic.Add(check_box.GetComponentInChildren<UnityEngine.UI.Text>().text, check_box);
			// check_box is declared inside the loop, so each listener gets its own toggle.
			check_box.onValueChanged.AddListener((isOn) => OnClickCheckBoxAddOption(check_box));
		}

		m_ButtonFaceListOK.onClick.AddListener(OnClickFaceListOK);

		m_FadeWindowFaceDataList.OnOpen += () =>
		{
			m_WindowListFaceData.Reposition();
		};
	}

	private Dictionary<PhotoFaceDataShortcut.ItemData, ItemData> m_ItemPairDic = new Dictionary<PhotoFaceDataShortcut.ItemData, ItemData>();
	private Dictionary<string, UnityEngine.UI.Toggle> m_AddFaceOptionDic = new Dictionary<string, UnityEngine.UI.Toggle>();
	/// <summary>
	/// Blend flags are read from the toggles at click time; with no entry chosen, ApplyItemData
	/// only logs and the label is left unchanged.
	/// </summary>
	private void OnClickData(PhotoFaceData data)
	{
		var blendType = ConvertBlendType();
		ApplyItemData(nowSelectItem, data, blendType);

		ItemData item_data;
		if (nowSelectItem != null && m_ItemPairDic != null && m_ItemPairDic.TryGetValue(nowSelectItem, out item_data))
		{
			item_data.label.text = nowSelectItem.GetDataName();
		}
	}

	/// <summary>
	/// The entry is stored before anything else, so later face and toggle clicks go to it.
	/// </summary>
	private void OnClickShortcutButton(PhotoFaceDataShortcut.ItemData item)
	{
		nowSelectItem = item;

		// The list opens only after the close fade's duration, driven by the WaitTime coroutine.
		m_FadeWindowShortcutButtonsLeft.Close(fadeSpeed);
		WaitTime(fadeSpeed, () =>
		{
			m_FadeWindowFaceDataList.Open(fadeSpeed);
		});

		// 前回、選択していたモーションを解除状態にする。
		var tab_panel = m_WindowListFaceData.viewer.parentItemArea.GetComponent<uGUITabPanel>();
		// Clearing the old highlight means the list shows no face as chosen for the new entry.
		var selected_button = tab_panel.GetSelectButtonObject();
		if (selected_button != null)
		{
			selected_button.SetSelect(false, false);
		}
		tab_panel.ResetSelect();
		tab_panel.UpdateChildren();

		// Loads this entry's stored options into the toggles, or leaves them as they were if it
		// has no face.
		UpdateCheckBoxAddOption(item);
	}

	private void OnClickFaceListOK()
	{
		// Reverses the fade from OnClickShortcutButton and then saves the shortcut config.
		m_FadeWindowFaceDataList.Close(fadeSpeed);
		WaitTime(fadeSpeed, () =>
		{
			m_FadeWindowShortcutButtonsLeft.Open(fadeSpeed);
		});

        // 作成したデータをJSONにセーブ
		ControllerShortcutSettingData.config.Write();
	}

	/// <summary>
	/// A null entry logs and returns, but null data still gets stored, so the entry loses its face.
	/// </summary>
	private void ApplyItemData(PhotoFaceDataShortcut.ItemData itemData, PhotoFaceData data, TMorph.AddBlendType blendType)
	{
		if (itemData == null)
		{
			Debug.Log("コントローラの項目の参照がありませんでした");
			return;
		}
		if (data == null)
		{
			Debug.Log("表情データがnullらしい");
		}

		itemData.data = data;
		itemData.blendType = blendType;
		itemData.isOpenMouth = IsOpenMouth();
	}

	/// <summary>
	/// Example: with 頬染め2 and 涙1 on, this returns Cheek2 | Tear1. Labels that have no toggle are
	/// skipped, and if none of them are on, the result is None.
	/// </summary>
	private TMorph.AddBlendType ConvertBlendType()
	{
		TMorph.AddBlendType blend_type = TMorph.AddBlendType.None;

		Dictionary<string, TMorph.AddBlendType> blend_type_Dic = new Dictionary<string, TMorph.AddBlendType>(){
			{"頬染め1", TMorph.AddBlendType.Cheek1},
			{"頬染め2", TMorph.AddBlendType.Cheek2},
			{"頬染め3", TMorph.AddBlendType.Cheek3},
			{"涙1", TMorph.AddBlendType.Tear1},
			{"涙2", TMorph.AddBlendType.Tear2},
			{"涙3", TMorph.AddBlendType.Tear3},
			{"涙(玉)", TMorph.AddBlendType.TearBig},
			{"涎", TMorph.AddBlendType.Yodare},
			{"赤面", TMorph.AddBlendType.Blush},
			{"ショック", TMorph.AddBlendType.Shock},
		};

		// チェックボックスの設定にしたがってblend_typeフラグを加算していく
		foreach (var pair in blend_type_Dic)
		{
			if (m_AddFaceOptionDic.ContainsKey(pair.Key) && m_AddFaceOptionDic[pair.Key].isOn)
			{
				blend_type |= pair.Value;
			}
		}
		return blend_type;
	}

	private bool IsOpenMouth()
	{
		// Throws KeyNotFoundException unless a toggle labelled 口を開く exists.
		return m_AddFaceOptionDic["口を開く"].isOn;
	}

	private void UpdateCheckBoxAddOption(PhotoFaceDataShortcut.ItemData itemData)
	{
		if (itemData == null || itemData.data == null)
		{
			Debug.Log("表情データが空だったので、追加表情データの表示は最後の状態を引き継ぐ");
			return;
		}

		Dictionary<string, TMorph.AddBlendType> blend_type_Dic = new Dictionary<string, TMorph.AddBlendType>(){
			{"頬染め1", TMorph.AddBlendType.Cheek1},
			{"頬染め2", TMorph.AddBlendType.Cheek2},
			{"頬染め3", TMorph.AddBlendType.Cheek3},
			{"涙1", TMorph.AddBlendType.Tear1},
			{"涙2", TMorph.AddBlendType.Tear2},
			{"涙3", TMorph.AddBlendType.Tear3},
			{"涙(玉)", TMorph.AddBlendType.TearBig},
			{"涎", TMorph.AddBlendType.Yodare},
			{"赤面", TMorph.AddBlendType.Blush},
			{"ショック", TMorph.AddBlendType.Shock},
		};
		// Unlike ConvertBlendType, this uses the indexer, so every key in the table must have a
		// toggle. No entry is chosen while the toggles are set, so their handler does not write
		// the half-set toggles back into the entry.
		var selectItem = nowSelectItem;
		nowSelectItem = null;
		foreach (var pair in blend_type_Dic)
		{
			// Each toggle mirrors one bit. For example, blendType Cheek1 | Shock turns on 頬染め1 and
			// ショック and turns off the other eight.
			m_AddFaceOptionDic[pair.Key].isOn = (itemData.blendType & pair.Value) == 0 ? false : true;
		}
		m_AddFaceOptionDic["口を開く"].isOn = itemData.isOpenMouth;
		nowSelectItem = selectItem;
	}

	/// <summary>
	/// The cheek and tear levels act as radio groups. Turning on 涙2 turns off 涙1 and 涙3. Each
	/// toggle that is switched off raises this handler again, and that call changes nothing in the
	/// group, since only a toggle turned on clears the others.
	/// </summary>
	private void OnClickCheckBoxAddOption(UnityEngine.UI.Toggle check_box)
	{
		string[] cheek = new string[] { "頬染め1", "頬染め2", "頬染め3" };
		string[] tear = new string[] { "涙1", "涙2", "涙3" };
		string[][] sameGroup = new string[][] { cheek, tear };

		foreach (var pair in m_AddFaceOptionDic)
		{
			if (pair.Value == check_box && check_box.isOn)
			{
				for (int i = 0; i < sameGroup.Length; i++)
				{
					var group = sameGroup[i];
					if (0 <= Array.IndexOf(group, pair.Key))
					{
						for (int j = 0; j < group.Length; j++)
						{
							if (group[j] == pair.Key)
							{
								continue;
							}
							if (m_AddFaceOptionDic[group[j]].isOn)
							{
								m_AddFaceOptionDic[group[j]].isOn = false;
							}
						}
					}
				}
			}
		}

		// 表情データを選択中の場合はリアルタイムで反映させる
		if (nowSelectItem != null && nowSelectItem.data != null)
		{
			ApplyItemData(nowSelectItem, nowSelectItem.data, ConvertBlendType());
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, and the callback is lost if this component's coroutines
	/// stop first.
	/// </summary>
	private void WaitTime(float time, System.Action onFinish)
	{
		StartCoroutine(CoWaitTime(time, onFinish));
	}

	private IEnumerator CoWaitTime(float time, System.Action onFinish)
	{
		yield return new WaitForSeconds(time);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// Attached to each menu button to keep its Text, and paired with an entry through
	/// m_ItemPairDic.
	/// </summary>
	public class ItemData : MonoBehaviour
	{
		private UnityEngine.UI.Text m_Label;

		public UnityEngine.UI.Text label
		{
			get { return m_Label; }
			set { m_Label = value; }
		}
	}
}
