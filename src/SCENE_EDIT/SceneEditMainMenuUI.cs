/*
 * Runs the main scene-edit menu: save-and-exit, a view mode, and toggles for the option,
 * background, pose and customize panels. All four toggle handlers follow one pattern: leave view
 * mode first if it is on, then close the target panel if it is open or fading in, else open it.
 * View mode frames the body, hides the edit window and dims this panel to half alpha, and
 * ViewRelease reverses that. Exit-and-save chains yes/no dialogs, and every path that leaves fades
 * the main camera out before loading the main scene.
 */
using UnityEngine;
using rentara;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	public class SceneEditMainMenuUI : rentara.FadePanelBase
	{
		// =========================================================
		// ==== This Class => " SceneEditMainMenuUI "  =============
		// =========================================================
		//
		// Path : Buttons
		//
		// {  GameMain-GameObject }
		//		'SceneEditMainMenuUI' Component
		//
		// -> { Buttons/ExitAndSave GameObject }
		//		'Button'			Component
		//
		//	  { Buttons/Option GameObject }
		//		'Button'			Component
		//
		//    { Buttons/View GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Bg GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Pose GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Customize GameObject }
		//		'Button'			Component
		//
		// <=
		// =========================================================

		[Header("Path : Buttons/ExitAndSave")]
		[SerializeField]
		private Button				m_buttonExitAndSave					= null;
		private const string		ButtonExitAndSaveFindPath			= "Buttons/ExitAndSave";

		[Header("Path : Buttons/Option")]
		[SerializeField]
		private Button				m_buttonOption						= null;
		private const string		ButtonOptionFindPath				= "Buttons/Option";

		[Header("Path : Buttons/View")]
		[SerializeField]
		private Button				m_buttonView						= null;
		private const string		ButtonViewFindPath					= "Buttons/View";

		[Header("Path : Buttons/Bg")]
		[SerializeField]
		private Button				m_buttonBg							= null;
		private const string		ButtonBgFindPath					= "Buttons/Bg";

		[Header("Path : Buttons/Pose")]
		[SerializeField]
		private Button				m_buttonPose						= null;
		private const string		ButtonPoseFindPath					= "Buttons/Pose";

		[Header("Path : Buttons/Customize")]
		[SerializeField]
		private Button				m_buttonCustomize					= null;
		private const string		ButtonCustomizeFindPath				= "Buttons/Customize";


		/// <summary>
		/// True from OnClickView entering view mode until ViewRelease runs. Only this class changes
		/// it, since the public property has no setter.
		/// </summary>
		private bool m_isViewMode = false;
		public	bool IsViewMode { get { return this.m_isViewMode; } }


		#region Awake()
		protected override void Awake()
		{
			base.Awake();

			this.m_buttonExitAndSave.onClick.AddListener(this.OnClickExitAndSave);
			this.m_buttonOption.onClick.AddListener(this.OnClickOption);
			this.m_buttonView.onClick.AddListener(this.OnClickView);
			this.m_buttonBg.onClick.AddListener(this.OnClickBg);
			this.m_buttonPose.onClick.AddListener(this.OnClickPose);
			this.m_buttonCustomize.onClick.AddListener(this.OnClickCustomize);
		}
		#endregion
		#region OnClickExitAndSave()
		private void OnClickExitAndSave()
		{
			try
			{
				// The name read sits inside the try, so if it or the first dialog throws, the user
				// gets the failure dialog in the catch instead of the error escaping the click.
				string	lastName	= SceneEdit.Instance.EditMaid.Status.m_lastName;
				string	firstName	= SceneEdit.Instance.EditMaid.Status.m_firstName;

				// Auto-fade is turned off while the dialogs are up. Each 'No' path that stays in
				// the editor turns it back on; the paths that leave the scene do not.
				SceneEdit.Instance.UIAutoFade.SetEnable(false);

				uGUISystemDialog.OpenYesNo(lastName + " " + firstName + " の\n変更を保存しますか？",
					() =>
					{
						uGUISystemDialog.Close();

						// The save runs only after 'Yes'. A second dialog then offers to go back
						// to the main screen or stay.
						GameMain.Instance.CharacterMgr.SaveMaidDataByGuid(SceneEdit.GUID, SceneEdit.Instance.EditMaid);

						uGUISystemDialog.OpenYesNo("変更を保存しました。\nメイン画面へ戻りますか？",
							() =>
							{
								uGUISystemDialog.Close();
								// A 0.5 second fade-out whose completion callback loads SceneMain.
								GameMain.Instance.MainCamera.FadeOut(0.5f, false, delegate () { GameMain.Instance.LoadScene("SceneMain"); }, true);
							},
							() =>
							{
								uGUISystemDialog.Close();
								SceneEdit.Instance.UIAutoFade.SetEnable(true);
							});
					},
					() =>
					{
						uGUISystemDialog.Close();

						uGUISystemDialog.OpenYesNo("変更を保存せずにメイン画面へ戻りますか？",
							() =>
							{
								uGUISystemDialog.Close();
								GameMain.Instance.MainCamera.FadeOut(0.5f, false, delegate () { GameMain.Instance.LoadScene("SceneMain"); }, true);
							},
							() =>
							{
								uGUISystemDialog.Close();
								SceneEdit.Instance.UIAutoFade.SetEnable(true);
							});
					});
			}
			catch
			{
				// Shown when reading the names or opening the first dialog throws. It still lets
				// the user leave or stay.
				uGUISystemDialog.OpenYesNo("保存の処理に失敗しました...\nメイン画面へ戻りますか？",
					() =>
					{
						uGUISystemDialog.Close();
						GameMain.Instance.MainCamera.FadeOut(0.5f, false, delegate () { GameMain.Instance.LoadScene("SceneMain"); }, true);
					},
					() =>
					{
						uGUISystemDialog.Close();
						SceneEdit.Instance.UIAutoFade.SetEnable(true);
					});
			}
		}
		#endregion
		#region OnClickOption()
		private void OnClickOption()
		{
			// In view mode, ViewRelease first reopens the edit window and restores alpha. The
			// option panel is then closed at once with CloseFast before the toggle below decides
			// by its state.
			if (this.m_isViewMode)
			{
				this.ViewRelease();
				SceneEdit.Instance.OptionMenuUI.CloseFast();
			}

			// OpenFade counts as open, so a click during the fade-in closes the panel instead of
			// opening it again.
			if (SceneEdit.Instance.OptionMenuUI.State.EqualsOr(PanelState.Open, PanelState.OpenFade))
			{
				SceneEdit.Instance.OptionMenuUI.Close();
			}
			else
			{
				SceneEdit.Instance.OptionMenuUI.Open();
			}
		}
		#endregion
		#region OnClickView()
		private void OnClickView()
		{
			if (this.m_isViewMode)
			{
				this.ViewRelease();
			}
			else
			{
				// Enters view mode: the camera is aimed with LookToBody, given 0.5 and a bone
				// name, the edit window is hidden, and the menu is dimmed to 0.5 alpha.
				SceneEdit.Instance.LookToBody(0.5f, "Bip01 Pelvis");
				SceneEdit.Instance.EditWindow.Close();

				this.Alpha = 0.5f;
				this.m_isViewMode = true;
			}
		}
		#endregion
		#region ViewRelease
		/// <summary>
		/// Undoes OnClickView by reopening the edit window and restoring full alpha. The toggle
		/// handlers call it first, so opening any panel from view mode also ends view mode.
		/// </summary>
		private void ViewRelease()
		{
			SceneEdit.Instance.EditWindow.Open();

			this.Alpha = 1f;
			this.m_isViewMode = false;
		}
		#endregion
		#region OnClickBg()
		private void OnClickBg()
		{
			if (this.m_isViewMode)
			{
				this.ViewRelease();
				SceneEdit.Instance.BgWindow.CloseFast();
			}

			if (SceneEdit.Instance.BgWindow.State.EqualsOr(PanelState.Open, PanelState.OpenFade))
			{
				SceneEdit.Instance.BgWindow.Close();
			}
			else
			{
				SceneEdit.Instance.BgWindow.Open();
			}
		}
		#endregion
		#region OnClickPose()
		private void OnClickPose()
		{
			if (this.m_isViewMode)
			{
				this.ViewRelease();
				SceneEdit.Instance.PoseWindow.CloseFast();
			}

			if (SceneEdit.Instance.PoseWindow.State.EqualsOr(PanelState.Open, PanelState.OpenFade))
			{
				SceneEdit.Instance.PoseWindow.Close();
			}
			else
			{
				SceneEdit.Instance.PoseWindow.Open();
			}
		}
		#endregion
		#region OnClickCustomize()
		private void OnClickCustomize()
		{
			// Same pattern as the other toggles, applied to the customize menu.
			if (this.m_isViewMode)
			{
				this.ViewRelease();
				SceneEdit.Instance.EditMenuUI.CloseFast();
			}

			if (SceneEdit.Instance.EditMenuUI.State.EqualsOr(PanelState.Open, PanelState.OpenFade))
			{
				SceneEdit.Instance.EditMenuUI.Close();
			}
			else
			{
				SceneEdit.Instance.EditMenuUI.Open();
			}
		}
		#endregion
	}
}
