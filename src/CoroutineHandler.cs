/*
 * Runs coroutines for code without its own MonoBehaviour, on one hidden host object made on first
 * start. Stop calls do nothing until a host exists, and destroying the host clears the shared
 * reference so the next start builds a new one.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineHandler
{
	public static Coroutine StartCoroutine(IEnumerator f_coroutine)
	{
		if (f_coroutine == null) {
			return null;
		}

		if(m_current == null) {
			GameObject coroutineHandler = new GameObject("CoroutineExecutioner : " + Guid.NewGuid());
			m_current = coroutineHandler.AddComponent<CoroutineExecutioner>();
		}

		// Unity will not start a coroutine on an inactive object, so the host is switched back on
		// first.
		if (!m_current.gameObject.activeSelf) {
			m_current.gameObject.SetActive(true);
		}
			return m_current.StartCoroutine(f_coroutine);
	}

	public static void StopCoroutine(IEnumerator f_coroutine)
	{
		if (m_current == null || f_coroutine == null) {
			return;
		}
		m_current.StopCoroutine(f_coroutine);
	}

	public static void StopCoroutine(Coroutine f_coroutine)
	{
		if (m_current == null || f_coroutine == null) {
			return;
		}
		m_current.StopCoroutine(f_coroutine);
	}

	public static void StopAllCoroutines()
	{
		if (m_current == null) {
			return;
		}
		m_current.StopAllCoroutines();
	}

	static CoroutineExecutioner m_current = null;
	sealed class CoroutineExecutioner : MonoBehaviour
	{
		void OnDestroy()
		{
			CoroutineHandler.m_current = null;
		}
	}
}
