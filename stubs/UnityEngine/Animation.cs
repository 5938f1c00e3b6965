// Stands in for the Unity engine's legacy Animation and AnimationState (play state and time; no skinning).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	// Time runs from Time.time while the state is enabled; it is worked out when read, so no frame hook is needed.
	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Animation;
		private AnimationClip m_Clip;
		private string m_Name;
		private bool m_Enabled;
		private float m_Time;
		private float m_Clock;
		/// <summary>
		/// Speed stays 1 here and has no public setter, unlike Unity's settable
		/// AnimationState.speed, so the zero and negative speed branches in RawTime and EndClock
		/// never run.
		/// </summary>
		private float m_Speed = 1f;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_Name = name;
			weight = 0f;
			wrapMode = WrapMode.Default;
		}

		public AnimationClip clip { get { return m_Clip; } }
		public string name { get { return m_Name; } set { m_Name = value; } }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (wrapMode != WrapMode.Default)
					return wrapMode;
				if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default)
					return m_Clip.wrapMode;
				return m_Animation != null ? m_Animation.wrapMode : WrapMode.Once;
			}
		}

		public bool enabled
		{
			get
			{
				Refresh();
				return m_Enabled;
			}
			set
			{
				Refresh();
				m_Time = RawTime;
				m_Clock = Time.time;
				m_Enabled = value;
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
				m_Clock = Time.time;
			}
		}

		public float normalizedTime
		{
			get
			{
				float len = length;
				return len > 0f ? time / len : 0f;
			}
			set { time = value * length; }
		}

		private float RawTime
		{
			get { return m_Enabled ? m_Time + (Time.time - m_Clock) * m_Speed : m_Time; }
		}

		// The clock time at which a playing once-mode state reaches its end, or +infinity.
		internal float EndClock
		{
			get
			{
				WrapMode mode = EffectiveWrapMode;
				if (!m_Enabled || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || m_Speed == 0f)
					return float.PositiveInfinity;
				float target = m_Speed > 0f ? length : 0f;
				return m_Clock + (target - m_Time) / m_Speed;
			}
		}

		// A once-mode state stops at its end and rewinds, as in the engine.
		internal void Refresh()
		{
			if (m_Enabled && Time.time >= EndClock)
			{
				m_Enabled = false;
				m_Time = 0f;
				m_Clock = Time.time;
			}
		}

		internal void Start(float atClock)
		{
			m_Enabled = true;
			m_Clock = atClock;
		}

		internal void Stop()
		{
			m_Enabled = false;
			m_Time = 0f;
			m_Clock = Time.time;
		}
	}

	public class TrackedReference
	{
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField]
		private AnimationClip m_Clip;
		[SerializeField]
		private bool m_PlayAutomatically = true;
		[SerializeField]
		private WrapMode m_WrapMode = WrapMode.Default;

		private readonly List<AnimationState> m_States = new List<AnimationState>();
		private readonly List<AnimationState> m_Queue = new List<AnimationState>();

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				Refresh();
				return Find(name);
			}
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState s in m_States)
			{
				if (s.name == name)
					return s;
			}
			return null;
		}

		// Ends once-mode states that have run out and starts queued ones where the others left off.
		private void Refresh()
		{
			while (true)
			{
				float lastEnd = float.NegativeInfinity;
				bool anyPlaying = false;
				foreach (AnimationState s in m_States)
				{
					float end = s.EndClock;
					if (end <= Time.time)
					{
						lastEnd = Mathf.Max(lastEnd, end);
						s.Refresh();
					}
					else if (s.enabled)
					{
						anyPlaying = true;
					}
				}
				if (anyPlaying || m_Queue.Count == 0)
					return;
				AnimationState next = m_Queue[0];
				m_Queue.RemoveAt(0);
				next.time = 0f;
				next.weight = 1f;
				next.Start(float.IsNegativeInfinity(lastEnd) ? Time.time : lastEnd);
			}
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				foreach (AnimationState s in m_States)
				{
					if (s.enabled)
						return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null)
				m_States.Remove(old);
			m_States.Add(new AnimationState(this, clip, newName));
		}

		public bool Play(string animation, PlayMode mode)
		{
			Refresh();
			AnimationState state = Find(animation);
			if (state == null)
				return false;
			foreach (AnimationState s in m_States)
			{
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
					s.Stop();
			}
			state.weight = 1f;
			if (!state.enabled)
				state.Start(Time.time);
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			// fadeLength is ignored: the animation starts at once with weight 1, whereas Unity
			// blends the weights over fadeLength seconds.
			Play(animation, mode);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// Unity queues a fresh clone of the state on each call and returns that clone; this stub
		/// queues the named state itself, at most once, and returns it.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			Refresh();
			AnimationState state = Find(animation);
			if (state == null)
				return null;
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				state.Stop();
				Play(animation, mode);
			}
			else if (!m_Queue.Contains(state))
			{
				m_Queue.Add(state);
			}
			return state;
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState s in m_States)
				s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
				s.Stop();
			m_Queue.RemoveAll(q => q.name == name);
		}

		public IEnumerator GetEnumerator()
		{
			Refresh();
			return m_States.ToArray().GetEnumerator();
		}
	}
}
