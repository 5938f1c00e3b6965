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

	public class BaseEventData
	{
		private bool m_Used;

		public BaseEventData(EventSystem eventSystem)
		{
		}

		/// <summary>
		/// The used flag is never set to true in this stub: there is no Use or Reset, so used
		/// always reads false, whereas Unity's BaseEventData has Use() to mark the event as taken.
		/// </summary>
		public bool used
		{
			get { return m_Used; }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			button = InputButton.Left;
		}
	}

	public interface IEventSystemHandler
	{
	}

	/// <summary>
	/// These handler interfaces declare no methods here, unlike Unity, where IPointerDownHandler
	/// has OnPointerDown and IDragHandler has OnDrag.
	/// </summary>
	public interface IPointerDownHandler : IEventSystemHandler
	{
	}

	public interface IDragHandler : IEventSystemHandler
	{
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		private static readonly EventFunction<ISelectHandler> s_SelectHandler = (h, d) => h.OnSelect(d);
		private static readonly EventFunction<IDeselectHandler> s_DeselectHandler = (h, d) => h.OnDeselect(d);

		public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }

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
			// An EventSystem that is not in the list is ignored without a message, whereas Unity
			// logs an error when current is set to an unknown EventSystem.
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

		/// <summary>
		/// Only GraphicRaycaster objects found in the scene are queried, and their hits are left
		/// unsorted, unlike Unity, which runs every registered raycaster (physics ones included)
		/// and sorts the results.
		/// </summary>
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

	/// <summary>
	/// This stub only stores the event mask and never casts rays, whereas Unity's PhysicsRaycaster
	/// raycasts into 3D physics colliders.
	/// </summary>
	public class PhysicsRaycaster : UIBehaviour
	{
		[SerializeField]
		private LayerMask m_EventMask = -1;

		public LayerMask eventMask
		{
			get { return m_EventMask; }
			set { m_EventMask = value; }
		}
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerClick = 4,
		Drag = 5,
		Select = 9,
		Deselect = 10,
		BeginDrag = 13,
		EndDrag = 14
	}

	/// <summary>
	/// Only selection and deselection are handled here, whereas Unity's EventTrigger also handles
	/// pointer, drag, scroll, submit and cancel events, so the other EventTriggerType entries never
	/// fire.
	/// </summary>
	public class EventTrigger : MonoBehaviour,
		ISelectHandler, IDeselectHandler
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

		public virtual void OnSelect(BaseEventData eventData)
		{
			Execute(EventTriggerType.Select, eventData);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			Execute(EventTriggerType.Deselect, eventData);
		}
	}
}
