// Stands in for the Unity engine's AudioClip (interleaved float samples kept in memory).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);

		private float[] m_Data;
		private int m_Samples;
		private int m_Channels;
		private int m_Frequency;

		private AudioClip()
		{
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream, null, null);
		}

		// The reader callback, when given, fills the whole clip at once.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
		{
			if (channels <= 0)
				throw new ArgumentException("Number of channels must be greater than zero.");
			if (lengthSamples <= 0)
				throw new ArgumentException("Length of created clip must be larger than 0");
			if (frequency <= 0)
				throw new ArgumentException("Frequency in created clip must be greater than 0");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			// The stream flag is ignored, so a streamed clip behaves here like one fully held in
			// memory.
			clip.m_Data = new float[lengthSamples * channels];
			if (pcmsetpositioncallback != null)
				pcmsetpositioncallback(0);
			if (pcmreadercallback != null)
				pcmreadercallback(clip.m_Data);
			return clip;
		}

		public float length { get { return (float)m_Samples / m_Frequency; } }
		public int frequency { get { return m_Frequency; } }
		internal int channelCount { get { return m_Channels; } }

		// Reads data.Length interleaved values from the sample frame offsetSamples on, wrapping round the clip's end.
		public bool GetData(float[] data, int offsetSamples)
		{
			if (m_Data.Length == 0)
				return false;
			int start = offsetSamples * m_Channels;
			for (int i = 0; i < data.Length; i++)
				data[i] = m_Data[(start + i) % m_Data.Length];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_Data.Length == 0 || offsetSamples < 0 || offsetSamples >= m_Samples)
				return false;
			int start = offsetSamples * m_Channels;
			for (int i = 0; i < data.Length; i++)
				m_Data[(start + i) % m_Data.Length] = data[i];
			return true;
		}

		internal override Object CloneObject()
		{
			AudioClip copy = (AudioClip)base.CloneObject();
			copy.m_Data = (float[])m_Data.Clone();
			return copy;
		}
	}
}
