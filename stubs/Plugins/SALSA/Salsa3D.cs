// Stands in for SALSA lip sync (CrazyMinnow.SALSA): the level of the AudioSource's playing clip picks the small, medium or large mouth shape.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
	[System.Serializable]
	public class SayAmount
	{
		public float saySmall;
		public float sayMedium;
		public float sayLarge;
	}

	public class Salsa3D : MonoBehaviour
	{
		public AudioSource audioSrc;
		public float saySmallTrigger = 0.0005f;
		public float sayMediumTrigger = 0.003f;
		public float sayLargeTrigger = 0.005f;
		// Percent per second that each shape moves towards 0 or 100.
		public float blendSpeed = 1000f;
		public int sampleSize = 64;
		public SayAmount sayAmount = new SayAmount();
		// "Rest", "Small", "Medium" or "Large".
		public string say = "Rest";
		public float average;

		float[] m_aSamples;

		void Update()
		{
			if (audioSrc == null)
			{
				audioSrc = GetComponent<AudioSource>();
			}
			average = 0f;
			if (audioSrc != null && audioSrc.isPlaying && audioSrc.clip != null)
			{
				// The mean absolute sample over the window at the play position.
				if (m_aSamples == null || m_aSamples.Length != sampleSize)
				{
					m_aSamples = new float[sampleSize];
				}
				audioSrc.clip.GetData(m_aSamples, audioSrc.timeSamples);
				float sum = 0f;
				foreach (var s in m_aSamples)
				{
					sum += Mathf.Abs(s);
				}
				average = sum / m_aSamples.Length;
			}

			if (average >= sayLargeTrigger)
			{
				say = "Large";
			}
			else if (average >= sayMediumTrigger)
			{
				say = "Medium";
			}
			else if (average >= saySmallTrigger)
			{
				say = "Small";
			}
			else
			{
				say = "Rest";
			}

			float step = blendSpeed * Time.deltaTime;
			sayAmount.saySmall = Mathf.MoveTowards(sayAmount.saySmall, say == "Small" ? 100f : 0f, step);
			sayAmount.sayMedium = Mathf.MoveTowards(sayAmount.sayMedium, say == "Medium" ? 100f : 0f, step);
			sayAmount.sayLarge = Mathf.MoveTowards(sayAmount.sayLarge, say == "Large" ? 100f : 0f, step);
		}
	}
}
