// Stands in for the Unity engine's AnimationCurve and Keyframe (Hermite curves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;

		public Keyframe(float time, float value)
		{
			// The value argument is dropped: this Keyframe keeps only time, unlike Unity's, which
			// stores value too.
			this.time = time;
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
	}
}
