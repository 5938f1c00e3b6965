/*
 * Fills the pose panel with one thumbnail button per enabled pose and applies a pose when its
 * button is selected. Opening closes the option, background and customize panels, stops any
 * running build and resets the selection. It then destroys every content child except the
 * template, scrolls back to the start and starts CreateView through CoroutineHandler. Closing does
 * the same cleanup without restarting the build, and disables input. CreateView adds one button
 * per frame and clears its handle when done.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using rentara;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	public class SceneEditPoseWindow : rentara.FadePanelBase
	{
		// ==========================================================
		// ==== This Class => " SceneEditPoseWindow "  ==============
		// ==========================================================
		//
		// Path : ScrollRect
		//
		// {  GameMain-GameObject }
		//		'SceneEditPoseWindow' Component
		//
		// -> { Viewport/Content/PoseButton GameObject }
		//		'RectTransform'			Component (Add)
		//		'LayoutElement'			Component (Add)
		//		'SceneEditPoseButton'	Component
		//
		// <=
		// ==========================================================

		[Header("Path : ScrollRect")]
		[SerializeField]
		private ScrollRect							m_scrollView					= null;
		private const string						ScrollViewFindPath				= "ScrollRect";

		[Header("Path : ScrollRect/Viewport/Content/PoseButton")]
		[SerializeField]
		private SceneEditPoseButton					m_poseButtonPrefab				= null;
		private const string						PoseButtonPrefabFindPath		= "ScrollRect/Viewport/Content/PoseButton";


		/// <summary>
		/// Handle of the running CreateView. Null means no build is in progress, which is what
		/// IsCreateViewRunning tests.
		/// </summary>
		private Coroutine							m_createView					= null;
		private bool								IsCreateViewRunning			{ get { return this.m_createView != null; } }
		private rentara.ObjectSelectGroup				m_selectHolderButton			= new rentara.ObjectSelectGroup(1);
		

		#region Awake()
		protected override void Awake()
		{
			base.Awake();
		}
		#endregion
		#region Start()
		private void Start()
		{
			// The template lives under the content and stays inactive. Clones are activated one by
			// one, and cleanup keeps the template by leaving it out of the destroy.
			this.m_poseButtonPrefab.gameObject.SetActive(false);
		}
		#endregion
		#region OpenInitialize()
		protected override void OpenInitialize()
		{
			base.OpenInitialize();
			
			SceneEdit.Instance.OptionMenuUI.Close();
			SceneEdit.Instance.BgWindow.Close();
			SceneEdit.Instance.EditMenuUI.Close();

			// Stopping a previous build first keeps two coroutines from adding buttons to the same
			// content.
			if (this.IsCreateViewRunning)
			{
				CoroutineHandler.StopCoroutine(this.m_createView);
				this.m_createView = null;
			}

			this.m_selectHolderButton.Reset();

			// Every child except the template is destroyed, so the list is rebuilt from nothing on
			// each open.
			this.m_scrollView.content.DestroyFindAllChild((Transform child) => { return child != this.m_poseButtonPrefab.transform; });
			this.m_scrollView.PositionResetH0V0();

			this.Interactable = true;
			this.m_createView = CoroutineHandler.StartCoroutine(this.CreateView());
		}
		#endregion
		#region CloseFinalize()
		protected override void CloseFinalize()
		{
			base.CloseFinalize();

			if (this.IsCreateViewRunning)
			{
				CoroutineHandler.StopCoroutine(this.m_createView);
				this.m_createView = null;
			}

			this.m_selectHolderButton.Reset();

			this.m_scrollView.content.DestroyFindAllChild((Transform child) => { return child != this.m_poseButtonPrefab.transform; });
			this.m_scrollView.PositionResetH0V0();

			this.Interactable = false;
		}
		#endregion
		#region CreateView()
		private IEnumerator CreateView()
		{
			// Only poses whose ID is in EnabledList get a button, in DataList order. An empty
			// result leaves the list empty and the coroutine ends at once.
			EditPoseData.Load();

			EditPoseData[] dataList = EditPoseData.DataList
				.Where((EditPoseData element) => { return EditPoseData.EnabledList.Contains(element.ID); })
				.ToArray();

			foreach ( EditPoseData data in dataList )
			{
				SceneEditPoseButton poseButton = Object.Instantiate(this.m_poseButtonPrefab, this.m_scrollView.content);
				poseButton.gameObject.SetActive(true);
				poseButton.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture(data.IconFileName);
				// The listener captures this iteration's poseButton and data, so each button
				// applies its own pose. The callback passed to Select sets IsSelected on that
				// button.
				poseButton.Button.onClick.AddListener(() =>
				{
					if (this.m_selectHolderButton.Select(poseButton, (bool b) => { poseButton.IsSelected = b; }))
					{
						data.PoseApply();
					}
				});

				// Yielding once per button spreads creation and texture loading over frames. With
				// 20 poses, the list fills over 20 frames.
				yield return null;
			}

			// Cleared on normal completion so IsCreateViewRunning turns false. When the build is
			// stopped early, OpenInitialize or CloseFinalize clears the handle instead.
			this.m_createView = null;
		}
		#endregion
	}
}
