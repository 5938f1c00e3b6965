using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace rentara
{
	/// <summary>
	/// Ordered action list that runs either at once or one action per frame; the list is frozen
	/// while the coroutine runs.
	/// </summary>
	public class ActionHolder
	{
		public bool IsCoroutineRunning {
			get { return m_coroutine != null; }
		}

		/// <summary>
		/// Adds are ignored while the coroutine runs so the foreach in CoActionExecute is not
		/// invalidated.
		/// </summary>
		public void AddAction(Action f_action)
		{
			if (IsCoroutineRunning) {
				return;
			}
			m_actionList.Add(f_action);
		}

		public void AddAction(Action[] f_action)
		{
			if (IsCoroutineRunning) {
				return;
			}
			m_actionList.AddRange(f_action);
		}

		public void RemoveAction(Action f_action)
		{
			if (!m_actionList.Contains(f_action)) {
				return;
			}
			if (IsCoroutineRunning) {
				return;
			}
			m_actionList.Remove(f_action);
		}

		public void ResetAction()
		{
			StopActionCoroutine();
			m_actionList.Clear();
		}

		public void StartAction()
		{
			foreach(Action act in m_actionList)
			{
				act.SafeExecute();
			}
		}

		public void StartActionCoroutine()
		{
			// Any running pass is stopped first, so only one coroutine pass exists at a time. An
			// empty list is not started: its pass would end before the handle is stored.
			StopActionCoroutine();
			m_coroutine = m_actionList.Count > 0 ? CoroutineHandler.StartCoroutine(CoActionExecute()) : null;
		}

		public void StopActionCoroutine()
		{
			if (IsCoroutineRunning) {
				CoroutineHandler.StopCoroutine(m_coroutine);
				m_coroutine = null;
			}
		}

		IEnumerator CoActionExecute()
		{
			foreach (Action act in m_actionList) {
				act.SafeExecute();
				// Yields after each action, spreading the list over consecutive frames.
				yield return null;
			}
			// Clearing the handle on completion lets IsCoroutineRunning report false and allows
			// edits again.
			m_coroutine = null;
		}

		Coroutine m_coroutine;
		List<Action> m_actionList = new List<Action>();
	}
}
