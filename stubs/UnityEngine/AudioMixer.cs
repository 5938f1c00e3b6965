// Stands in for the Unity engine's UnityEngine.Audio.AudioMixer and AudioMixerGroup (exposed parameters kept by name).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_Parameters[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
		// A group always belongs to a mixer; the host that builds one gets a fresh mixer with it.
		public AudioMixerGroup()
		{
			audioMixer = new AudioMixer();
		}

		public AudioMixer audioMixer { get; private set; }
	}
}
