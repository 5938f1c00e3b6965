using UnityEngine;
using System.Collections;
using rentara;
using UnityEngine.UI;
using SCENE_EDIT;
using UnityEngine.Events;
using System;
using UnityEngine.U2D;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace SCENE_EDIT
{
	public static class SceneEditExtensions
	{
		public static void CanvasGroupShow(this CanvasGroup self)
		{
			self.alpha = 1;
			self.interactable = true;
			self.blocksRaycasts = true;
			self.transform.SetAsLastSibling();
		}

		public static void CanvasGroupHide(this CanvasGroup self)
		{
			self.alpha = 0;
			self.interactable = false;
			self.blocksRaycasts = false;
			self.transform.SetAsFirstSibling();
		}

		public static void SetListener(this Button.ButtonClickedEvent self, UnityAction action)
		{
			self.RemoveAllListeners();
			self.AddListener(action);
		}

		/// <summary>
		/// １回目はUIの選択、２回目以降は通常の動作
		/// Scrollなどで使う
		/// </summary>
		/// <param name="self"></param>
		/// <param name="action"></param>
		public static void DoubleClickExecute(this Button self, UnityAction action)
		{
			if(self.navigation.mode != Navigation.Mode.None)
			{
				Navigation nav = self.navigation;
				nav.mode = Navigation.Mode.None;
				self.navigation = nav;
				return;
			}
			// 選択状態なし.
			if(EventSystem.current.currentSelectedGameObject == null)
			{
				self.Select();
				return;
			}

			if(EventSystem.current.currentSelectedGameObject.Equals(self.gameObject))
			{
				if(action != null)
				{
					action();
				}
			}
			else
			{
				self.Select();
			}
		}

		public static void SetListener(this Slider.SliderEvent self, UnityAction<float> action)
		{
			self.RemoveAllListeners();
			self.AddListener(action);
		}

		public static void SetListener(this Toggle.ToggleEvent self, UnityAction<bool> action)
		{
			self.RemoveAllListeners();
			self.AddListener(action);
		}

		/// <summary>
		/// アニメーション切り替え.
		/// </summary>
		/// <param name="self"></param>
		/// <param name="b"></param>
		public static void SetAnimationEnabled(this Maid self, bool b)
		{
			Animation anim = self.GetAnimation();
			if (anim == null) return;
			AnimationState state = anim[self.body0.LastAnimeFN.ToLower()];
			if (state == null) return;
			state.enabled = b;
			self.LockHeadAndEye(!b);
		}

		/// <summary>
		/// Animating is true or false.
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static bool IsAnimationEnabled(this Maid self)
		{
			Animation anim = self.GetAnimation();
			if (anim == null) return false;
			return !self.GetLockHeadAndEye();
		}

		private static IEnumerator ScrollRectHorizontalPositionReset(ScrollRect scrollRect, float timeSec = 0.2f, UnityAction complete = null)
		{
			if (!scrollRect)  yield break;
			if (!scrollRect.horizontal)  yield break;
			if (timeSec <= 0f)
			{
				scrollRect.horizontalNormalizedPosition = 0;
				complete.SafeExecute();
				yield break;
			}
			float speedPerSec = 1.0f / timeSec;
			while(0 < scrollRect.horizontalNormalizedPosition)
			{
				if(0 < scrollRect.horizontalNormalizedPosition)
				{
					scrollRect.horizontalNormalizedPosition -= speedPerSec * Time.deltaTime;
				}
				yield return null;
			}
			scrollRect.horizontalNormalizedPosition = 0;
			complete.SafeExecute();

		}

		private static IEnumerator ScrollRectVerticalPositionReset(ScrollRect scrollRect, float timeSec = 0.2f, UnityAction complete = null)
		{
			if (!scrollRect)  yield break;
			if (!scrollRect.vertical)  yield break;
			if (timeSec <= 0f)
			{
				scrollRect.verticalNormalizedPosition = 0;
				complete.SafeExecute();
				yield break;
			}
			float speedPerSec = 1.0f / timeSec;
			while(0 < scrollRect.verticalNormalizedPosition)
			{
				if(0 < scrollRect.verticalNormalizedPosition)
				{
					scrollRect.verticalNormalizedPosition -= speedPerSec * Time.deltaTime;
				}
				yield return null;
			}
			scrollRect.verticalNormalizedPosition = 0;
			complete.SafeExecute();

		}

		public static void SetTriggerAction(this EventTrigger self, EventTriggerType type, UnityAction action)
		{
			self.triggers = new List<EventTrigger.Entry>();
			var entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddListener((x) =>
				{
					action();
				});
			self.triggers.Add(entry);
		}

		public static void AddTriggerAction(this EventTrigger self, EventTriggerType type, UnityAction action)
		{
			var entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddListener((x) =>
				{
					action();
				});
			self.triggers.Add(entry);
		}

	}
}
