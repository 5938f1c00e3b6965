// Stands in for the Unity engine's Animator (parameters and the current state; no state machine or clips are run).
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal float m_NormalizedTime;

		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class Animator : Behaviour
	{
		// A state's length when the controller has no clip of its name: its art is absent.
		private const float kDefaultStateLength = 1f;

		private class Layer
		{
			public string state = "";
			public float normalizedAtClock;
			public float clock;
		}

		[SerializeField]
		private RuntimeAnimatorController m_Controller;
		[SerializeField]
		private Avatar m_Avatar;
		[SerializeField]
		private float m_Speed = 1f;

		private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		private readonly Dictionary<int, Layer> m_Layers = new Dictionary<int, Layer>();

		public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }

		// The engine hashes names with CRC32.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		private float StateLength(string state)
		{
			if (m_Controller != null)
			{
				foreach (AnimationClip clip in m_Controller.animationClips)
				{
					if (clip != null && clip.name == state && clip.length > 0f)
						return clip.length;
				}
			}
			return kDefaultStateLength;
		}

		private float NormalizedTime(Layer layer)
		{
			float t = enabled ? (Time.time - layer.clock) * m_Speed : 0f;
			return layer.normalizedAtClock + t / StateLength(layer.state);
		}

		private Layer GetLayer(int layer)
		{
			if (layer < 0)
				layer = 0;
			Layer l;
			if (!m_Layers.TryGetValue(layer, out l))
			{
				l = new Layer();
				l.clock = Time.time;
				m_Layers[layer] = l;
			}
			return l;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_NormalizedTime = NormalizedTime(l);
			return info;
		}

		public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
		public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
		public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }

		// A trigger stays set until something consumes or resets it; with no state machine nothing consumes it.
		public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { m_Parameters[StringToHash(name)] = false; }

		public void Update(float deltaTime)
		{
		}
	}
}
