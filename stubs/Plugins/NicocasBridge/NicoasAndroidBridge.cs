// Stands in for the streaming app's bridge (NicocasBridge.NicoasAndroidBridge): a host stand-in where the streaming app is not installed unless a test says it is.
using System;
using System.Collections;
using UnityEngine;

namespace NicocasBridge
{
	public class NicoasAndroidBridge : MonoBehaviour
	{
		// The host's streaming app: installed or not, and whether it is broadcasting.
		public static bool AppInstalled = false;
		public static bool Broadcasting = false;

		/// <summary>
		/// Asks the app whether it is broadcasting; the answer (or the error when the app is missing)
		/// comes back after a second, as from the app's service.
		/// </summary>
		public void CheckBroadcastingAsync(Action<bool> onResult, Action<Exception> onError)
		{
			StartCoroutine(CheckBroadcasting(onResult, onError));
		}

		IEnumerator CheckBroadcasting(Action<bool> onResult, Action<Exception> onError)
		{
			yield return new WaitForSeconds(1f);
			if (AppInstalled)
			{
				onResult(Broadcasting);
			}
			else
			{
				onError(new InvalidOperationException("nicocas is not installed"));
			}
		}

		public void OpenNicocas()
		{
			Debug.Log("NicoasAndroidBridge: open the streaming app");
		}
	}
}
