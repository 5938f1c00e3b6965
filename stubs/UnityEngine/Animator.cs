// Stands in for the Unity engine's Animator (parameters and the current state; no state machine or clips are run).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		internal int m_Name;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;
		internal bool m_Loop;

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_FullPath || hash == m_Name;
		}

		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_Name; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public bool loop { get { return m_Loop; } }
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

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isHuman { get { return m_Avatar != null && m_Avatar.isHuman; } }
		public bool isInitialized { get { return m_Controller != null; } }
		public int layerCount { get { return m_Controller != null ? 1 : 0; } }

		// Changing the speed keeps the states where they are at this moment.
		public float speed
		{
			get { return m_Speed; }
			set
			{
				foreach (KeyValuePair<int, Layer> kv in m_Layers)
				{
					kv.Value.normalizedAtClock = NormalizedTime(kv.Value);
					kv.Value.clock = Time.time;
				}
				m_Speed = value;
			}
		}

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

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		// A normalizedTime of -infinity keeps the time when the state is already current, else starts at 0.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Layer l = GetLayer(layer);
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (l.state == stateName)
					return;
				normalizedTime = 0f;
			}
			l.state = stateName;
			l.normalizedAtClock = normalizedTime;
			l.clock = Time.time;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime)
		{
			Play(stateName, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = StringToHash(l.state);
			info.m_FullPath = StringToHash("Base Layer." + l.state);
			info.m_Length = StateLength(l.state);
			info.m_NormalizedTime = NormalizedTime(l);
			info.m_Speed = m_Speed;
			return info;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		private T GetParameter<T>(int id)
		{
			object value;
			if (m_Parameters.TryGetValue(id, out value) && value is T)
				return (T)value;
			return default(T);
		}

		public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return GetParameter<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return GetParameter<bool>(id); }
		public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }
		public float GetFloat(string name) { return GetParameter<float>(StringToHash(name)); }
		public float GetFloat(int id) { return GetParameter<float>(id); }
		public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Parameters[id] = value; }
		public int GetInteger(string name) { return GetParameter<int>(StringToHash(name)); }
		public int GetInteger(int id) { return GetParameter<int>(id); }

		// A trigger stays set until something consumes or resets it; with no state machine nothing consumes it.
		public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Parameters[id] = true; }
		public void ResetTrigger(string name) { m_Parameters[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Parameters[id] = false; }

		public void Rebind()
		{
			m_Layers.Clear();
		}

		public void Update(float deltaTime)
		{
		}

		// The transform mapped to the human bone in the avatar, searched for by name under this object.
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			if (m_Avatar == null)
				return null;
			string boneName = m_Avatar.GetBoneName(humanBoneId);
			return boneName != null ? FindDeep(transform, boneName) : null;
		}

		private static Transform FindDeep(Transform t, string name)
		{
			if (t.name == name)
				return t;
			foreach (Transform child in t)
			{
				Transform found = FindDeep(child, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
