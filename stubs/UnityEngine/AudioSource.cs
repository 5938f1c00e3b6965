// Stands in for the Unity engine's AudioSource (play state, position and the playing clip's spectrum; no sound is made).
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>
	/// Works out the play position from the unscaled clock and a spectrum from the clip's sample
	/// data, making no sound; this enum has only BlackmanHarris, whereas Unity's FFTWindow offers
	/// several windows.
	/// </summary>
	public enum FFTWindow
	{
		BlackmanHarris = 5
	}

	// The play position runs from the unscaled clock while playing, worked out when read.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_Clip;
		[SerializeField]
		private float m_Pitch = 1f;
		[SerializeField]
		private bool m_Loop;
		[SerializeField]
		private AudioMixerGroup m_OutputAudioMixerGroup;

		private bool m_Playing;
		private bool m_Paused;
		private float m_Time;
		private float m_Clock;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (m_Clip != value)
					Stop();
				m_Clip = value;
			}
		}

		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }

		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				m_Time = time;
				m_Clock = Time.unscaledTime;
				m_Pitch = value;
			}
		}

		public bool loop
		{
			get { return m_Loop; }
			set
			{
				m_Time = time;
				m_Clock = Time.unscaledTime;
				m_Loop = value;
			}
		}

		private float RawTime
		{
			get { return m_Playing && !m_Paused ? m_Time + (Time.unscaledTime - m_Clock) * m_Pitch : m_Time; }
		}

		// A clip that is not looped stops at its end.
		private void Refresh()
		{
			if (!m_Playing || m_Clip == null)
				return;
			float t = RawTime;
			float len = m_Clip.length;
			if (m_Loop)
			{
				if (len > 0f && (t >= len || t < 0f))
				{
					m_Time = Mathf.Repeat(t, len);
					m_Clock = Time.unscaledTime;
				}
			}
			else if (t >= len || t < 0f)
			{
				m_Playing = false;
				m_Paused = false;
				m_Time = 0f;
			}
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				return m_Playing && !m_Paused && m_Clip != null;
			}
		}

		public float time
		{
			get
			{
				Refresh();
				return RawTime;
			}
			set
			{
				m_Time = value;
				m_Clock = Time.unscaledTime;
			}
		}

		public int timeSamples
		{
			get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
			set { time = m_Clip != null ? (float)value / m_Clip.frequency : 0f; }
		}

		public void Play()
		{
			if (m_Clip == null)
				return;
			if (!m_Paused)
				m_Time = 0f;
			m_Playing = true;
			m_Paused = false;
			m_Clock = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		// The magnitudes of a Blackman-Harris windowed transform of the 2 * samples.Length frames
		// at the play position of the channel; all 0 while nothing plays.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			System.Array.Clear(samples, 0, samples.Length);
			if (!isPlaying)
				return;
			int ch = m_Clip.channelCount;
			int m = samples.Length * 2;
			float[] data = new float[m * ch];
			m_Clip.GetData(data, timeSamples);
			double[] x = new double[m];
			double[] cos = new double[m];
			double[] sin = new double[m];
			for (int n = 0; n < m; n++)
			{
				double a = 2.0 * System.Math.PI * n / m;
				// Blackman-Harris is applied whatever window is passed, unlike Unity, which uses
				// the chosen window.
				double w = 0.35875 - 0.48829 * System.Math.Cos(a) + 0.14128 * System.Math.Cos(2 * a) - 0.01168 * System.Math.Cos(3 * a);
				x[n] = data[n * ch + channel] * w;
				cos[n] = System.Math.Cos(a);
				sin[n] = System.Math.Sin(a);
			}
			for (int k = 0; k < samples.Length; k++)
			{
				double re = 0.0, im = 0.0;
				for (int n = 0; n < m; n++)
				{
					int i = (int)((long)k * n % m);
					re += x[n] * cos[i];
					im -= x[n] * sin[i];
				}
				samples[k] = (float)(System.Math.Sqrt(re * re + im * im) / m);
			}
		}
	}
}
