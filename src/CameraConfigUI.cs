/*
 * Builds the camera settings panel: Init caches the select-button and slider templates, then
 * CreateItems adds one control per setting, each bound to a field of the shared
 * MobileConfigData.config. Which items appear depends on UTY.IsIphoneX(). When it returns false,
 * two gyro toggles are added, and each handler reads the other's flag to decide whether to reset
 * the camera or apply the angle limit. Otherwise a single gyro toggle and two tracking sliders are
 * added. Handlers touch the live camera only while a SceneLive instance exists, and closing the
 * window writes the config.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CameraConfigUI : GenericUICreater
{
	private SettingUIWindow m_MyWindow;

	[SerializeField]
	private GridLayoutGroup m_Grid;

	private bool m_BackSensor;

	private ItemSelectButton m_GyroBgButtons;

	/// <summary>
	/// Looks up the SettingUIWindow on first use, so it also works before Init has run.
	/// </summary>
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
		// Templates are cached before CreateItems, which creates items of these two types.
		CacheItemTemplate<ItemSelectButton>("temp select");
		CacheItemTemplate<ItemSlider>("temp slider");
		CreateItems();
		m_MyWindow.OnOpen += delegate
		{
			GameMain.Instance.SettingUIMgr.HelpWindow.OpenForFirstTime("カメラ");
		};
		// The handlers below only change the in-memory config, so this write on close is what
		// persists them.
		m_MyWindow.AddOnClose(delegate()
		{
			MobileConfigData.config.Write();
		});
	}

	public void Open()
	{
		m_MyWindow.Open();
	}

	public override void CreateItems()
	{
		MobileConfigData.MobileConfig config = MobileConfigData.config;
		ItemSelectButton itemSelectButton = null;
		itemSelectButton = CreateItem<ItemSelectButton>("カメラ目線");
		itemSelectButton.textLeft.text = "有効";
		itemSelectButton.textRight.text = "無効";
		// The eye mode is applied to maid 0 only while a live scene exists; otherwise just the
		// flag is stored.
		itemSelectButton.onClickIsLeft = delegate(bool isLeft)
		{
			config.isEyeToCam = isLeft;
			if (CMCastScenebase<SceneLive>.Instance)
			{
				GameMain.Instance.CharacterMgr.GetMaid(0).EyeToCamera(isLeft ? Maid.EyeMoveType.目と顔を向ける : Maid.EyeMoveType.無視する, 0.8f);
			}
		};
		itemSelectButton.Set(config.isEyeToCam);
		if (!UTY.IsIphoneX())
		{
			ItemSelectButton charaGyroButton = CreateItem<ItemSelectButton>("ジャイロカメラ(3Dモデル)");
			charaGyroButton.textLeft.text = "有効";
			charaGyroButton.textRight.text = "無効";
			charaGyroButton.onClickIsLeft = delegate(bool isLeft)
			{
				config.charaTracking = isLeft;
				if (CMCastScenebase<SceneLive>.Instance)
				{
					// Tap reset is on only when both model tracking and the background sensor are
					// off. For example, turning model tracking off while useSensor is true keeps
					// tap reset off and applies the angle limit instead of resetting.
					GameMain.Instance.MainCamera.TapCamResetOn = (!isLeft && !config.useSensor);
					if (!isLeft && !config.useSensor)
					{
						CMCastScenebase<SceneLive>.Instance.ResetAngleLimit();
						GameMain.Instance.MainCamera.ResetCamera();
					}
					else
					{
						CMCastScenebase<SceneLive>.Instance.ApplyAngleLimit();
					}
				}
			};
			charaGyroButton.Set(config.charaTracking);
			m_GyroBgButtons = CreateItem<ItemSelectButton>("ジャイロカメラ(背景)");
			m_GyroBgButtons.textLeft.text = "有効";
			m_GyroBgButtons.textRight.text = "無効";
			m_GyroBgButtons.onClickIsLeft = delegate(bool isLeft)
			{
				config.useSensor = isLeft;
				if (CMCastScenebase<SceneLive>.Instance)
				{
					GameMain.Instance.MainCamera.SetControl(!isLeft);
					GameMain.Instance.MainCamera.TapCamResetOn = (!isLeft && !config.charaTracking);
					// Turning the sensor off fully resets the camera if model tracking is also
					// off; if model tracking stays on, the camera returns directly to
					// camMoveSupport.saveAngle.
					if (!isLeft)
					{
						if (!config.charaTracking)
						{
							CMCastScenebase<SceneLive>.Instance.ResetAngleLimit();
							GameMain.Instance.MainCamera.ResetCamera();
						}
						else
						{
							GameMain.Instance.MainCamera.SetAroundAngle(GameMain.Instance.MainCamera.UOCamera.camMoveSupport.saveAngle, forceDirect: true);
						}
					}
					else
					{
						CMCastScenebase<SceneLive>.Instance.ApplyAngleLimit();
					}
				}
			};
			m_GyroBgButtons.Set(config.useSensor);
		}
		else
		{
			itemSelectButton = CreateItem<ItemSelectButton>("ジャイロカメラ");
			itemSelectButton.textLeft.text = "有効";
			itemSelectButton.textRight.text = "無効";
			itemSelectButton.onClickIsLeft = delegate(bool isLeft)
			{
				config.useSensor = isLeft;
				if (CMCastScenebase<SceneLive>.Instance)
				{
					GameMain.Instance.MainCamera.SetControl(!isLeft);
					// On this branch one toggle drives useSensor alone, so tap reset is simply its
					// inverse.
					GameMain.Instance.MainCamera.TapCamResetOn = !isLeft;
					if (!isLeft)
					{
						GameMain.Instance.MainCamera.ResetCamera();
					}
					// A camera-type background is reapplied after the sensor flag changes.
					if (LiveBgData.curBg.bgType == LiveBgData.BgType.BgCamera)
					{
						LiveBgData.curBg.Apply();
					}
				}
			};
			itemSelectButton.Set(config.useSensor);
			ItemSlider itemSlider = CreateItem<ItemSlider>("３Dモデルの距離調整");
			// The signed offset runs from -0.1 to 0.1 and is shown with two digits.
			itemSlider.min = -0.1f;
			itemSlider.max = 0.1f;
			itemSlider.EnableDigit = 2;
			itemSlider.Over0Mark = true;
			itemSlider.onValueChanged = delegate(float value)
			{
				config.arTrackingOffset = value;
			};
			itemSlider.Set(config.arTrackingOffset);
			itemSlider = CreateItem<ItemSlider>("フェイス角度補正");
			itemSlider.min = 0f;
			itemSlider.max = 1f;
			itemSlider.EnableDigit = 1;
			itemSlider.onValueChanged = delegate(float value)
			{
				config.arFaceCorrect = value;
			};
			itemSlider.Set(config.arFaceCorrect);
		}
		// Runs after all items exist, then records the close button parent's grown size, which
		// SettingUIWindow.Open restores later.
		uGUIContentSizeChanger sizeChanger = m_Grid.GetComponent<uGUIContentSizeChanger>();
		sizeChanger.SizeChange();
		MyWindow.UpdateCloseButtonParentSize();
	}
}
