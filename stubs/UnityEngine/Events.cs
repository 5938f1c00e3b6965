// Stands in for the Unity engine's UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// Runtime listeners only; an editor's persistent listeners do not exist here.
	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so a copy made by Instantiate starts with none.
		[NonSerialized]
		private List<Delegate> m_Calls;

		private List<Delegate> calls
		{
			get
			{
				if (m_Calls == null)
				{
					m_Calls = new List<Delegate>();
				}
				return m_Calls;
			}
		}

		protected void AddCall(Delegate call)
		{
			if (call != null)
			{
				calls.Add(call);
			}
		}

		protected void RemoveCall(Delegate call)
		{
			calls.RemoveAll(d => d.Equals(call));
		}

		// A copy, so listeners added or removed while invoking take effect on the next Invoke.
		protected Delegate[] GetCalls()
		{
			return calls.ToArray();
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveCall(call);
		}

		public void Invoke()
		{
			foreach (Delegate d in GetCalls())
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in GetCalls())
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in GetCalls())
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate d in GetCalls())
			{
				((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate d in GetCalls())
			{
				((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
			}
		}
	}
}
