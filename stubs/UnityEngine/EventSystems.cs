// Stands in for the Unity engine's UnityEngine.EventSystems (event system, event data, handlers, EventTrigger).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None
	}

	public class BaseEventData
	{
		private bool m_Used;

		public BaseEventData(EventSystem eventSystem)
		{
		}

		public bool used
		{
			get { return m_Used; }
		}

		public virtual void Reset()
		{
			m_Used = false;
		}

		public virtual void Use()
		{
			m_Used = true;
		}
	}

	public class AxisEventData : BaseEventData
	{
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }

		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
			moveVector = Vector2.zero;
			moveDir = MoveDirection.None;
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public float index;
		public Vector2 screenPosition;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public GameObject pointerPress { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			pointerId = -1;
			button = InputButton.Left;
		}
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IInitializePotentialDragHandler : IEventSystemHandler
	{
		void OnInitializePotentialDrag(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}

	public interface IUpdateSelectedHandler : IEventSystemHandler
	{
		void OnUpdateSelected(BaseEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public interface IMoveHandler : IEventSystemHandler
	{
		void OnMove(AxisEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public interface ICancelHandler : IEventSystemHandler
	{
		void OnCancel(BaseEventData eventData);
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if ((data as T) == null)
			{
				throw new ArgumentException(String.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			}
			return data as T;
		}

		private static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IInitializePotentialDragHandler> s_InitializePotentialDragHandler = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IDragHandler> s_DragHandler = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IEndDragHandler> s_EndDragHandler = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IDropHandler> s_DropHandler = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IScrollHandler> s_ScrollHandler = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IUpdateSelectedHandler> s_UpdateSelectedHandler = (h, d) => h.OnUpdateSelected(d);
		private static readonly EventFunction<ISelectHandler> s_SelectHandler = (h, d) => h.OnSelect(d);
		private static readonly EventFunction<IDeselectHandler> s_DeselectHandler = (h, d) => h.OnDeselect(d);
		private static readonly EventFunction<IMoveHandler> s_MoveHandler = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
		private static readonly EventFunction<ISubmitHandler> s_SubmitHandler = (h, d) => h.OnSubmit(d);
		private static readonly EventFunction<ICancelHandler> s_CancelHandler = (h, d) => h.OnCancel(d);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnterHandler; } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExitHandler; } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return s_InitializePotentialDragHandler; } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }
		public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }
		public static EventFunction<IDropHandler> dropHandler { get { return s_DropHandler; } }
		public static EventFunction<IScrollHandler> scrollHandler { get { return s_ScrollHandler; } }
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return s_UpdateSelectedHandler; } }
		public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }
		public static EventFunction<IMoveHandler> moveHandler { get { return s_MoveHandler; } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return s_SubmitHandler; } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return s_CancelHandler; } }

		// The target's components that handle T: a Behaviour only while active and enabled.
		private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy)
			{
				return list;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!(c is T))
				{
					continue;
				}
				var behaviour = c as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				list.Add((T)(object)c);
			}
			return list;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetHandlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0 && !eventData.used;
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static List<EventSystem> m_EventSystems = new List<EventSystem>();

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;
		private BaseEventData m_DummyData;

		public static EventSystem current
		{
			get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
			set
			{
				int index = m_EventSystems.IndexOf(value);
				if (index >= 0)
				{
					m_EventSystems.RemoveAt(index);
					m_EventSystems.Insert(0, value);
				}
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting
		{
			get { return m_SelectionGuard; }
		}

		private BaseEventData baseEventDataCache
		{
			get
			{
				if (m_DummyData == null)
				{
					m_DummyData = new BaseEventData(this);
				}
				return m_DummyData;
			}
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, baseEventDataCache);
		}

		// Whether the pointer (a touch's fingerId, or -1 for the mouse) is over a UI element that
		// takes raycasts: its position is tested against each active Graphic's screen rectangle.
		public bool IsPointerOverGameObject(int pointerId)
		{
			Vector2 position;
			if (!GetPointerPosition(pointerId, out position))
			{
				return false;
			}
			var results = new List<RaycastResult>();
			var data = new PointerEventData(this);
			data.position = position;
			RaycastAll(data, results);
			return results.Count > 0;
		}

		public bool IsPointerOverGameObject()
		{
			return IsPointerOverGameObject(-1);
		}

		private static bool GetPointerPosition(int pointerId, out Vector2 position)
		{
			if (pointerId < 0)
			{
				position = Input.mousePosition;
				return true;
			}
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.fingerId == pointerId)
				{
					position = touch.position;
					return true;
				}
			}
			position = Vector2.zero;
			return false;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (UI.GraphicRaycaster raycaster in FindObjectsOfType<UI.GraphicRaycaster>())
			{
				if (raycaster.IsActive())
				{
					raycaster.Raycast(eventData, raycastResults);
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			m_EventSystems.Remove(this);
			base.OnDisable();
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	// Hits on 3D colliders are left to the host; nothing is hit here.
	public class PhysicsRaycaster : BaseRaycaster
	{
		[SerializeField]
		private LayerMask m_EventMask = -1;

		public LayerMask eventMask
		{
			get { return m_EventMask; }
			set { m_EventMask = value; }
		}

		public override Camera eventCamera
		{
			get { return GetComponent<Camera>(); }
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		Scroll = 7,
		UpdateSelected = 8,
		Select = 9,
		Deselect = 10,
		Move = 11,
		InitializePotentialDrag = 12,
		BeginDrag = 13,
		EndDrag = 14,
		Submit = 15,
		Cancel = 16
	}

	public class EventTrigger : MonoBehaviour,
		IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
		IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler,
		ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField]
		private List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
				{
					m_Delegates = new List<Entry>();
				}
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			for (int i = 0, imax = triggers.Count; i < imax; ++i)
			{
				var ent = triggers[i];
				if (ent.eventID == id && ent.callback != null)
				{
					ent.callback.Invoke(eventData);
				}
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerEnter, eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerExit, eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.Drag, eventData);
		}

		public virtual void OnDrop(PointerEventData eventData)
		{
			Execute(EventTriggerType.Drop, eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerDown, eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerUp, eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerClick, eventData);
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			Execute(EventTriggerType.Select, eventData);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			Execute(EventTriggerType.Deselect, eventData);
		}

		public virtual void OnScroll(PointerEventData eventData)
		{
			Execute(EventTriggerType.Scroll, eventData);
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			Execute(EventTriggerType.Move, eventData);
		}

		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			Execute(EventTriggerType.UpdateSelected, eventData);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.InitializePotentialDrag, eventData);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.BeginDrag, eventData);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.EndDrag, eventData);
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Execute(EventTriggerType.Submit, eventData);
		}

		public virtual void OnCancel(BaseEventData eventData)
		{
			Execute(EventTriggerType.Cancel, eventData);
		}
	}
}
