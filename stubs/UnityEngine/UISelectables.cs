// Stands in for the Unity engine's UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect, InputField).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField]
		private Color m_NormalColor;

		[SerializeField]
		private Color m_HighlightedColor;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				var c = new ColorBlock();
				c.m_NormalColor = new Color32(255, 255, 255, 255);
				c.m_HighlightedColor = new Color32(245, 245, 245, 255);
				return c;
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode
		{
			/// <summary>
			/// Unity also defines Horizontal (1), Vertical (2) and Explicit (4); only None and
			/// Automatic exist here.
			/// </summary>
			None = 0,
			Automatic = 3
		}

		[SerializeField]
		private Mode m_Mode;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }

		public static Navigation defaultNavigation
		{
			get
			{
				var defaultNav = new Navigation();
				defaultNav.m_Mode = Mode.Automatic;
				return defaultNav;
			}
		}
	}

	// Selection through the EventSystem; colour transitions are not shown.
	public class Selectable : UIBehaviour,
		ISelectHandler, IDeselectHandler
	{
		[SerializeField]
		private Navigation m_Navigation = Navigation.defaultNavigation;

		[SerializeField]
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

		[SerializeField]
		private bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
		}

		// Interactable unless a parent CanvasGroup (up to one that ignores its parents) says not.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			Transform t = transform;
			while (t != null)
			{
				bool ignoreParents = false;
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						ignoreParents = true;
					}
				}
				if (ignoreParents)
				{
					break;
				}
				t = t.parent;
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
			{
				return;
			}
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		// Navigation between neighbours needs the on-screen layout, which is not modelled.
		public virtual void OnMove(AxisEventData eventData)
		{
		}

		/// <summary>
		/// Selectable here declares only ISelectHandler and IDeselectHandler, whereas Unity's also
		/// declares the pointer and move handler interfaces, so dispatch by those interfaces does
		/// not reach this method or OnMove.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
		}

		/// <summary>
		/// OnPointerUp, OnPointerEnter, OnPointerExit, OnSelect and OnDeselect do nothing here;
		/// Unity's versions record whether the pointer is down or inside and whether the object is
		/// selected, then update the selection state.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		/// <summary>
		/// Nothing in this stub invokes onClick; Unity's Button invokes it on a left click or a
		/// submit while it is active and interactable.
		/// </summary>
		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		// Only a change fires onValueChanged.
		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			if (sendCallback)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		protected float m_MinValue = 0;

		[SerializeField]
		protected float m_MaxValue = 1;

		[SerializeField]
		protected bool m_WholeNumbers = false;

		[SerializeField]
		protected float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue != value)
				{
					m_MinValue = value;
					Set(m_Value);
				}
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue != value)
				{
					m_MaxValue = value;
					Set(m_Value);
				}
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				if (m_WholeNumbers != value)
				{
					m_WholeNumbers = value;
					Set(m_Value);
				}
			}
		}

		public virtual float value
		{
			get
			{
				if (wholeNumbers)
				{
					return (float)Math.Round(m_Value);
				}
				return m_Value;
			}
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// Clamped into [minValue, maxValue], rounded (half to even) for whole numbers.
		private float ClampValue(float input)
		{
			float newValue = Math.Max(minValue, Math.Min(maxValue, input));
			if (wholeNumbers)
			{
				newValue = (float)Math.Round(newValue);
			}
			return newValue;
		}

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(newValue);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private void Set(float input, bool sendCallback = true)
		{
			float newValue = Math.Max(0f, Math.Min(1f, input));
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(newValue);
			}
		}
	}

	// Scroll position is kept as the normalized position the callers read and write; the
	// content is not moved, since nothing is laid out.
	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private bool m_Horizontal = true;

		[SerializeField]
		private bool m_Vertical = true;

		[SerializeField]
		private Scrollbar m_HorizontalScrollbar;

		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		public Scrollbar horizontalScrollbar
		{
			get { return m_HorizontalScrollbar; }
			set
			{
				if (m_HorizontalScrollbar != null)
				{
					m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
				}
				m_HorizontalScrollbar = value;
				if (m_HorizontalScrollbar != null)
				{
					m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
				}
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { SetNormalizedPosition(value, 1); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// The serialized scrollbar drives the position as it does once assigned through the property.
			horizontalScrollbar = m_HorizontalScrollbar;
		}

		protected override void OnDisable()
		{
			if (m_HorizontalScrollbar != null)
			{
				m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			}
			base.OnDisable();
		}

		private void SetHorizontalNormalizedPosition(float value)
		{
			SetNormalizedPosition(value, 0);
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			float old = axis == 0 ? m_NormalizedPosition.x : m_NormalizedPosition.y;
			if (Math.Abs(old - value) <= 0.0f)
			{
				return;
			}
			if (axis == 0)
			{
				m_NormalizedPosition.x = value;
				if (m_HorizontalScrollbar != null)
				{
					m_HorizontalScrollbar.SetValueWithoutNotify(value);
				}
			}
			else
			{
				m_NormalizedPosition.y = value;
			}
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}
	}

	public class InputField : Selectable
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			// Only null is turned into an empty string here; Unity's setter also strips characters
			// the line type forbids, applies validation and the character limit, and raises
			// onValueChanged on a change.
			set { m_Text = value ?? ""; }
		}
	}
}
