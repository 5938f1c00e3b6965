/*
 * Window that lists every license text found under the Resources License folder; it is built once
 * in Awake and then hidden at once. Back and close both close it over 0.25 s, and OnCloseWindow is
 * told whether back was used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using rentara;

public class LicenseUI : MainMenu.MenuUI
{
	public Button closeButton
	{
		get
		{
			return this.m_CloseButton;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Drops the listener that the base Awake added, so back reports is_back instead of running
		// the base back handling.
		this.m_BackButton.onClick.RemoveAllListeners();
		this.m_BackButton.onClick.AddListener(delegate
		{
			this.Close(true, 0.25f, null);
		});
		
		this.m_CloseButton.onClick.AddListener(delegate
		{
			this.Close(false, 0.25f, null);
		});
		
		this.CreateView();
		
		base.Close(0f, null);
	}

	public virtual void Close(bool is_back, float time = 0.25f, Action callback = null)
	{
		// Replaced on each call, so only the latest is_back reaches OnCloseWindow.
		this.OnClose = delegate
		{
			if (this.OnCloseWindow != null)
			{
				this.OnCloseWindow(is_back);
			}
		};
		
		this.Close(time, callback);
	}

	private void CreateView()
	{
		if (this.m_scrollView == null || this.m_textPrefab == null)
		{
			return;
		}
		
		this.m_scrollView.content.DestroyAllChild();
		// 1 is the top of the scroll range.
		this.m_scrollView.verticalNormalizedPosition = 1f;
		
		TextAsset[] licenseTexts = Resources.LoadAll<TextAsset>("License");
		foreach (TextAsset textAsset in licenseTexts)
		{
			GameObject textObject = UnityEngine.Object.Instantiate<GameObject>(this.m_textPrefab, this.m_scrollView.content);
			textObject.name = textAsset.name;
			
			Text label = textObject.GetComponent<Text>();
			label.text = textAsset.text;
		}
	}

	[SerializeField]
	private ScrollRect m_scrollView;

	[SerializeField]
	private GameObject m_textPrefab;

	[SerializeField]
	private Button m_CloseButton;

	public Action<bool> OnCloseWindow;
}
