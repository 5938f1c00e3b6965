/*
 * Handles the option panel. Two buttons flip SceneEdit's eye-to-camera and auto-camera flags and
 * show each state by button alpha; a third opens the game's generic config. Opening this panel
 * closes the background, pose and customize panels and syncs both alphas from the current flags. A
 * close callback, registered on the config window in Start and removed in OnDestroy, reopens the
 * main menu and edit window that OnClickConfig hid.
 */
using UnityEngine;
using rentara;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	public class SceneEditOptionMenuUI : rentara.FadePanelBase
	{
		// =========================================================
		// ==== This Class => " SceneEditOptionMenuUI "  ===========
		// =========================================================
		//
		// Path : Buttons
		//
		// {  GameMain-GameObject }
		//		'SceneEditOptionMenuUI' Component
		//
		// -> { Buttons/EyeToCam GameObject }
		//		'Button'			Component
		//
		//	  { Buttons/AutoCam GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Config GameObject }
		//		'Button'			Component
		//
		// <=
		// =========================================================

		[Header("Path : Buttons/EyeToCam")]
		[SerializeField]
		private Button				m_buttonEyeToCam					= null;
		private const string		ButtonEyeToCamFindPath				= "Buttons/EyeToCam";

		[Header("Path : Buttons/AutoCam")]
		[SerializeField]
		private Button				m_buttonAutoCam						= null;
		private const string		ButtonAutoCamFindPath				= "Buttons/AutoCam";

		[Header("Path : Buttons/Config")]
		[SerializeField]
		private Button				m_buttonConfig						= null;
		private const string		ButtonConfigFindPath				= "Buttons/Config";


		#region Awake()
		protected override void Awake()
		{
			base.Awake();

			this.m_buttonEyeToCam.onClick.AddListener(this.OnClickEyeToCam);
			this.m_buttonAutoCam.onClick.AddListener(this.OnClickAutoCam);
			this.m_buttonConfig.onClick.AddListener(this.OnClickConfig);
		}
		#endregion
		#region Start()
		/// <summary>
		/// The callback stays registered for this component's whole lifetime, not only while the
		/// panel is open.
		/// </summary>
		private void Start()
		{
			GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow.AddOnClose(this.GenericConfigRelease);
		}
		#endregion
		#region OnDestroy()
		private void OnDestroy()
		{
			// Removal pairs with Start, so the config window is not left holding a handler on a
			// destroyed component.
			GameMain.Instance.SettingUIMgr.GenericConfig.MyWindow.RemoveOnClose(this.GenericConfigRelease);
		}
		#endregion
		#region OpenInitialize()
		protected override void OpenInitialize()
		{
			base.OpenInitialize();

			SceneEdit.Instance.BgWindow.Close();
			SceneEdit.Instance.PoseWindow.Close();
			SceneEdit.Instance.EditMenuUI.Close();

			// Alpha 1 marks on and 0.5 marks off. The flags are read fresh on each open, so the
			// buttons show their current values whatever set them.
			this.m_buttonEyeToCam.SetNormalColorAlpha(SceneEdit.Instance.IsUseEyeToCam
			? 1f : 0.5f);
			this.m_buttonAutoCam.SetNormalColorAlpha(SceneEdit.Instance.IsUseAutoCam
			? 1f : 0.5f);

			this.Interactable = true;
		}
		#endregion
		#region CloseFinalize()
		protected override void CloseFinalize()
		{
			base.CloseFinalize();

			this.Interactable = false;
		}
		#endregion
		#region OnClickEyeToCam()
		private void OnClickEyeToCam()
		{
			SceneEdit.Instance.IsUseEyeToCam = !SceneEdit.Instance.IsUseEyeToCam;
			// The click marks state by alpha, as opening does: full on and half off.
			this.m_buttonEyeToCam.SetNormalColorAlpha(SceneEdit.Instance.IsUseEyeToCam ? 1f : 0.5f);
		}
		#endregion
		#region OnClickAutoCam()
		private void OnClickAutoCam()
		{
			// The same toggle-then-alpha pattern as eye-to-camera.
			SceneEdit.Instance.IsUseAutoCam = !SceneEdit.Instance.IsUseAutoCam;
			this.m_buttonAutoCam.SetNormalColorAlpha(SceneEdit.Instance.IsUseAutoCam ? 1f : 0.5f);
		}
		#endregion
		#region OnClickConfig()
		private void OnClickConfig()
		{
			// The main menu and edit window are hidden while the config is open;
			// GenericConfigRelease reopens them.
			SceneEdit.Instance.MainMenuUI.Close();
			SceneEdit.Instance.EditWindow.Close();

			GameMain.Instance.SettingUIMgr.GenericConfig.Open();
		}
		#endregion
		#region GenericConfigRelease
		/// <summary>
		/// Called through the close callback added in Start. It does not check whether this panel
		/// was the one that opened the config.
		/// </summary>
		private void GenericConfigRelease()
		{
			SceneEdit.Instance.MainMenuUI.Open();
			SceneEdit.Instance.EditWindow.Open();
		}
		#endregion
	}
}
