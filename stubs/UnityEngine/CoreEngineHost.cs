// Stands in for the Unity engine's player loop: the host (the example, a test) advances frames with Step.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> s_GameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static List<Object> s_Destroys = new List<Object>();

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		// One frame: time, scene loads, FixedUpdate, Start, Update, coroutines, LateUpdate,
		// OnRenderObject (nothing is drawn), OnGUI, end-of-frame coroutines, then the destroys of the frame.
		public static void Step()
		{
			Time.Advance();
			SceneManagement.SceneManager.ProcessPending();

			SendToStarted("FixedUpdate");
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Live && !mb.m_Started)
				{
					mb.m_Started = true;
					mb.Message("Start");
				}
			}
			SendToStarted("Update");
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.IsReady(false))
				{
					c.Advance();
				}
			}
			SendToStarted("LateUpdate");
			SendToStarted("OnRenderObject");
			SendToStarted("OnGUI");
			GUI.EndFrame();
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.IsReady(true))
				{
					c.Advance();
				}
			}
			RunDestroys();
			Input.EndFrame();
		}

		// Sends the message to each started behaviour that is enabled on an active object.
		private static void SendToStarted(string methodName)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Live && mb.m_Started)
				{
					mb.Message(methodName);
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			s_Destroys.Add(obj);
		}

		// Removes this very item (a destroyed object compares equal to any other destroyed one).
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex((x) => ReferenceEquals(x, item));
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
		}

		private static void RunDestroys()
		{
			Object[] due = s_Destroys.ToArray();
			s_Destroys.Clear();
			foreach (Object obj in due)
			{
				if (obj is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
				}
				else if (!obj.m_Destroyed)
				{
					obj.DestroyNow();
				}
			}
		}

		// Destroys every object and clears scenes, time, input and the engine's static state (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_SceneHandle != 0)
				{
					go.DestroyNow();
				}
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.Reset();
			Screen.Reset();
			Random.InitState(Environment.TickCount);
			SceneManagement.SceneManager.Reset();
			// Other engine types clear their own statics in an internal static ResetStatics().
			foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
			{
				MethodInfo m = t.GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
				if (m != null && !t.IsGenericTypeDefinition)
				{
					m.Invoke(null, null);
				}
			}
		}
	}

	public static class Time
	{
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		// Every frame is one fixed step of 1/60 s.
		internal static void Advance()
		{
			frameCount++;
			deltaTime = 1f / 60f;
			time += deltaTime;
			unscaledTime += deltaTime;
			realtimeSinceStartup += deltaTime;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
		}
	}
}
