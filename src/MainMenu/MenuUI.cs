/*
 * Base for main-menu windows. When a back button is assigned, Awake wires it to OnClickBackButton,
 * which by default closes the window over 0.25 s and which subclasses override.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MainMenu
{
	public abstract class MenuUI : uGUIWindow
	{
		public Button BackButton
		{
			get
			{
				return this.m_BackButton;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (this.m_BackButton)
			{
				this.m_BackButton.onClick.AddListener(this.OnClickBackButton);
			}
		}

		protected virtual void OnClickBackButton()
		{
			//  １つ前の階層へ戻る
			base.Close(0.25f, null);
		}

		[SerializeField]
		protected Button m_BackButton;
	}
}
