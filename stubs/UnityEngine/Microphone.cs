// Stands in for the Unity engine's Microphone (a device: the host lists microphones; recordings are silent).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Microphone
	{
		private class Recording
		{
			public AudioClip clip;
		}

		private static readonly string[] s_DefaultDevices = new string[] { "Built-in Microphone" };
		private static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();

		// The microphones the host offers; one built-in microphone unless it sets others.
		public static string[] devices { get; set; } = s_DefaultDevices;

		// A null or empty name means the default device.
		private static string Resolve(string deviceName)
		{
			if (!string.IsNullOrEmpty(deviceName))
				return deviceName;
			return devices.Length > 0 ? devices[0] : "";
		}

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			string device = Resolve(deviceName);
			if (System.Array.IndexOf(devices, device) < 0)
			{
				Debug.LogError("Starting microphone failed: no such device '" + device + "'");
				return null;
			}
			Recording rec = new Recording();
			rec.clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			s_Recordings[device] = rec;
			return rec.clip;
		}

		public static void End(string deviceName)
		{
			s_Recordings.Remove(Resolve(deviceName));
		}

		internal static void ResetStatics()
		{
			s_Recordings.Clear();
			devices = s_DefaultDevices;
		}
	}
}
