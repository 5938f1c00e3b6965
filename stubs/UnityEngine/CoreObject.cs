// Stands in for the Unity engine's UnityEngine.Object (identity, Instantiate, Destroy, Find, null rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID = 1;

		private int m_InstanceID;
		private string m_Name = "";
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceID = s_NextInstanceID++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		internal void NewInstanceID()
		{
			m_InstanceID = s_NextInstanceID++;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		// A destroyed object compares equal to null, as in the engine.
		private static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		// ---- Instantiate ----

		// Copies an asset or scene object; a GameObject (or a component's GameObject) is copied deeply.
		internal virtual Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.NewInstanceID();
			copy.m_Destroyed = false;
			return copy;
		}

		private static Object CloneFor(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp != null)
			{
				srcGo = srcComp.gameObject;
			}
			if (srcGo == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = GameObject.CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null)
			{
				t.SetParentNoNotify(parent, hasPose ? true : worldPositionStays);
			}
			else
			{
				clone.MoveToScene(SceneManagement.SceneManager.SceneForNewObject());
			}
			if (hasPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			GameObject.CopyFields(map);
			clone.ActivateTree();
			if (srcComp != null)
			{
				return map[srcComp];
			}
			return clone;
		}

		public static Object Instantiate(Object original)
		{
			return CloneFor(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return CloneFor(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		// ---- Destroy ----

		// The object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineHost.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.MoveToScene(SceneManagement.SceneManager.DontDestroyScene());
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			return all.Length > 0 ? (T)all[0] : null;
		}

		// Only objects active in a loaded scene, as in the engine.
		private static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineHost.s_GameObjects)
			{
				if (!go.IsLive)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					result.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					{
						result.Add(c);
					}
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), (o) => (T)o);
		}
	}
}

namespace UnityEngine
{
	// The engine's serialization rules as Instantiate applies them: a script's public and [SerializeField]
	// fields are copied (serializable classes and lists deeply, references into the copied hierarchy
	// pointing at the copies); other fields keep what the new object's constructor gave them.
	internal static class SerializedCopy
	{
		internal static void CopyObject(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					bool keep;
					object value = CloneValue(f.GetValue(src), f.FieldType, map, depth, out keep);
					if (!keep)
					{
						f.SetValue(dst, value);
					}
				}
			}
		}

		internal static bool IsSerializableType(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
		}

		private static object CloneValue(object v, Type fieldType, Dictionary<Object, Object> map, int depth, out bool keep)
		{
			keep = false;
			if (v == null)
			{
				// The serializer leaves no serializable class, list or array field null.
				if (fieldType.IsClass && fieldType != typeof(string) && !typeof(Object).IsAssignableFrom(fieldType) && IsSerializableType(fieldType))
				{
					return fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : Activator.CreateInstance(fieldType, true);
				}
				return null;
			}
			Type t = v.GetType();
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (t.IsValueType || t == typeof(string))
			{
				return v;
			}
			if (!IsSerializableType(t) || depth > 7)
			{
				keep = true;
				return null;
			}
			bool dummy;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, depth + 1, out dummy), i);
				}
				return copy;
			}
			if (v is IList)
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					list.Add(CloneValue(item, t.GetGenericArguments()[0], map, depth + 1, out dummy));
				}
				return list;
			}
			object obj = Activator.CreateInstance(t, true);
			CopyObject(v, obj, t, map, depth + 1);
			return obj;
		}
	}
}
