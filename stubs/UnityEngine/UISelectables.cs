// Stands in for the Unity engine's UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect, InputField).
using System;
using System.Collections.Generic;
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

		[SerializeField]
		private Color m_PressedColor;

		[SerializeField]
		private Color m_DisabledColor;

		[SerializeField]
		private float m_ColorMultiplier;

		[SerializeField]
		private float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				var c = new ColorBlock();
				c.m_NormalColor = new Color32(255, 255, 255, 255);
				c.m_HighlightedColor = new Color32(245, 245, 245, 255);
				c.m_PressedColor = new Color32(200, 200, 200, 255);
				c.m_DisabledColor = new Color32(200, 200, 200, 128);
				c.colorMultiplier = 1.0f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4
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
		IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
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

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		private bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			if (setMemberValue)
			{
				m_Group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
			}
			if (newGroup != null && m_IsOn && IsActive())
			{
				newGroup.NotifyToggleOn(this);
			}
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		// Only a change fires onValueChanged; in a group that may not be left empty the last
		// toggle on stays on.
		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}

		private void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		private bool m_AllowSwitchOff = false;

		private List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
			{
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
			}
			for (var i = 0; i < m_Toggles.Count; i++)
			{
				if (m_Toggles[i] == toggle)
				{
					continue;
				}
				if (sendCallback)
				{
					m_Toggles[i].isOn = false;
				}
				else
				{
					m_Toggles[i].SetIsOnWithoutNotify(false);
				}
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Find(x => x.isOn) != null;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return m_Toggles.FindAll(x => x.isOn);
		}

		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			for (var i = 0; i < m_Toggles.Count; i++)
			{
				if (sendCallback)
				{
					m_Toggles[i].isOn = false;
				}
				else
				{
					m_Toggles[i].SetIsOnWithoutNotify(false);
				}
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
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

		public float normalizedValue
		{
			get
			{
				if (minValue == maxValue)
				{
					return 0;
				}
				return Math.Max(0f, Math.Min(1f, (value - minValue) / (maxValue - minValue)));
			}
			set { this.value = minValue + (maxValue - minValue) * Math.Max(0f, Math.Min(1f, value)); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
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
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private bool m_Horizontal = true;

		[SerializeField]
		private bool m_Vertical = true;

		[SerializeField]
		private MovementType m_MovementType = MovementType.Elastic;

		[SerializeField]
		private float m_ScrollSensitivity = 1.0f;

		[SerializeField]
		private RectTransform m_Viewport;

		[SerializeField]
		private Scrollbar m_HorizontalScrollbar;

		[SerializeField]
		private Scrollbar m_VerticalScrollbar;

		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		private Vector2 m_Velocity;
		private bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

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

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set
			{
				if (m_VerticalScrollbar != null)
				{
					m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
				}
				m_VerticalScrollbar = value;
				if (m_VerticalScrollbar != null)
				{
					m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
				}
			}
		}

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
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
			// Serialized scrollbars drive the position as they do once assigned through the properties.
			horizontalScrollbar = m_HorizontalScrollbar;
			verticalScrollbar = m_VerticalScrollbar;
		}

		protected override void OnDisable()
		{
			if (m_HorizontalScrollbar != null)
			{
				m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			}
			if (m_VerticalScrollbar != null)
			{
				m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
			}
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		private void SetHorizontalNormalizedPosition(float value)
		{
			SetNormalizedPosition(value, 0);
		}

		private void SetVerticalNormalizedPosition(float value)
		{
			SetNormalizedPosition(value, 1);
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
				m_Velocity.x = 0;
				if (m_HorizontalScrollbar != null)
				{
					m_HorizontalScrollbar.SetValueWithoutNotify(value);
				}
			}
			else
			{
				m_NormalizedPosition.y = value;
				m_Velocity.y = 0;
				if (m_VerticalScrollbar != null)
				{
					m_VerticalScrollbar.SetValueWithoutNotify(value);
				}
			}
			m_OnValueChanged.Invoke(m_NormalizedPosition);
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData data)
		{
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		protected string m_Text = string.Empty;

		[SerializeField]
		private int m_CharacterLimit = 0;

		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				text = m_Text;
			}
		}

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Cut to characterLimit; only a change fires onValueChanged.
		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? "";
				if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
				{
					newText = newText.Substring(0, m_CharacterLimit);
				}
				if (m_Text == newText)
				{
					return;
				}
				m_Text = newText;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}
