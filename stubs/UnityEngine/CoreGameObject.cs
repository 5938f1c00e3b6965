// Stands in for the Unity engine's GameObject (hierarchy, components, activation, find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// 0: no scene (an asset, such as a loaded prefab); otherwise the handle of its scene.
		internal int m_SceneHandle;
		private string m_Tag = "Untagged";

		/// <summary>
		/// Any int is kept here, unlike Unity, which rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			Init(name, typeof(Transform));
			MoveToScene(SceneManagement.SceneManager.SceneForNewObject());
		}

		public GameObject(string name, params Type[] components)
		{
			Type tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
			Init(name, tr);
			MoveToScene(SceneManagement.SceneManager.SceneForNewObject());
			foreach (Type t in components)
			{
				if (t != typeof(Transform) && t != typeof(RectTransform))
				{
					AddComponent(t);
				}
			}
		}

		// A bare object for cloning: no scene yet, the transform of the given type.
		internal GameObject(string name, Type transformType, bool bare)
		{
			Init(name, transformType);
		}

		private void Init(string name, Type transformType)
		{
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.s_GameObjects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored in this stub, unlike Unity, which throws for a tag not defined
			// in its tag manager.
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		// ---- activation ----

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Active in a loaded scene: the state in which scripts receive their messages.
		internal bool IsLive
		{
			get { return !m_Destroyed && m_SceneHandle != 0 && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool wasLive = IsLive;
			m_ActiveSelf = value;
			bool live = IsLive;
			if (!wasLive && live)
			{
				ActivateTree();
			}
			else if (wasLive && !live)
			{
				DeactivateTree();
			}
		}

		// Awake (once) then OnEnable for the components of every live object of this subtree.
		internal void ActivateTree()
		{
			if (!IsLive)
			{
				return;
			}
			foreach (Component c in m_Components.ToArray())
			{
				if (!IsLive)
				{
					return;
				}
				c.BecomeLive();
			}
			for (int i = 0; i < m_Transform.m_Children.Count; i++)
			{
				m_Transform.m_Children[i].m_GameObject.ActivateTree();
			}
		}

		// OnDisable for every enabled component of this subtree; their coroutines stop.
		internal void DeactivateTree()
		{
			foreach (Component c in m_Components.ToArray())
			{
				c.BecomeDead();
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.DeactivateTree();
			}
		}

		internal void MoveToScene(int handle)
		{
			m_SceneHandle = handle;
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.MoveToScene(handle);
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				return m_Transform.ToRectTransform();
			}
			if (componentType == typeof(Transform))
			{
				return m_Transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			// DisallowMultipleComponent is never checked in this stub; Unity refuses a second
			// component of such a type and returns null.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour)
			{
				EngineHost.s_Behaviours.Add((MonoBehaviour)c);
			}
			if (IsLive)
			{
				c.BecomeLive();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents<T>(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					results.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		// Depth first, this object first; inactive objects only when asked for.
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return null;
			}
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren<T>(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			CollectInChildren(typeof(T), includeInactive, (c) => results.Add((T)(object)c));
		}

		private void CollectInChildren(Type type, bool includeInactive, Action<Component> add)
		{
			if (!includeInactive && !m_ActiveSelf)
			{
				return;
			}
			if (!includeInactive && m_Transform.m_Parent != null && !m_Transform.m_Parent.m_GameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					add(c);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, add);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				Component c = t.m_GameObject.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		// ---- find ----

		// A name, or a path of names separated by '/' (a leading '/' means a root object).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			List<string> names = new List<string>();
			foreach (string p in parts)
			{
				if (p.Length > 0)
				{
					names.Add(p);
				}
			}
			if (names.Count == 0)
			{
				return null;
			}
			foreach (GameObject go in EngineHost.s_GameObjects)
			{
				if (!go.IsLive || go.name != names[names.Count - 1])
				{
					continue;
				}
				Transform t = go.m_Transform;
				bool match = true;
				for (int i = names.Count - 2; i >= 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.m_GameObject.name != names[i])
					{
						match = false;
						break;
					}
				}
				if (match && (!fromRoot || t.m_Parent == null))
				{
					return go;
				}
			}
			return null;
		}

		// ---- messages ----

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			CheckReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			CheckReceiver(received, methodName, options);
		}

		private bool Broadcast(string methodName, object parameter)
		{
			bool received = Deliver(methodName, parameter);
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				received |= child.m_GameObject.Broadcast(methodName, parameter);
			}
			return received;
		}

		private static void CheckReceiver(bool received, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Calls the method on every script of this object; messages skip inactive objects.
		private bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy || m_Destroyed)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed)
				{
					received |= mb.CallMessage(methodName, value);
				}
			}
			return received;
		}

		// ---- copy and destroy ----

		// Copies the hierarchy and its components without any message; CopyFields fills them after.
		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, src.m_Transform.GetType(), true);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Tag = src.m_Tag;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			src.m_Transform.CopyStateTo(dst.m_Transform);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = dst;
				dst.m_Components.Add(copy);
				if (copy is MonoBehaviour)
				{
					EngineHost.s_Behaviours.Add((MonoBehaviour)copy);
				}
				map[c] = copy;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject childCopy = CloneTree(child.m_GameObject, map);
				childCopy.m_Transform.m_Parent = dst.m_Transform;
				dst.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return dst;
		}

		internal static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component src = pair.Key as Component;
				if (src != null && !(src is Transform))
				{
					if (src is Behaviour)
					{
						((Behaviour)pair.Value).m_Enabled = ((Behaviour)src).m_Enabled;
					}
					SerializedCopy.CopyObject(src, pair.Value, src.GetType(), map, 0);
				}
			}
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			DeactivateTree();
			DestroyTree();
			if (m_Transform.m_Parent != null)
			{
				EngineHost.RemoveRef(m_Transform.m_Parent.m_Children, m_Transform);
				m_Transform.m_Parent = null;
			}
		}

		private void DestroyTree()
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is Transform))
				{
					c.DestroyNow();
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.DestroyTree();
			}
			m_Transform.m_Destroyed = true;
			m_Destroyed = true;
			EngineHost.RemoveRef(EngineHost.s_GameObjects, this);
		}
	}
}
