/*
 * Sets up an editor for the left-hand pose shortcuts: one list window shows every PhotoMotionData,
 * and one circle menu shows the left controller's slots. Clicking a shortcut stores the slot in
 * nowSelectItem, closes both shortcut windows and, after fadeSpeed seconds, opens the motion list.
 * Picking a motion stores it in that slot and renames the matching menu button. OK closes the
 * list, reopens both shortcut windows and writes the shortcut config. Init must run before any
 * handler, because it sets the windows, the pair dictionary and the listeners.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

// PhotoMotionData 常時呼び出し系のショートカットをセットアップ
public class PhotoMotionDataShortcutSetter : MonoBehaviour
{
	[SerializeField]
	private CircleCommandUI m_ButtonListShortcutRight;

	[SerializeField]
	private CircleCommandUI m_ButtonListShortcutLeft;

	[SerializeField]
	private uGUIListViewerWindow m_WindowListMotionData;

	[SerializeField]
	[Range(0.001f, 1.0f)]
	private float m_FadeSpeed = 0.25f;

	[SerializeField]
	private UnityEngine.UI.Button m_ButtonMotionListOK;

	/// <summary>
	/// Clamps into the Range bounds, so setting 2 stores 1 and setting 0 stores 0.001.
	/// </summary>
	public float fadeSpeed
	{
		get { return m_FadeSpeed; }
		set { m_FadeSpeed = Mathf.Clamp(value, 0.001f, 1.0f); }
	}

	private PhotoMotionDataShortcut targetControllerRight
	{
		get;
		set;
	}

	private PhotoMotionDataShortcut targetControllerLeft
	{
		get;
		set;
	}

	private uGUIWindow m_FadeWindowShortcutButtonsRight = null;
	private uGUIWindow m_FadeWindowShortcutButtonsLeft = null;
	private uGUIWindow m_FadeWindowMotionDataList = null;

	/// <summary>
	/// Shared by the handlers; null means no slot is being edited, and picked motions are then only
	/// logged.
	/// </summary>
	private PhotoMotionDataShortcut.ItemData m_NowSelectItem = null;
	private PhotoMotionDataShortcut.ItemData nowSelectItem
	{
		get { return m_NowSelectItem; }
		set { m_NowSelectItem = value; }
	}

	public void Init(PhotoMotionDataShortcut rightHandUI, PhotoMotionDataShortcut LeftHandUI)
	{
		targetControllerRight = rightHandUI;
		targetControllerLeft = LeftHandUI;

		// These remain null until Init, so the handlers depend on Init having run.
		m_FadeWindowShortcutButtonsRight = m_ButtonListShortcutRight.GetComponent<uGUIWindow>();
		m_FadeWindowShortcutButtonsLeft = m_ButtonListShortcutLeft.GetComponent<uGUIWindow>();
		m_FadeWindowMotionDataList = m_WindowListMotionData.GetComponent<uGUIWindow>();

		PhotoMotionData.Create();
		List<PhotoMotionData> dataList = PhotoMotionData.data;
		var window = m_WindowListMotionData;
		window.Show<PhotoMotionData, uGUITabButton>(dataList, (index, data, item) =>
		{
			var label = item.GetComponentInChildren<UnityEngine.UI.Text>();
			label.text = data.name;
			// Each item's callback captures its own motion.
			item.onSelect.AddListener(() => OnClickData(data));
		});
		var window_tab = window.viewer.parentItemArea.GetComponent<uGUITabPanel>();
		if (window_tab) window_tab.UpdateChildren();

		m_ButtonListShortcutRight.gameObject.SetActive(false);
		// Adjust position.
		m_ButtonListShortcutLeft.transform.localPosition -= Vector3.right * m_ButtonListShortcutLeft.transform.localPosition.x;

		var labelTitle = m_ButtonListShortcutLeft.listViewer.GetComponentInChildren<UnityEngine.UI.Text>();
		labelTitle.text = "ポーズ";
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
			// Add throws on a duplicate slot or a second Init call.
			m_ItemPairDic.Add(data, itemData);
		});

		m_ButtonMotionListOK.onClick.AddListener(OnClickMotionListOK);
	}

	private Dictionary<PhotoMotionDataShortcut.ItemData, ItemData> m_ItemPairDic = new Dictionary<PhotoMotionDataShortcut.ItemData, ItemData>();
	private void OnClickData(PhotoMotionData data)
	{
		Debug.Log("モーション：" + data.name);

		// コントローラ項目の表示を更新
		if(nowSelectItem != null)
		{
			// Setting data updates the entry's label and stored name; OK writes the settings file.
			nowSelectItem.data = data;
		}
		ItemData item_data;
		if (nowSelectItem != null && m_ItemPairDic != null && m_ItemPairDic.TryGetValue(nowSelectItem, out item_data))
		{
			item_data.label.text = nowSelectItem.GetDataName();
		}
	}

	private void OnClickShortcutButton(PhotoMotionDataShortcut.ItemData item)
	{
		nowSelectItem = item;

		// Both windows fade out, and the list opens once the fade time has passed.
		m_FadeWindowShortcutButtonsRight.Close(fadeSpeed);
		m_FadeWindowShortcutButtonsLeft.Close(fadeSpeed);
		WaitTime(fadeSpeed, () =>
		{
			m_FadeWindowMotionDataList.Open(fadeSpeed);
		});

		// Runs right away, before the delayed Open call.
		m_WindowListMotionData.Reposition();

		// 前回、選択していたモーションを解除状態にする。
		var tab_panel = m_WindowListMotionData.viewer.parentItemArea.GetComponent<uGUITabPanel>();
		// Clearing the old highlight means the list shows no motion as chosen for this slot.
		var selected_button = tab_panel.GetSelectButtonObject();
		if (selected_button != null)
		{
			selected_button.SetSelect(false, false);
		}
		tab_panel.ResetSelect();
		tab_panel.UpdateChildren();
	}

	private void OnClickMotionListOK()
	{
		// The reverse order: the list closes, then the shortcut windows return after fadeSpeed.
		m_FadeWindowMotionDataList.Close(fadeSpeed);
		WaitTime(fadeSpeed, () =>
		{
			m_FadeWindowShortcutButtonsRight.Open(fadeSpeed);
			m_FadeWindowShortcutButtonsLeft.Open(fadeSpeed);
		});

		// 作成したデータをセーブ
		ControllerShortcutSettingData.config.Write();
	}


	private bool m_IsQuittingApplication;
	private void OnApplicationQuit()
	{
		m_IsQuittingApplication = true;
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
	/// Attached to each menu button to keep its Text, and paired with a slot through m_ItemPairDic.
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
