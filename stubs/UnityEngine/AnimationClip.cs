// Stands in for the Unity engine's AnimationClip (named curves on transform paths).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8
	}

	public class Motion : Object
	{
	}

	public class AnimationClip : Motion
	{
		internal class Curve
		{
			public string path;
			public Type type;
			public string propertyName;
			public AnimationCurve curve;
		}

		internal List<Curve> m_Curves = new List<Curve>();

		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }

		// The time of the last key of any curve.
		public float length
		{
			get
			{
				float len = 0f;
				foreach (Curve c in m_Curves)
				{
					if (c.curve != null && c.curve.length > 0)
						len = Mathf.Max(len, c.curve[c.curve.length - 1].time);
				}
				return len;
			}
		}

		// A null curve removes the property's curve, as in the engine.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.propertyName == propertyName);
			if (curve == null)
				return;
			Curve entry = new Curve();
			entry.path = relativePath;
			entry.type = type;
			entry.propertyName = propertyName;
			entry.curve = curve;
			m_Curves.Add(entry);
		}
	}
}
