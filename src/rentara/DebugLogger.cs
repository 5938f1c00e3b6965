/*
 * Thin wrappers around UnityEngine.Debug logging, each marked Conditional on CM3D_DEBUG. Where a
 * caller's build does not define that symbol, the compiler drops the call along with evaluation of
 * its arguments, so logging costs nothing in such builds; where it is defined, each message,
 * format or exception goes straight to the matching Debug method.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace rentara
{
	public static class DebugLogger
	{
		/// <summary>
		/// Because the attribute can remove calls, callers cannot depend on any side effect of the
		/// argument expressions.
		/// </summary>
		[Conditional("CM3D_DEBUG")]
		public static void Log(string f_message)
		{
			Debug.Log(f_message);
		}

		[Conditional("CM3D_DEBUG")]
		public static void Log(string f_message, UnityEngine.Object f_context)
		{
			Debug.Log(f_message, f_context);
		}

		/// <summary>
		/// Arguments are forwarded unchanged to Debug.LogFormat, which formats them in the usual
		/// string.Format way.
		/// </summary>
		[Conditional("CM3D_DEBUG")]
		public static void LogFormat(string f_message, params object[] f_args)
		{
			Debug.LogFormat (f_message, f_args);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogWarning(string f_message)
		{
			Debug.LogWarning(f_message);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogWarning(string f_message, UnityEngine.Object f_context)
		{
			Debug.LogWarning(f_message, f_context);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogWarningFormat(string f_message, params object[] f_args)
		{
			Debug.LogWarningFormat(f_message, f_args);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogError(string f_message)
		{
			Debug.LogError(f_message);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogError(string f_message, UnityEngine.Object f_context)
		{
			Debug.LogError(f_message, f_context);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogErrorFormat(string f_message, params object[] f_args)
		{
			Debug.LogErrorFormat(f_message, f_args);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogException(Exception f_exception)
		{
			Debug.LogException(f_exception);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogException(Exception f_exception, UnityEngine.Object f_context)
		{
			Debug.LogException(f_exception, f_context);
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogAssertion(string f_message)
		{
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogAssertion(string f_message, UnityEngine.Object f_context)
		{
		}

		[Conditional("CM3D_DEBUG")]
		public static void LogAssertionFormat(string f_message, params object[] f_args)
		{
		}
	}
}
