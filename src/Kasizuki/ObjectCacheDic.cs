using System.Collections.Generic;
using UnityEngine;

namespace Kasizuki
{
	/// <summary>
	/// Objects kept under a name so that child lookups are done once.
	/// </summary>
	public class ObjectCacheDic
	{
		private Dictionary<string, Object> m_dicCache = new Dictionary<string, Object>();

		/// <summary>
		/// A second object under the same name replaces the first.
		/// </summary>
		public T AddCache<T>(string name, T obj) where T : Object
		{
			m_dicCache[name] = obj;
			return obj;
		}

		/// <summary>
		/// Returns null when nothing of type T is kept under name.
		/// </summary>
		public T GetCache<T>(string name) where T : Object
		{
			Object obj;
			if (!m_dicCache.TryGetValue(name, out obj))
			{
				return null;
			}
			return obj as T;
		}

		public void RemoveCache(string name)
		{
			m_dicCache.Remove(name);
		}

		/// <summary>
		/// The child at path under parent, as a GameObject or as its component of type T.
		/// </summary>
		public T GetChildObject<T>(GameObject parent, string path) where T : Object
		{
			GameObject child = UTY.GetChildObject(parent, path, false);
			if (child == null)
			{
				return null;
			}
			if (typeof(T) == typeof(GameObject))
			{
				return child as T;
			}
			return child.GetComponent(typeof(T)) as T;
		}

		public T CacheChildObject<T>(GameObject parent, string path, string name) where T : Object
		{
			return AddCache(name, GetChildObject<T>(parent, path));
		}
	}
}
