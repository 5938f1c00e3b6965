// Stands in for the Unity engine's AnimationCurve and Keyframe (Hermite curves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		private List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		// Returns the new key's index, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (m_Keys[i].time == key.time)
					return -1;
				if (m_Keys[i].time > key.time)
				{
					m_Keys.Insert(i, key);
					return i;
				}
			}
			m_Keys.Add(key);
			return m_Keys.Count - 1;
		}

		public void RemoveKey(int index)
		{
			m_Keys.RemoveAt(index);
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0)
				return 0f;
			if (n == 1 || time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time)
				return m_Keys[n - 1].value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * k0.outTangent * dt + h01 * k1.value + h11 * k1.inTangent * dt;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
		}
	}
}
