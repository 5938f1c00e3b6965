/*
 * Arranges the items of a uGUIListViewer around this object's center and tracks which item lies
 * nearest a given point. UpdateItemPosition lays the items out after Show, whenever the clockwise
 * flag, radius or start angle is set, and when inspector values change during play. UpdateSelect
 * raises onDeselect and then onSelect when the nearest item changes. Update polls funcDecide each
 * frame and, when it returns true, raises onDecide and clears both selection fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CircleCommandUI : MonoBehaviour
{
	[Serializable]
	public class OnSelect : UnityEvent<GameObject> { }

	[Serializable]
	public class OnDeselect : UnityEvent<GameObject> { }

	[Serializable]
	public class OnDecide : UnityEvent<GameObject> { }

	/// <summary>時計回りに配置するか</summary>
	[SerializeField] private bool m_IsClockwise;
	/// <summary>UIアイテムリスト</summary>
	[SerializeField] private uGUIListViewer m_ListViewer;
	/// <summary>アイテムを配置する際の半径</summary>
	[SerializeField] private float m_CircleRadius;
	/// <summary>生成を開始する角度</summary>
	[SerializeField] private float m_OffsetAngle;
	/// <summary>UI毎に変更を行うか</summary>
	[SerializeField] private bool m_ChangePivot;

	/// <summary>
	/// UpdateItemPosition fills this by index the first time it reaches an index and reuses the
	/// entry on later layouts; it is read only for pivot changes.
	/// </summary>
	private List<RectTransform> m_ItemsRect		   = new List<RectTransform>();

	//=============================================================================
	// イベント関連
	//=============================================================================
	/// <summary>UIアイテムが選択されたときに呼ばれる</summary>
	[SerializeField] private OnSelect			m_OnSelect   = new OnSelect();
	/// <summary>UIアイテムが選択解除されたときに呼ばれる</summary>
	[SerializeField] private OnDeselect			m_OnDeselect = new OnDeselect();
	/// <summary>決定為ときに呼ばれる</summary>
	[SerializeField] private OnDecide			m_OnDecide   = new OnDecide();

	/// <summary>クロックワイズ</summary>
	public bool isClockwise
	{
		get { return m_IsClockwise; }
		set
		{
			m_IsClockwise = value;
			UpdateItemPosition();
		}
	}
	/// <summary>UIアイテムリスト</summary>
	public uGUIListViewer listViewer { get { return m_ListViewer; } }
	/// <summary>アイテムを配置する際の半径</summary>
	public float circleRadius
	{
		get { return m_CircleRadius; }
		set
		{
			m_CircleRadius = value;
			UpdateItemPosition();
		}
	}
	/// <summary>生成を開始する角度</summary>
	public float offsetAngle
	{
		get { return m_OffsetAngle; }
		set
		{
			m_OffsetAngle = value;
			UpdateItemPosition();
		}
	}
	/// <summary>UIアイテムが選択されたときに呼ばれる</summary>
	public OnSelect onSelect { get { return m_OnSelect; } }
	/// <summary>UIアイテムが選択解除されたときに呼ばれる</summary>
	public OnDeselect onDeselect { get { return m_OnDeselect; } }
	/// <summary>決定為ときに呼ばれる</summary>
	public OnDecide onDecide { get { return m_OnDecide; } }
	/// <summary>決定デリゲート</summary>
	public Func<bool> funcDecide { get; set; }
	/// <summary>前回、選択されていたUIオブジェクト</summary>
	private GameObject m_LastSelectItem;
	public GameObject lastSelectItem
	{
		get { return m_LastSelectItem; }
		private set { m_LastSelectItem = value; }
	}
	/// <summary>現在、選択されているUIオブジェクト</summary>
	private GameObject m_NowSelectItem;
	public GameObject nowSelectItem
	{
		get { return m_NowSelectItem; }
		private set { m_NowSelectItem = value; }
	}

	private bool isApplicationQuit = false;

	/// <summary>
	/// Reacts only in play mode, and not once OnApplicationQuit has set isApplicationQuit.
	/// </summary>
	private void OnValidate()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		if (isApplicationQuit)
		{
			return;
		}

		UpdateItemPosition();
	}

	private void OnApplicationQuit()
	{
		isApplicationQuit = true;
	}

	public void Show<T>(int itemCount, Action<int, T> callbackSetUp = null)
		where T : Component
	{
		m_ListViewer.Show(itemCount, callbackSetUp);
		UpdateItemPosition();
	}

	/// <summary>目標UIアイテムの位置を更新</summary>
	private void UpdateItemPosition()
	{
		GameObject[] items = m_ListViewer.ItemArray;
		if (items == null) { return; }

		// Four items give 90° steps, negated for clockwise. With offset 90 the angles run 90, 180,
		// 270, 360 counter-clockwise, or 90, 0, -90, -180 clockwise. With no items the step is
		// infinite, but the loop never runs.
		float stepAngle = 360f / items.Length;
		float angle = offsetAngle;

		if (isClockwise)
		{
			stepAngle *= -1f;
		}

		int idx = 0;

		foreach(var item in items)
		{
			Transform itemTransform = item.transform;

			if (m_ItemsRect.Count <= idx)
			{
				m_ItemsRect.Add(item.GetComponent<RectTransform>());
			}

			Vector3 position = Vector3.zero;

			position.x = Mathf.Cos(angle * Mathf.Deg2Rad);
			position.y = Mathf.Sin(angle * Mathf.Deg2Rad) * 0.75f;
			// Normalizing after the 0.75 scale keeps every item exactly circleRadius from the
			// center. The scale only bends directions toward the horizontal, so 45° becomes about
			// 36.9°.
			position.Normalize();

			if (m_ChangePivot)
			{
				Vector2 pivot = m_ItemsRect[idx].pivot;

				//x座標は、-1～+1までを 作成オフセットで考慮して、0～1の値に変換をする
				//丸め補正
				var posX = position.x;
				if (Mathf.Abs(position.x) < 0.01f)
				{
					posX  = 0;
				}
				else if (position.x < 0f)
				{
					posX = -1;
				}
				else
				{
					posX = 1;
				}

				// A snapped X of 1, 0 or -1 gives pivot.x 0, 0.5 or 1, so items on either side
				// extend away from the center.
				pivot.x = Mathf.InverseLerp(1, -1, posX);

				var posY = position.y;
				if (Mathf.Abs(position.y) <= 0.9f)
				{
					posY = 0f;
				}
				// When |y| ≤ 0.9, pivot.y is 0.5. Otherwise the raw y is used, so 0.95 gives 0.025
				// and -1 gives 1.
				pivot.y = Mathf.InverseLerp(1, -1, posY);
				m_ItemsRect[idx].pivot = pivot;

			}

			position *= circleRadius;

			itemTransform.localPosition = position;

			// 角度を加算
			angle += stepAngle;

			idx++;
		}
	}

	private void Update()
	{
		if(funcDecide == null) { return; }

		if (funcDecide())
		{
			onDecide.Invoke(nowSelectItem);

			// After this reset, the next UpdateSelect treats the nearest item as new. It fires
			// onSelect again even for the same item, and onDeselect receives null.
			nowSelectItem = null;
			lastSelectItem = null;
		}
	}

	public void UpdateSelect(Vector2 axis)
	{
		GameObject[] items = m_ListViewer.ItemArray;
		if (items == null) { return; }

		GameObject newSelectItem = null;
		// Any finite distance beats infinity, and the strict < keeps the earlier item on ties.
		// axis is compared with localPositions directly, so it must be in those units, already
		// scaled by circleRadius.
		Vector2 difPosition = Vector2.one * float.PositiveInfinity;

		foreach(var item in items)
		{
			//ポインティングアイテムとの距離
			Vector2 itemPosition = item.transform.localPosition;

			Vector2 difPosTemp = itemPosition - axis;
			if (difPosTemp.sqrMagnitude < difPosition.sqrMagnitude)
			{
				difPosition = difPosTemp;
				newSelectItem = item;
			}

		}

		if (nowSelectItem != newSelectItem)
		{
			lastSelectItem = nowSelectItem;
			nowSelectItem = newSelectItem;

			onDeselect.Invoke(lastSelectItem);
			onSelect.Invoke(nowSelectItem);
		}
	}
}
