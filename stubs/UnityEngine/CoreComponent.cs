// Stands in for the Unity engine's Component and Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		internal override string GetName()
		{
			return m_GameObject != null ? m_GameObject.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetName(value);
			}
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		// Called when the object becomes active in a loaded scene, and when it stops being so.
		internal virtual void BecomeLive()
		{
		}

		internal virtual void BecomeDead()
		{
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			BecomeDead();
			m_Destroyed = true;
			if (m_GameObject != null)
			{
				EngineHost.RemoveRef(m_GameObject.m_Components, (Component)this);
			}
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		/// <summary>
		/// Unity's Component also has SendMessage, SendMessageUpwards and BroadcastMessage forms
		/// taking only a name or no options; this stub has none of those.
		/// </summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (m_GameObject != null && m_GameObject.IsLive)
				{
					if (value)
					{
						BecomeLive();
					}
					else
					{
						OnBehaviourDisabled();
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.IsLive; }
		}

		internal virtual void OnBehaviourDisabled()
		{
		}
	}
}
