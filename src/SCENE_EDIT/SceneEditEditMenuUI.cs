/*
 * Drives the customize menu panel. Each category button opens the shared category window on its
 * category and points that window's arrow at the pressed button, but only when the one-slot select
 * group accepts the click. Opening the panel closes the option, background and pose panels and
 * resets the selection. Closing it closes the category window, resets the selection and disables
 * input. The random button skips all of this: it hides the main menu and edit window and opens the
 * random window. Every other panel is reached through SceneEdit.Instance.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	public class SceneEditEditMenuUI : rentara.FadePanelBase
	{
		// =========================================================
		// ==== This Class => " SceneEditEditMenuUI "  =============
		// =========================================================
		//
		// Path : Buttons
		//
		// {  GameMain-GameObject }
		//		'SceneEditEditMenuUI' Component
		//
		// -> { Buttons/BodyCustom GameObject }
		//		'Button'			Component
		//
		//	  { Buttons/BodyParts GameObject }
		//		'Button'			Component
		//
		//    { Buttons/DressParts GameObject }
		//		'Button'			Component
		//
		//    { Buttons/PartsCustom GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Preset GameObject }
		//		'Button'			Component
		//
		//    { Buttons/Random GameObject }
		//		'Button'			Component
		//
		// <=
		// =========================================================

		[Header("Path : Buttons/BodyCustom")]
		[SerializeField]
		private Button				m_buttonBodyFigure					= null;
		private const string		ButtonBodyCustomFindPath			= "Buttons/BodyCustom";

		[Header("Path : Buttons/BodyParts")]
		[SerializeField]
		private Button				m_buttonBodyParts					= null;
		private const string		ButtonBodyPartsFindPath				= "Buttons/BodyParts";

		[Header("Path : Buttons/DressParts")]
		[SerializeField]
		private Button				m_buttonDressParts					= null;
		private const string		ButtonDressPartsFindPath			= "Buttons/DressParts";

		[Header("Path : Buttons/PartsCustom")]
		[SerializeField]
		private Button				m_buttonPartsCustom					= null;
		private const string		ButtonPartsCustomFindPath			= "Buttons/PartsCustom";

		[Header("Path : Buttons/Preset")]
		[SerializeField]
		private Button				m_buttonPreset						= null;
		private const string		ButtonPresetFindPath				= "Buttons/Preset";

		[Header("Path : Buttons/Random")]
		[SerializeField]
		private Button				m_buttonRandom						= null;
		private const string		ButtonRandomFindPath				= "Buttons/Random";


		/// <summary>
		/// Set to true when the parts-custom category opens. Within this panel it is never set back
		/// to false, not even on close, so it can only be cleared through the IsPartsCustom setter.
		/// </summary>
		private	bool				m_isPartsCustom						= false;
		public	bool				IsPartsCustom						{ get { return this.m_isPartsCustom; } set { this.m_isPartsCustom = value; } }

		/// <summary>
		/// Built with 1 and shared by the five category buttons. Each handler acts only when Select
		/// returns true, and the group is reset on every open and close.
		/// </summary>
		private rentara.ObjectSelectGroup	m_selectedMenu						= new rentara.ObjectSelectGroup(1);


		#region Awake()
		/// <summary>
		/// Listeners are added once here, so each serialized button must be assigned in the
		/// Inspector before the object wakes. A null one throws when its onClick is read.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			this.m_buttonBodyFigure.onClick.AddListener(this.OnClickBodyCustom);
			this.m_buttonBodyParts.onClick.AddListener(this.OnClickBodyParts);
			this.m_buttonDressParts.onClick.AddListener(this.OnClickDressParts);
			this.m_buttonPartsCustom.onClick.AddListener(this.OnClickPartsCustom);
			this.m_buttonPreset.onClick.AddListener(this.OnClickPreset);
			this.m_buttonRandom.onClick.AddListener(this.OnClickRandom);
		}
		#endregion
		#region OpenInitialize()
		protected override void OpenInitialize()
		{
			base.OpenInitialize();

			SceneEdit.Instance.OptionMenuUI.Close();
			SceneEdit.Instance.BgWindow.Close();
			SceneEdit.Instance.PoseWindow.Close();

			// Clears any selection left from the last time the panel was shown, before input is
			// enabled again.
			this.m_selectedMenu.Reset();

			this.Interactable = true;
		}
		#endregion
		#region CloseFinalize()
		protected override void CloseFinalize()
		{
			base.CloseFinalize();

			// Closed together with this panel so a category window opened from it does not stay up
			// after the menu is gone.
			SceneEdit.Instance.CategoryWindow.Close();

			this.m_selectedMenu.Reset();

			this.Interactable = false;
		}
		#endregion
		#region OnClickBodyCustom()
		private void OnClickBodyCustom()
		{
			// The window is opened first and then its arrow is retargeted, so the arrow follows
			// the pressed button on the axes it matches.
			if (this.m_selectedMenu.Select(this.m_buttonBodyFigure))
			{
				SceneEdit.Instance.CategoryWindow.Open(SceneEditCategoryWindow.CategoryType.BODY_FIGURE);
				SceneEdit.Instance.CategoryWindow.Arrow.Target = this.m_buttonBodyFigure.transform;
			}
		}
		#endregion
		#region OnClickBodyParts()
		private void OnClickBodyParts()
		{
			if (this.m_selectedMenu.Select(this.m_buttonBodyParts))
			{
				SceneEdit.Instance.CategoryWindow.Open(SceneEditCategoryWindow.CategoryType.BODY_PARTS);
				SceneEdit.Instance.CategoryWindow.Arrow.Target = this.m_buttonBodyParts.transform;
			}
		}
		#endregion
		#region OnClickPartsCustom
		/// <summary>
		/// Works like the other category handlers but also turns on parts-custom mode.
		/// </summary>
		private void OnClickPartsCustom()
		{
			if (this.m_selectedMenu.Select(this.m_buttonPartsCustom))
			{
				SceneEdit.Instance.CategoryWindow.Open(SceneEditCategoryWindow.CategoryType.CUSTOM_PARTS);
				SceneEdit.Instance.CategoryWindow.Arrow.Target = this.m_buttonPartsCustom.transform;
				
				m_isPartsCustom = true;
			}
		}
		#endregion
		#region OnClickDressParts()
		private void OnClickDressParts()
		{
			if (this.m_selectedMenu.Select(this.m_buttonDressParts))
			{
				SceneEdit.Instance.CategoryWindow.Open(SceneEditCategoryWindow.CategoryType.DRESS_PARTS);
				SceneEdit.Instance.CategoryWindow.Arrow.Target = this.m_buttonDressParts.transform;
			}
		}
		#endregion
		#region OnClickPreset()
		private void OnClickPreset()
		{
			if (this.m_selectedMenu.Select(this.m_buttonPreset))
			{
				SceneEdit.Instance.CategoryWindow.Open(SceneEditCategoryWindow.CategoryType.CHARA_PRESET);
				SceneEdit.Instance.CategoryWindow.Arrow.Target = this.m_buttonPreset.transform;
			}
		}
		#endregion
		#region OnClickRandom()
		/// <summary>
		/// Skips the select group and category window entirely. The main menu and edit window are
		/// closed before the random window opens.
		/// </summary>
		private void OnClickRandom()
		{
			SceneEdit.Instance.MainMenuUI.Close();
			SceneEdit.Instance.EditWindow.Close();

			SceneEdit.Instance.RandomWindow.Open();
		}
		#endregion
	}
}
