/*
 * Builds the lip sync panel: a toggle between microphone and camera input, a sensitivity slider
 * for each input, and a toggle for lip sync during expressions and poses. The sliders are filed
 * into m_MicLipsyncUI or m_CamLipsyncUI, and SwitchActiveUI shows only the group for the current
 * input. UpdateUIState pushes stored config values into the items by label. Closing the window
 * writes the config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LipSyncConfigUI : GenericUICreater
{
	private SettingUIWindow m_MyWindow;

	[SerializeField]
	private GridLayoutGroup m_Grid;

	/// <summary>
	/// Holds items shown only when lipsyncFromMic is true; m_CamLipsyncUI holds those shown only
	/// when it is false.
	/// </summary>
	private List<GameObject> m_MicLipsyncUI = new List<GameObject>();

	private List<GameObject> m_CamLipsyncUI = new List<GameObject>();

	public SettingUIWindow MyWindow
	{
		get
		{
			if (!m_MyWindow)
			{
				m_MyWindow = GetComponent<SettingUIWindow>();
			}
			return m_MyWindow;
		}
	}

	public void Init()
	{
		m_MyWindow = GetComponent<SettingUIWindow>();
		CacheItemTemplate<ItemSlider>("temp slider");
		CacheItemTemplate<ItemSelectButton>("temp select");
		CreateItems();
		m_MyWindow.OnOpen += delegate
		{
			GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("リップシンク");
		};
		m_MyWindow.AddOnClose(delegate()
		{
			MobileConfigData.config.Write();
		});
	}

	public override void CreateItems()
	{
		ItemSelectButton itemSelectButton = null;
		ItemSlider itemSlider = null;
		itemSelectButton = CreateItem<ItemSelectButton>("リップシンクの認識設定");
		itemSelectButton.textLeft.text = "音声認識";
		itemSelectButton.textRight.text = "映像認識";
		itemSelectButton.onClickIsLeft = delegate(bool isLeft)
		{
			MobileConfigData.config.lipsyncFromMic = isLeft;
			// The flag is stored first because SwitchActiveUI reads it to choose the visible
			// group.
			SwitchActiveUI();
			Maid maid = GameMain.Instance.CharacterMgr.GetMaid(0);
			// The microphone is started or stopped only if maid 0 exists and has MicLipSync set.
			if (maid && maid.MicLipSync)
			{
				if (isLeft)
				{
					maid.MicLipData.MicInput.StartMicrophone();
				}
				else
				{
					maid.MicLipData.MicInput.StopMicrophone();
				}
			}
		};
		itemSlider = CreateItem<ItemSlider>("映像の反映度");
		itemSlider.min = 0f;
		itemSlider.max = 100f;
		itemSlider.onValueChanged = delegate(float value)
		{
			MobileConfigData.config.morphfromCam = value;
		};
		m_CamLipsyncUI.Add(itemSlider.gameObject);
		itemSlider = CreateItem<ItemSlider>("音量の反映度");
		itemSlider.min = 0f;
		itemSlider.max = 100f;
		itemSlider.onValueChanged = delegate(float value)
		{
			MobileConfigData.config.micSensitivity = value;
			// Maps 0–100 linearly onto the SalsaMgr min–max range, so 50 gives their midpoint.
			// Exactly 0 sets the sensitivity to 0 rather than to the minimum.
			float rate = value / 100f;
			if (rate != 0f)
			{
				GameMain.Instance.LipSyncMgr.Variable.MicSensitivity = Mathf.Lerp(SalsaMgr.SensitivityMin, SalsaMgr.SensitivityMax, rate);
			}
			else
			{
				GameMain.Instance.LipSyncMgr.Variable.MicSensitivity = 0f;
			}
		};
		m_MicLipsyncUI.Add(itemSlider.gameObject);
		itemSelectButton = CreateItem<ItemSelectButton>("表情、ポーズ再生中のリップシンク");
		itemSelectButton.textLeft.text = "有効";
		itemSelectButton.textRight.text = "無効";
		itemSelectButton.onClickIsLeft = delegate(bool isLeft)
		{
			MobileConfigData.config.forceLipSync = isLeft;
			// Enabling sets DoLipSync to true, while disabling leaves DoLipSync as it is.
			if (isLeft)
			{
				GameMain.Instance.LipSyncMgr.DoLipSync = true;
			}
		};
		UpdateUIState();
	}

	private void SwitchActiveUI()
	{
		foreach (GameObject item in m_MicLipsyncUI)
		{
			item.SetActive(MobileConfigData.config.lipsyncFromMic);
		}
		foreach (GameObject item in m_CamLipsyncUI)
		{
			item.SetActive(!MobileConfigData.config.lipsyncFromMic);
		}
		EvretecUtility.Reposition(m_Grid);
	}

	public override void UpdateUIState()
	{
		// These labels must match the ones passed to CreateItem exactly.
		SetItemValue("リップシンクの認識設定", MobileConfigData.config.lipsyncFromMic);
		SetItemValue("映像の反映度", MobileConfigData.config.morphfromCam);
		SetItemValue("音量の反映度", MobileConfigData.config.micSensitivity);
		SetItemValue("表情、ポーズ再生中のリップシンク", MobileConfigData.config.forceLipSync);
	}

	public void Open()
	{
		m_MyWindow.Open();
	}
}
