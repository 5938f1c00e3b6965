// Stands in for the Unity engine's Input, Touch, TouchPhase and KeyCode: the host or a test puts the state in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		T = 116,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Mouse0 = 323
	}

	/// <summary>
	/// Unity also has a Stationary phase, value 2, which this stub lacks.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static Touch[] s_Touches = new Touch[0];
		private static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		private static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		private static Gyroscope s_Gyro;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Nothing but Reset sets this in this stub, so it stays zero; Unity reads the device's
		/// accelerometer.
		/// </summary>
		public static Vector3 acceleration { get; private set; }
		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return s_Touches[index];
		}

		public static Gyroscope gyro
		{
			get
			{
				if (s_Gyro == null)
				{
					s_Gyro = new Gyroscope();
				}
				return s_Gyro;
			}
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis never set gives 0 here; Unity throws an ArgumentException for an axis its
			// input manager doesn't define.
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// ---- for the host ----

		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches ?? new Touch[0];
		}

		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		// Presses or releases a key; mouse button n is KeyCode.Mouse0 + n.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && s_Held.Add(key))
			{
				s_Down.Add(key);
			}
			else if (!pressed && s_Held.Remove(key))
			{
				s_Up.Add(key);
			}
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_Axes.Clear();
			s_Gyro = null;
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}
}
