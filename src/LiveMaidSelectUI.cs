/*
 * Window for choosing the character used in the live. It lists saved characters through
 * m_MaidView, and a selection records the GUID in LiveMgr and shows the name and thumbnail. On
 * Init and on every open, it clicks the entry matching liveData.DataGUID, or the first entry when
 * no character is set yet. A click that changes the character outside the edit scene loads it onto
 * the maid behind a fade and locks the list until the fade-in ends. Live data is saved on close.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LiveMaidSelectUI : SettingUIWindow
{
	[SerializeField]
	private MaidView m_MaidView;

	[SerializeField]
	private MaidViewContentData m_CurSelectUI;

	[SerializeField]
	private Text m_noCharacterMessage;

	/// <summary>
	/// Stays true until the first OnMaidSelect call, so the selection made during Init only updates
	/// the labels and never loads a character.
	/// </summary>
	private bool m_InitCall = true;

	public void Init()
	{
		m_MaidView.MaidClickAction += OnMaidSelect;
		m_MaidView.LoadMaidSaveData();
		if (m_MaidView.MaidViewList.Count > 0)
		{
			if (!GameMain.Instance.LiveMgr.liveData.MaidDataExist)
			{
				m_MaidView.MaidViewList[0].MyButton.onClick.Invoke();
			}
			else
			{
				int index = m_MaidView.MaidDataList.FindIndex((CharacterMgr.MaidFileData data) => data.guid == GameMain.Instance.LiveMgr.liveData.DataGUID);
				m_MaidView.MaidViewList[index].MyButton.onClick.Invoke();
			}
		}
		OnOpen += delegate
		{
			GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("プリセット");
		};
		OnOpen += OpenWindow;
		AddOnClose(GameMain.Instance.LiveMgr.Save);
		OnOpen += delegate
		{
			m_MaidView.CanvasGroup.interactable = true;
		};
		// Awake is called by hand so the window setup runs now; SettingUIWindow.Awake ignores any
		// later call.
		Awake();
	}

	private void OpenWindow()
	{
		m_MaidView.LoadMaidSaveData();
		if (m_MaidView.MaidViewList.Count > 0)
		{
			m_CurSelectUI.gameObject.SetActive(value: true);
			m_noCharacterMessage.gameObject.SetActive(value: false);
			// Next is enabled only when there is at least one character to pick.
			m_NextButton.interactable = true;
			if (!GameMain.Instance.LiveMgr.liveData.MaidDataExist)
			{
				m_MaidView.MaidViewList[0].MyButton.onClick.Invoke();
			}
			else
			{
				int index = m_MaidView.MaidDataList.FindIndex((CharacterMgr.MaidFileData data) => data.guid == GameMain.Instance.LiveMgr.liveData.DataGUID);
				m_MaidView.MaidViewList[index].MyButton.onClick.Invoke();
			}
		}
		else
		{
			m_CurSelectUI.gameObject.SetActive(value: false);
			m_noCharacterMessage.gameObject.SetActive(value: true);
			m_NextButton.interactable = false;
		}
	}

	private void OnMaidSelect(Maid maid, CharacterMgr.MaidFileData fileData)
	{
		// The previous GUID is read before SetMaidData replaces it, so the comparison below
		// detects a real change.
		string dataGUID = GameMain.Instance.LiveMgr.liveData.DataGUID;
		GameMain.Instance.LiveMgr.SetMaidData(fileData.guid);
		m_CurSelectUI.NameLabel.text = fileData.status.m_lastName + " " + fileData.status.m_firstName;
		m_CurSelectUI.Thumb.texture = fileData.preset.texThum;
		// Loads only when no SceneEdit instance exists, the GUID changed and this is not the first
		// call. The list stays non-interactable from the load until FadeIn's callback.
		if (!SceneEdit.Instance && dataGUID != fileData.guid && !m_InitCall)
		{
			m_MaidView.CanvasGroup.interactable = false;
			GameMain.Instance.CharacterMgr.MaidFileLoad(fileData, maid);
			GameMain.Instance.MainCamera.FadeOut(0f);
			StartCoroutine(EvretecUtility.CharaLoadWait(delegate
			{
				GameMain.Instance.MainCamera.FadeIn(0.5f, is_recon_afterimage: false, delegate
				{
					m_MaidView.CanvasGroup.interactable = true;
				});
			}));
		}
		m_InitCall = false;
	}
}
