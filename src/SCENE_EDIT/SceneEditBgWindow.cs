/*
 * Fills the scene editor's background list with one button per enabled background and applies a
 * background when its button is tapped. Opening and closing both stop any build still running,
 * clear the list and rewind the scroll; opening then starts CreateView, which adds one button per
 * frame and marks the background now shown. m_createView is non-null only while that build runs,
 * and the selection group keeps at most one button selected.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using rentara;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	/// <summary>
	/// Background list of the edit scene; a tap on a button changes the background.
	/// </summary>
	public class SceneEditBgWindow : rentara.FadePanelBase
	{
		[Header("Path : ScrollRect")]
		[SerializeField]
		private ScrollRect m_scrollView = null;

		[Header("Path : ScrollRect/Viewport/Content/BgButton")]
		[SerializeField]
		private SceneEditCategoryButton m_bgButtonPrefab = null;

		/// <summary>
		/// Set by OpenInitialize and cleared by CreateView at its end or by whoever stops it, so
		/// IsCreateViewRunning is true only mid-build.
		/// </summary>
		private Coroutine m_createView = null;
		private bool IsCreateViewRunning { get { return this.m_createView != null; } }
		private rentara.ObjectSelectGroup m_selectHolderButton = new rentara.ObjectSelectGroup(1);

		private void Start()
		{
			// The prefab is a hidden template inside the content; the destroy filters below spare
			// it, so it survives every rebuild.
			this.m_bgButtonPrefab.gameObject.SetActive(false);
		}

		protected override void OpenInitialize()
		{
			base.OpenInitialize();

			// Only one side panel is open at a time.
			SceneEdit.Instance.OptionMenuUI.Close();
			SceneEdit.Instance.PoseWindow.Close();
			SceneEdit.Instance.EditMenuUI.Close();

			// A build left running would keep adding buttons to the list about to be cleared, so
			// it is stopped first.
			if (this.IsCreateViewRunning)
			{
				CoroutineHandler.StopCoroutine(this.m_createView);
				this.m_createView = null;
			}

			this.m_selectHolderButton.Reset();
			// Removes every button from the last open and keeps only the template.
			this.m_scrollView.content.DestroyFindAllChild((Transform child) => { return child != this.m_bgButtonPrefab.transform; });
			this.m_scrollView.PositionResetH0V0();

			this.Interactable = true;
			this.m_createView = CoroutineHandler.StartCoroutine(this.CreateView());
		}

		protected override void CloseFinalize()
		{
			base.CloseFinalize();

			if (this.IsCreateViewRunning)
			{
				CoroutineHandler.StopCoroutine(this.m_createView);
				this.m_createView = null;
			}

			this.m_selectHolderButton.Reset();
			this.m_scrollView.content.DestroyFindAllChild((Transform child) => { return child != this.m_bgButtonPrefab.transform; });
			this.m_scrollView.PositionResetH0V0();

			this.Interactable = false;
		}

		/// <summary>One button per enabled background, one per frame.</summary>
		private IEnumerator CreateView()
		{
			EditBgData.Load();

			EditBgData[] dataList = EditBgData.DataList
				.Where((EditBgData element) => { return EditBgData.EnabledList.Contains(element.ID); })
				.ToArray();

			foreach (EditBgData data in dataList)
			{
				SceneEditCategoryButton bgButton = Object.Instantiate(this.m_bgButtonPrefab, this.m_scrollView.content);
				bgButton.gameObject.SetActive(true);
				bgButton.Label.text = string.Empty;
				bgButton.Thumb.texture = SceneEdit.Instance.TextureLoader.LoadTexture(data.IconFileName);
				// The current background is marked selected without calling BgApply, since it is
				// already shown.
				if (GameMain.Instance.BgMgr.GetBGName() == data.Name)
				{
					this.m_selectHolderButton.Select(bgButton, (bool b) => { bgButton.IsSelected = b; });
				}
				bgButton.Button.onClick.AddListener(() =>
				{
					// BgApply runs only when Select returns true.
					if (this.m_selectHolderButton.Select(bgButton, (bool b) => { bgButton.IsSelected = b; }))
					{
						data.BgApply();
					}
				});

				// Yielding spreads the instantiation and thumbnail loading over frames, one button
				// each.
				yield return null;
			}

			this.m_createView = null;
		}
	}
}
