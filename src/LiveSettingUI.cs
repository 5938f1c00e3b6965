/*
 * Runs the setup before a live performance as four steps in a fixed order: character, background,
 * lip-sync test and shortcut view. Each step is shown in a window owned by the settings manager.
 * The Next and Back buttons of all four windows share this menu's handlers, which move m_CurPhase
 * and then close the old step's window and open the new one. Lip sync is switched on for the test
 * step and off on leaving it, and the last step fades out and loads the live scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LiveSettingUI : MainMenu.MenuUI
{
	private void Start()
	{
		this.m_PhaseWindowPair.Add(LiveSettingUI.SettingPhase.CharaSelect, GameMain.Instance.SettingUIMgr.MaidSelectWindow);
		this.m_PhaseWindowPair.Add(LiveSettingUI.SettingPhase.BgSelect, GameMain.Instance.SettingUIMgr.BgSelectWindow);
		this.m_PhaseWindowPair.Add(LiveSettingUI.SettingPhase.LipsyncTest, GameMain.Instance.SettingUIMgr.LipsyncConfig.MyWindow);
		
		//# ショートカット表示
		this.m_PhaseWindowPair.Add(LiveSettingUI.SettingPhase.CheckShortCut, GameMain.Instance.SettingUIMgr.ShortcutSet);
		
		// Reopening the menu shows the window of the step it was left at.
		this.OnOpen += delegate
		{
			if (this.m_PhaseWindowPair.ContainsKey(this.m_CurPhase))
			{
				this.m_PhaseWindowPair[this.m_CurPhase].Open(0.25f, null, true, true, false);
			}
		};
		
		foreach (SettingUIWindow settingUIWindow in this.m_PhaseWindowPair.Values)
		{
			settingUIWindow.NextButton.onClick.AddListener(this.OnClickNextButton);
			settingUIWindow.BackButton.onClick.AddListener(this.OnClickBackButton);
		}
		
		// The menu starts hidden until it is opened.
		base.Close(0.25f, null);
	}

	private void OnDestroy()
	{
		foreach (SettingUIWindow settingUIWindow in this.m_PhaseWindowPair.Values)
		{
			// Unity's null check skips windows that are already destroyed.
			if (settingUIWindow)
			{
				settingUIWindow.NextButton.onClick.RemoveListener(this.OnClickNextButton);
				settingUIWindow.BackButton.onClick.RemoveListener(this.OnClickBackButton);
			}
		}
	}

	private void OnClickNextButton()
	{
		// All four windows call here, so clicks are ignored while this menu is inactive, for
		// instance after the closing fade has hidden it.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		
		LiveSettingUI.SettingPhase curPhase = this.m_CurPhase;
		switch (this.m_CurPhase)
		{
			case LiveSettingUI.SettingPhase.CharaSelect:
				{
					// 次はお背景選択画面
					this.m_CurPhase = LiveSettingUI.SettingPhase.BgSelect;
					break;
				}
			case LiveSettingUI.SettingPhase.BgSelect:
				{
					// リップシンク未許可の時
					bool usableCam = GameMain.Instance.LipSyncMgr.UsableCam;
					bool usableMic = GameMain.Instance.LipSyncMgr.UsableMic;
					// If either device is unusable, the phase stays where it is and the only way
					// on is the dialog, whose OK quits the app.
					if (!usableCam || !usableMic)
					{
						string msg = string.Empty;
						
						// マイクとカメラへのアクセスが許可されてません。\nアプリを終了します。
						if (!usableCam && !usableMic)
						{
							msg = "マイクとカメラへのアクセスが許可されてません。\nアプリを終了します。";
						}
						// カメラへのアクセスが許可されてません。\nアプリを終了します。
						else if (!usableCam)
						{
							msg = "カメラへのアクセスが許可されてません。\nアプリを終了します。";
						}
						// マイクへのアクセスが許可されてません。\nアプリを終了します。
						else if (!usableMic)
						{
							msg = "マイクへのアクセスが許可されてません。\nアプリを終了します。";
						}
						uGUISystemDialog.OpenOK(msg, Application.Quit);
					}
					// 遊べる
					else
					{
						// 次はチェック画面
						this.m_CurPhase = LiveSettingUI.SettingPhase.LipsyncTest;
						GameMain.Instance.LipSyncMgr.SetLipSync(0, true);
					}
					break;
				}
			case LiveSettingUI.SettingPhase.LipsyncTest:
				{
					// 次はショートカット表示
					this.m_CurPhase = LiveSettingUI.SettingPhase.CheckShortCut;
					GameMain.Instance.LipSyncMgr.SetLipSync(0, false);
					break;
				}
			case LiveSettingUI.SettingPhase.CheckShortCut:
				{
					// 演奏開始
					CameraMain.dgOnCompleteFade dgOnCompleteFade = delegate()
					{
						base.gameObject.SetActive(false);
						this.m_PhaseWindowPair[LiveSettingUI.SettingPhase.LipsyncTest].Close(0.25f, null);
						GameMain.Instance.LipSyncMgr.SetLipSync(0, false);
						SceneManager.LoadScene("SceneLive");
					};
					GameMain.Instance.MainCamera.FadeOut(0.5f, false, dgOnCompleteFade, true, default(Color));
					break;
				}
		}
		// Windows are swapped only when the phase really changed.
		if (this.m_CurPhase != curPhase)
		{
			if (this.m_PhaseWindowPair.ContainsKey(curPhase))
			{
				this.m_PhaseWindowPair[curPhase].Close(0.25f, null);
			}
			if (this.m_PhaseWindowPair.ContainsKey(this.m_CurPhase))
			{
				this.m_PhaseWindowPair[this.m_CurPhase].Open(0.25f, null, true, true, false);
			}
		}
	}

	protected override void OnClickBackButton()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		
		LiveSettingUI.SettingPhase curPhase = this.m_CurPhase;
		switch (this.m_CurPhase)
		{
			//  最初に戻る
			case LiveSettingUI.SettingPhase.CharaSelect:
			{
				// Leaving from the first step closes the whole menu through the base handler,
				// along with this step's window. The phase is unchanged, so no window opens.
				base.OnClickBackButton();
				this.m_PhaseWindowPair[curPhase].Close(0.25f, null);
				break;
			}
			//  お背景から戻る
			case LiveSettingUI.SettingPhase.BgSelect:
			{
				this.m_CurPhase = LiveSettingUI.SettingPhase.CharaSelect;
				break;
			}
			//  ガイドから戻る
			case LiveSettingUI.SettingPhase.LipsyncTest:
			{
				// Mirrors Next: leaving the test turns lip sync off, and coming back into it turns
				// it on.
				GameMain.Instance.LipSyncMgr.SetLipSync(0, false);
				this.m_CurPhase = LiveSettingUI.SettingPhase.BgSelect;
				break;
			}
			case LiveSettingUI.SettingPhase.CheckShortCut:
			{
				GameMain.Instance.LipSyncMgr.SetLipSync(0, true);
				this.m_CurPhase = LiveSettingUI.SettingPhase.LipsyncTest;
				break;
			}
		}
		if (this.m_CurPhase != curPhase)
		{
			if (this.m_PhaseWindowPair.ContainsKey(curPhase))
			{
				this.m_PhaseWindowPair[curPhase].Close(0.25f, null);
			}
			if (this.m_PhaseWindowPair.ContainsKey(this.m_CurPhase))
			{
				this.m_PhaseWindowPair[this.m_CurPhase].Open(0.25f, null, true, true, false);
			}
		}
	}

	private void OnClickCloseButton()
	{
		this.m_CurPhase = LiveSettingUI.SettingPhase.CharaSelect;
		base.Close(0.25f, null);
	}

	private Dictionary<LiveSettingUI.SettingPhase, SettingUIWindow> m_PhaseWindowPair = new Dictionary<LiveSettingUI.SettingPhase, SettingUIWindow>();

	/// <summary>
	/// Starts at CharaSelect, the enum's first member.
	/// </summary>
	private LiveSettingUI.SettingPhase m_CurPhase;

	private enum SettingPhase
	{
		CharaSelect,
		BgSelect,
		LipsyncTest,
		CheckShortCut,
	}
}
