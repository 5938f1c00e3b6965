// Stands in for the Unity engine's MonoBehaviour (script messages by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal bool m_Awoken;
		internal bool m_Live;
		internal bool m_Started;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		// ---- messages ----

		// The script's own method of that name (private or public, also in base classes), or null.
		internal MethodInfo FindMethod(string methodName)
		{
			Type type = GetType();
			Dictionary<string, MethodInfo> cache;
			if (!s_Methods.TryGetValue(type, out cache))
			{
				cache = new Dictionary<string, MethodInfo>();
				s_Methods[type] = cache;
			}
			MethodInfo found;
			if (cache.TryGetValue(methodName, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length == 0)
						{
							found = m;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[methodName] = found;
			return found;
		}

		// Calls a message; an exception in the script is logged and the frame goes on.
		internal object Call(MethodInfo m, object value)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				return m.Invoke(this, ps.Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, this);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e, this);
			}
			return null;
		}

		internal bool CallMessage(string methodName, object value)
		{
			MethodInfo m = FindMethod(methodName);
			if (m == null)
			{
				return false;
			}
			Call(m, value);
			return true;
		}

		internal void Message(string methodName)
		{
			MethodInfo m = FindMethod(methodName);
			if (m != null)
			{
				IEnumerator routine = Call(m, null) as IEnumerator;
				if (routine != null && methodName == "Start")
				{
					StartCoroutine(routine);
				}
			}
		}

		// ---- lifecycle ----

		internal override void BecomeLive()
		{
			if (m_Destroyed || !m_GameObject.IsLive)
			{
				return;
			}
			if (!m_Awoken)
			{
				m_Awoken = true;
				Message("Awake");
				if (m_Destroyed || !m_GameObject.IsLive)
				{
					return;
				}
			}
			if (m_Enabled && !m_Live)
			{
				m_Live = true;
				Message("OnEnable");
			}
		}

		internal override void BecomeDead()
		{
			if (m_Live)
			{
				m_Live = false;
				Message("OnDisable");
			}
			StopAllCoroutines();
		}

		internal override void OnBehaviourDisabled()
		{
			if (m_Live)
			{
				m_Live = false;
				Message("OnDisable");
			}
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			BecomeDead();
			if (m_Awoken)
			{
				Message("OnDestroy");
			}
			base.DestroyNow();
			EngineHost.RemoveRef(EngineHost.s_Behaviours, this);
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (m_GameObject == null || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			m_Coroutines.Add(c);
			EngineHost.s_Coroutines.Add(c);
			c.Advance();
			return c;
		}

		/// <summary>
		/// Unity also has StartCoroutine taking just a method name; this stub has only the form
		/// with a value.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Call(m, value) as IEnumerator;
			if (routine == null)
			{
				return null;
			}
			Coroutine c = StartCoroutine(routine);
			if (c != null)
			{
				c.m_MethodName = methodName;
			}
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				if (c.m_Routine == routine)
				{
					c.Stop();
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				if (c.m_MethodName == methodName)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				c.Stop();
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
