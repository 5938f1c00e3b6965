// Stands in for the Unity engine's Coroutine and its yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	// Yielded like a nested IEnumerator: the coroutine waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_Predicate(); }
		}
	}

	// A running coroutine: a stack of IEnumerators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		private Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private object m_Wait;
		private int m_WaitFrame;
		private float m_WaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			if (m_Done)
			{
				return;
			}
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
			EngineHost.s_Coroutines.Remove(this);
		}

		// Whether the coroutine may go on in this phase of the frame.
		internal bool IsReady(bool endOfFrame)
		{
			if (m_Done)
			{
				return false;
			}
			if (m_Wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (m_Wait is Coroutine)
			{
				return ((Coroutine)m_Wait).m_Done;
			}
			if (m_Wait is AsyncOperation)
			{
				return ((AsyncOperation)m_Wait).isDone;
			}
			if (Time.frameCount <= m_WaitFrame)
			{
				return false;
			}
			if (m_Wait is WaitForSeconds)
			{
				return Time.time >= m_WaitUntil - 0.00001f;
			}
			return true;
		}

		internal void Advance()
		{
			while (!m_Done)
			{
				if (m_Stack.Count == 0)
				{
					Stop();
					// Those that waited for this one go on at once.
					foreach (Coroutine c in EngineHost.s_Coroutines.ToArray())
					{
						if (c.m_Wait == this)
						{
							c.Advance();
						}
					}
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, m_Owner);
					Stop();
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				m_Wait = y;
				m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds)
				{
					m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				}
				return;
			}
		}
	}
}
