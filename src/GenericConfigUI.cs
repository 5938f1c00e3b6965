/*
 * Builds the general settings panel for volume, resolution, anti-aliasing, bloom, shadow quality
 * and touch layout, and each control writes to MobileConfigData.config and applies its effect at
 * once. Init records the screen resolution first, because the resolution handler divides that
 * saved size rather than the current one. The three-way buttons for anti-aliasing and shadows map
 * button index to enum value as 2 - index. The config is written when the window closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GenericConfigUI : GenericUICreater
{
	public const float DEFAULT_BLOOM_VAL = 2.85f;

	private SettingUIWindow m_MyWindow;

	[SerializeField]
	private GridLayoutGroup m_Grid;

	/// <summary>
	/// Filled in Init and used as the base size for every later resolution change.
	/// </summary>
	private Size<int> m_DefaultScreenSize = default(Size<int>);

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

	public Button BackButton => MyWindow.BackButton;

	public void Init()
	{
		m_MyWindow = GetComponent<SettingUIWindow>();
		// Read before CreateItems, so the size is stored before any resolution handler can use it.
		m_DefaultScreenSize.width = Screen.currentResolution.width;
		m_DefaultScreenSize.height = Screen.currentResolution.height;
		CacheItemTemplate<ItemSlider>("temp slider");
		CacheItemTemplate<SwitchButton>("temp switch");
		CacheItemTemplate<TripleSelectButton>("temp select");
		CacheItemTemplate<QuattroSelectButton>("temp select4");
		CreateItems();
		m_MyWindow.OnOpen += delegate
		{
			GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("設定");
		};
		m_MyWindow.AddOnClose(delegate()
		{
			MobileConfigData.config.Write();
		});
	}

	public override void CreateItems()
	{
		MobileConfigData.MobileConfig config = MobileConfigData.config;
		ItemSlider itemSlider = CreateItem<ItemSlider>("音量");
		itemSlider.min = 0f;
		itemSlider.max = 100f;
		// One slider sets both the BGM and SE config values. The sound manager receives the 0–100
		// value scaled to 0–1, so 75 becomes 0.75.
		itemSlider.onValueChanged = delegate(float value)
		{
			config.bgmVolume = value;
			config.seVolume = value;
			GameMain.Instance.SoundMgr.SetVolumeBGM(value / 100f);
			GameMain.Instance.SoundMgr.VolumeUpdate();
		};
		itemSlider.Set(config.bgmVolume);
		TripleSelectButton tripleSelectButton = CreateItem<TripleSelectButton>("解像度");
		tripleSelectButton.onClickButton = delegate(int index)
		{
			config.screenRate = index;
			// screenRate 0, 1 or 2 divides the saved size by 1, 2 or 3. For example, 1920x1080 at
			// index 1 becomes 960x540, and integer division drops any remainder.
			int width = m_DefaultScreenSize.width / (config.screenRate + 1);
			int height = m_DefaultScreenSize.height / (config.screenRate + 1);
			Screen.SetResolution(width, height, fullscreen: true);
		};
		tripleSelectButton.Set(config.screenRate);
		tripleSelectButton = CreateItem<TripleSelectButton>("アンチエイリアス");
		tripleSelectButton.onClickButton = delegate(int index)
		{
			// Index 0 maps to enum value 2 and index 2 maps to 0. Set below applies the same 2 -
			// value mapping, so the highlighted button matches the stored type.
			CMSystem.AntiAliasType antiAlias = (CMSystem.AntiAliasType)(2 - index);
			config.antiAlias = antiAlias;
			GameMain.Instance.CMSystem.Antialias = antiAlias;
			GameMain.Instance.CMSystem.ConfigScreenApply(immediate: true);
		};
		tripleSelectButton.Set(2 - (int)config.antiAlias);
		itemSlider = CreateItem<ItemSlider>("ブルーム");
		itemSlider.min = 0f;
		itemSlider.max = 100f;
		itemSlider.onValueChanged = delegate(float value)
		{
			config.bloom = value;
			// Any nonzero value turns bloom on, with the strength floored, so 42.7 gives 42. A
			// value of exactly 0 switches bloom off.
			GameMain.Instance.CMSystem.Bloom = (value != 0f);
			GameMain.Instance.CMSystem.BloomValue = Mathf.FloorToInt(value);
		};
		itemSlider.Set(config.bloom);
		tripleSelectButton = CreateItem<TripleSelectButton>("グラフィッククオリティ ");
		tripleSelectButton.onClickButton = delegate(int index)
		{
			// Uses the same reversed mapping as anti-aliasing: index 1 stays 1, while 0 and 2
			// swap.
			CMSystem.ShadowQualityType shadowQuality = (CMSystem.ShadowQualityType)(2 - index);
			config.shadowQuality = shadowQuality;
			GameMain.Instance.CMSystem.ShadowQuality = shadowQuality;
			GameMain.Instance.CMSystem.ConfigScreenApply(immediate: true);
		};
		tripleSelectButton.Set(2 - (int)config.shadowQuality);
		// When UTY.IsIphoneX() is false, tracking accuracy is forced to Low every time items are
		// built, overwriting any stored value.
		if (!UTY.IsIphoneX())
		{
			config.trackingAccuracy = CMDlibFaceTracking.TrackingAccuracy.Low;
		}
		QuattroSelectButton operateButtons = CreateItem<QuattroSelectButton>("フリックとカメラの操作設定");
		// The index is cast straight to OperateType, so button order must match the enum order.
		operateButtons.onClickButton = delegate(int index)
		{
			config.flickOperate = (FlickShortcut.OperateType)index;
			if (FlickShortcut.Instance)
			{
				FlickShortcut.Instance.ApplyFlickOperate();
			}
			// The description text is optional. When present it is rewritten for the chosen
			// layout, and a value outside the four cases leaves it unchanged.
			if (operateButtons.descriptText)
			{
				switch (config.flickOperate)
				{
				case FlickShortcut.OperateType.Flick_BG:
					operateButtons.descriptText.text = "画面上半分がフリック、下半分がカメラ";
					break;
				case FlickShortcut.OperateType.BG_Flick:
					operateButtons.descriptText.text = "画面上半分がカメラ、下半分がフリック";
					break;
				case FlickShortcut.OperateType.All_Flick:
					operateButtons.descriptText.text = "画面全てがフリック";
					break;
				case FlickShortcut.OperateType.All_BG:
					operateButtons.descriptText.text = "画面全てがカメラ";
					break;
				}
			}
		};
		operateButtons.Set((int)config.flickOperate);
	}

	public void Open()
	{
		m_MyWindow.Open();
	}
}
