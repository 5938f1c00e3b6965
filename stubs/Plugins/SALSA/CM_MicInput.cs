// Stands in for SALSA's microphone input (CrazyMinnow.SALSA.CM_MicInput): records the default microphone into the AudioSource that Salsa3D listens to.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
	public class CM_MicInput : MonoBehaviour
	{
		public AudioSource audioSrc;
		public int sampleRate = 44100;
		public bool isActive;

		// Like the add-on's auto start: recording begins when the component starts.
		void Start()
		{
			StartMicrophone();
		}

		public void Init()
		{
			if (audioSrc == null)
			{
				audioSrc = GetComponent<AudioSource>();
			}
		}

		/// <summary>
		/// A one-second looping recording played through the AudioSource.
		/// </summary>
		public void StartMicrophone()
		{
			Init();
			audioSrc.clip = Microphone.Start(null, true, 1, sampleRate);
			audioSrc.loop = true;
			audioSrc.Play();
			isActive = true;
		}

		public void StopMicrophone()
		{
			if (!isActive)
			{
				return;
			}
			Microphone.End(null);
			if (audioSrc != null)
			{
				audioSrc.Stop();
				audioSrc.clip = null;
			}
			isActive = false;
		}
	}
}
