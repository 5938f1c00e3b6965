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
		ClampForever = 8,
		Clamp = 1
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

		public AnimationClip()
		{
			frameRate = 60f;
		}

		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }
		public float frameRate { get; set; }
		public Bounds localBounds { get; set; }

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

		public bool empty { get { return m_Curves.Count == 0; } }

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

		public void ClearCurves()
		{
			m_Curves.Clear();
		}

		public void EnsureQuaternionContinuity()
		{
		}

		// Puts the curves' values at the time onto the transforms under go.
		public void SampleAnimation(GameObject go, float time)
		{
			Dictionary<Transform, Vector4[]> poses = new Dictionary<Transform, Vector4[]>();
			foreach (Curve c in m_Curves)
			{
				if (c.type != typeof(Transform))
					continue;
				Transform t = string.IsNullOrEmpty(c.path) ? go.transform : go.transform.Find(c.path);
				if (t == null)
					continue;
				Vector4[] pose;
				if (!poses.TryGetValue(t, out pose))
				{
					Quaternion r = t.localRotation;
					pose = new Vector4[] { t.localPosition, new Vector4(r.x, r.y, r.z, r.w), t.localScale };
					poses[t] = pose;
				}
				string prop = c.propertyName.StartsWith("m_") ? c.propertyName.Substring(2) : c.propertyName;
				int dot = prop.LastIndexOf('.');
				if (dot < 0)
					continue;
				string field = prop.Substring(0, dot);
				int axis = "xyzw".IndexOf(prop.Substring(dot + 1), StringComparison.Ordinal);
				int slot = field == "LocalPosition" || field == "localPosition" ? 0 : field == "LocalRotation" || field == "localRotation" ? 1 : field == "LocalScale" || field == "localScale" ? 2 : -1;
				if (slot < 0 || axis < 0)
					continue;
				pose[slot][axis] = c.curve.Evaluate(time);
			}
			foreach (KeyValuePair<Transform, Vector4[]> kv in poses)
			{
				Vector4 q = kv.Value[1];
				kv.Key.localPosition = kv.Value[0];
				kv.Key.localRotation = new Quaternion(q.x, q.y, q.z, q.w).normalized;
				kv.Key.localScale = kv.Value[2];
			}
		}
	}
}
