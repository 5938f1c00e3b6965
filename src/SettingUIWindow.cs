/*
 * Base for settings windows built on uGUIWindow. Awake finds the Next, Back and Close buttons,
 * wires Back and Close to Close with is_back true or false, and closes the window at start when
 * m_FirstClose is set. Open shows or hides the grid, Next and Close, and can shrink the close
 * button's parent while Close is hidden. Close passes is_back to the m_OnCloseWindow handlers, and
 * any scene change closes the window instantly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingUIWindow : uGUIWindow
{
	[SerializeField]
	protected GridLayoutGroup m_ButtonGrid;

	protected Button m_NextButton;

	protected Button m_BackButton;

	[SerializeField]
	[Header("最初は閉じた状態か")]
	protected bool m_FirstClose = true;

	[SerializeField]
	protected Button m_CloseButton;

	[SerializeField]
	[Header("閉じるボタンのアクティブ状態でサイズ変更するか")]
	protected bool m_CloseActivateSizeChange;

	private RectTransform m_CloseButtonRect;

	private RectTransform m_CloseButtonParent;

	private Vector2 m_CloseButtonParentSize;

	protected Action<bool> m_OnCloseWindow;

	// The wrapper made for each Action handler, so that RemoveOnClose(Action) finds what
	// AddOnClose(Action) added.
	private Dictionary<Action, Action<bool>> m_OnCloseActions = new Dictionary<Action, Action<bool>>();

	private bool m_IsAwake;

	public Button NextButton => m_NextButton;

	public Button BackButton => m_BackButton;

	public Button CloseButton => m_CloseButton;

	protected override void Awake()
	{
		// Init also calls Awake by hand, before or after the engine does; the set-up runs once.
		if (m_IsAwake)
		{
			return;
		}
		m_IsAwake = true;
		base.Awake();
		// Next and Back are found by child name under the button grid; if a child is missing, its
		// field stays null.
		Transform nextTransform = m_ButtonGrid.transform.Find("Next");
		if (nextTransform)
		{
			m_NextButton = nextTransform.GetComponent<Button>();
		}
		Transform backTransform = m_ButtonGrid.transform.Find("Back");
		if (backTransform)
		{
			m_BackButton = backTransform.GetComponent<Button>();
			m_BackButton.onClick.AddListener(delegate
			{
				Close(is_back: true);
			});
		}
		// An assigned m_CloseButton is used as is; otherwise a direct child named Close is looked
		// up.
		if (!m_CloseButton)
		{
			Transform closeTransform = base.transform.Find("Close");
			if (closeTransform)
			{
				m_CloseButton = closeTransform.GetComponent<Button>();
			}
		}
		if (m_CloseButton)
		{
			m_CloseButton.onClick.AddListener(delegate
			{
				Close(is_back: false);
			});
			m_CloseButtonRect = m_CloseButton.GetComponent<RectTransform>();
			m_CloseButtonParent = m_CloseButtonRect.parent.GetComponent<RectTransform>();
			// Records the parent's current size as the full size that Open restores.
			UpdateCloseButtonParentSize();
		}
		if (m_FirstClose)
		{
			CloseOnly(0.25f);
		}
		SceneManager.activeSceneChanged += OnSceneChange;
	}

	protected virtual void OnSceneChange(Scene prev, Scene next)
	{
		CloseOnly(0f);
	}

	public void UpdateCloseButtonParentSize()
	{
		if (m_CloseButtonParent)
		{
			m_CloseButtonParentSize = m_CloseButtonParent.sizeDelta;
		}
	}

	public virtual void Open(float time = 0.25f, Action callback = null, bool button_on = true, bool next_on = false, bool close_on = true)
	{
		m_ButtonGrid.gameObject.SetActive(button_on);
		if (m_NextButton)
		{
			m_NextButton.gameObject.SetActive(next_on);
			EvretecUtility.Reposition(m_ButtonGrid);
		}
		if (m_CloseButton)
		{
			m_CloseButton.gameObject.SetActive(close_on);
			if (m_CloseActivateSizeChange)
			{
				if (close_on)
				{
					m_CloseButtonParent.sizeDelta = m_CloseButtonParentSize;
				}
				else
				{
					// With Close hidden, the parent shrinks by the close button's absolute y
					// offset. For example, a size of (400, 300) with y -40 gives (400, 260).
					m_CloseButtonParent.sizeDelta = m_CloseButtonParentSize - Vector2.up * Mathf.Abs(m_CloseButtonRect.anchoredPosition.y);
				}
			}
		}
		base.Open(time, callback);
	}

	public virtual void Close(bool is_back, float time = 0.25f, Action callback = null)
	{
		// OnClose is reassigned on each call, so it carries this call's is_back value.
		OnClose = delegate
		{
			if (m_OnCloseWindow != null)
			{
				m_OnCloseWindow(is_back);
			}
		};
		Close(time, callback);
	}

	public void AddOnClose(Action action)
	{
		Action<bool> wrapper = delegate(bool is_back)
		{
			action();
		};
		// Indexer assignment means adding the same Action twice keeps only the newer wrapper in
		// the map, while both wrappers stay subscribed.
		m_OnCloseActions[action] = wrapper;
		AddOnClose(wrapper);
	}

	public void AddOnClose(Action<bool> action)
	{
		m_OnCloseWindow += action;
	}

	/// <summary>
	/// Removes the wrapper that AddOnClose(Action) registered for an equal handler.
	/// </summary>
	public void RemoveOnClose(Action action)
	{
		Action<bool> wrapper;
		if (m_OnCloseActions.TryGetValue(action, out wrapper))
		{
			m_OnCloseActions.Remove(action);
			RemoveOnClose(wrapper);
		}
	}

	public void RemoveOnClose(Action<bool> action)
	{
		m_OnCloseWindow -= action;
	}
}
