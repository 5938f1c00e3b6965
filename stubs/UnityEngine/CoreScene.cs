// Stands in for the Unity engine's SceneManagement (scenes hold what the host builds in them; loads finish next frame).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		private int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		public int handle
		{
			get { return m_Handle; }
		}

		internal SceneManager.SceneData Data
		{
			get { return SceneManager.Get(m_Handle); }
		}

		public string name
		{
			get { SceneManager.SceneData d = Data; return d != null ? d.m_Name : null; }
		}

		public string path
		{
			get { SceneManager.SceneData d = Data; return d != null ? "Assets/Scenes/" + d.m_Name + ".unity" : null; }
		}

		public int buildIndex
		{
			get { SceneManager.SceneData d = Data; return d != null ? d.m_BuildIndex : -1; }
		}

		public bool isLoaded
		{
			get { SceneManager.SceneData d = Data; return d != null && d.m_Loaded; }
		}

		public int rootCount
		{
			get { return GetRootGameObjects().Length; }
		}

		public bool IsValid()
		{
			return Data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.s_GameObjects)
			{
				if (!go.m_Destroyed && go.m_SceneHandle == m_Handle && m_Handle != 0 && go.transform.parent == null)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle == rhs.m_Handle;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle != rhs.m_Handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).m_Handle == m_Handle;
		}

		public override int GetHashCode()
		{
			return m_Handle;
		}
	}

	public static class SceneManager
	{
		internal class SceneData
		{
			public int m_Handle;
			public string m_Name;
			public int m_BuildIndex;
			public bool m_Loaded;
		}

		private class PendingLoad
		{
			public SceneData m_Scene;
			public LoadSceneMode m_Mode;
			public bool m_Unload;
			public AsyncOperation m_Operation;
		}

		private static List<SceneData> s_Scenes = new List<SceneData>();
		private static SceneData s_DontDestroy;
		private static SceneData s_Active;
		private static int s_NextHandle = 1;
		private static int s_LoadingHandle;
		private static List<PendingLoad> s_Pending = new List<PendingLoad>();
		private static Dictionary<string, int> s_BuildIndices = new Dictionary<string, int>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static SceneManager()
		{
			Reset();
		}

		// A fresh "Untitled" scene, as the engine starts with (build index -1: not in the build list).
		internal static void Reset()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_BuildIndices.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
			s_LoadingHandle = 0;
			s_DontDestroy = new SceneData { m_Handle = s_NextHandle++, m_Name = "DontDestroyOnLoad", m_BuildIndex = -1, m_Loaded = true };
			s_Active = new SceneData { m_Handle = s_NextHandle++, m_Name = "Untitled", m_BuildIndex = -1, m_Loaded = true };
			s_Scenes.Add(s_Active);
		}

		internal static SceneData Get(int handle)
		{
			if (s_DontDestroy != null && s_DontDestroy.m_Handle == handle)
			{
				return s_DontDestroy;
			}
			foreach (SceneData d in s_Scenes)
			{
				if (d.m_Handle == handle)
				{
					return d;
				}
			}
			return null;
		}

		internal static int SceneForNewObject()
		{
			if (Resources.s_BuildingAsset)
			{
				return 0;
			}
			return s_LoadingHandle != 0 ? s_LoadingHandle : s_Active.m_Handle;
		}

		internal static int DontDestroyScene()
		{
			return s_DontDestroy.m_Handle;
		}

		public static int sceneCount
		{
			get { return s_Scenes.Count; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_Active.m_Handle);
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(s_Scenes[index].m_Handle);
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData d in s_Scenes)
			{
				if (d.m_Name == name)
				{
					return new Scene(d.m_Handle);
				}
			}
			return new Scene(0);
		}

		public static bool SetActiveScene(Scene scene)
		{
			SceneData d = Get(scene.handle);
			if (d == null || !d.m_Loaded || d == s_DontDestroy)
			{
				return false;
			}
			if (d != s_Active)
			{
				Scene prev = new Scene(s_Active.m_Handle);
				s_Active = d;
				if (activeSceneChanged != null)
				{
					activeSceneChanged(prev, scene);
				}
			}
			return true;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		// The scene is listed at once (not loaded yet) and loads at the start of the next frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			QueueLoad(sceneName, mode, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			QueueLoad(sceneName, mode, op);
			return op;
		}

		private static void QueueLoad(string sceneName, LoadSceneMode mode, AsyncOperation op)
		{
			int index;
			if (!s_BuildIndices.TryGetValue(sceneName, out index))
			{
				index = s_BuildIndices.Count;
				s_BuildIndices[sceneName] = index;
			}
			SceneData d = new SceneData { m_Handle = s_NextHandle++, m_Name = sceneName, m_BuildIndex = index };
			s_Scenes.Add(d);
			s_Pending.Add(new PendingLoad { m_Scene = d, m_Mode = mode, m_Operation = op });
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			SceneData d = Get(scene.handle);
			if (d == null || s_Scenes.Count <= 1)
			{
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add(new PendingLoad { m_Scene = d, m_Unload = true, m_Operation = op });
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName)
		{
			SceneData d = Get(GetSceneByName(sceneName).handle);
			if (d == null || !d.m_Loaded || s_Scenes.Count <= 1)
			{
				return false;
			}
			Unload(d);
			return true;
		}

		private static void Unload(SceneData d)
		{
			foreach (GameObject go in new Scene(d.m_Handle).GetRootGameObjects())
			{
				go.DestroyNow();
			}
			s_Scenes.Remove(d);
			d.m_Loaded = false;
			if (s_Active == d && s_Scenes.Count > 0)
			{
				SetActiveScene(new Scene(s_Scenes[0].m_Handle));
			}
			if (sceneUnloaded != null)
			{
				sceneUnloaded(new Scene(d.m_Handle));
			}
		}

		// Called by the frame: finishes the loads and unloads asked for before it.
		internal static void ProcessPending()
		{
			foreach (PendingLoad p in s_Pending.ToArray())
			{
				if (p.m_Operation != null && !p.m_Operation.allowSceneActivation)
				{
					p.m_Operation.SetProgress(0.9f);
					continue;
				}
				s_Pending.Remove(p);
				if (p.m_Unload)
				{
					if (s_Scenes.Contains(p.m_Scene))
					{
						Unload(p.m_Scene);
					}
				}
				else
				{
					Load(p.m_Scene, p.m_Mode);
				}
				if (p.m_Operation != null)
				{
					p.m_Operation.Finish();
				}
			}
		}

		private static void Load(SceneData d, LoadSceneMode mode)
		{
			if (!s_Scenes.Contains(d))
			{
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_Scenes.ToArray())
				{
					if (old != d && old.m_Loaded)
					{
						s_Scenes.Remove(old);
						old.m_Loaded = false;
						foreach (GameObject go in new Scene(old.m_Handle).GetRootGameObjects())
						{
							go.DestroyNow();
						}
						if (sceneUnloaded != null)
						{
							sceneUnloaded(new Scene(old.m_Handle));
						}
					}
				}
			}
			d.m_Loaded = true;
			Action build;
			if (EngineHost.SceneContents.TryGetValue(d.m_Name, out build))
			{
				int saved = s_LoadingHandle;
				s_LoadingHandle = d.m_Handle;
				try
				{
					build();
				}
				finally
				{
					s_LoadingHandle = saved;
				}
			}
			if (mode == LoadSceneMode.Single)
			{
				Time.LevelLoaded();
				Scene prev = new Scene(s_Active.m_Handle);
				s_Active = d;
				if (activeSceneChanged != null)
				{
					activeSceneChanged(prev, new Scene(d.m_Handle));
				}
			}
			if (sceneLoaded != null)
			{
				sceneLoaded(new Scene(d.m_Handle), mode);
			}
		}
	}
}
