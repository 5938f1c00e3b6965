// Stands in for the Unity engine's SceneManagement (a loaded scene holds what the host puts in it; loads finish next frame).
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

		internal int handle
		{
			get { return m_Handle; }
		}

		private SceneManager.SceneData Data
		{
			get { return SceneManager.Get(m_Handle); }
		}

		public string name
		{
			get { SceneManager.SceneData d = Data; return d != null ? d.m_Name : null; }
		}

		public int buildIndex
		{
			get { SceneManager.SceneData d = Data; return d != null ? d.m_BuildIndex : -1; }
		}

		public bool isLoaded
		{
			get { SceneManager.SceneData d = Data; return d != null && d.m_Loaded; }
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.s_GameObjects)
			{
				if (!go.m_Destroyed && m_Handle != 0 && go.m_SceneHandle == m_Handle && go.transform.parent == null)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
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
			public LoadSceneMode m_Mode;
		}

		private static List<SceneData> s_Scenes = new List<SceneData>();
		private static List<SceneData> s_Pending = new List<SceneData>();
		private static SceneData s_DontDestroy;
		private static SceneData s_Active;
		private static int s_NextHandle = 1;
		// Build indices go to scene names in the order they are first loaded.
		private static Dictionary<string, int> s_BuildIndices = new Dictionary<string, int>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static SceneManager()
		{
			Reset();
		}

		// A fresh "Untitled" scene, as the engine starts with one (build index -1: not in the build list).
		internal static void Reset()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_BuildIndices.Clear();
			sceneLoaded = null;
			activeSceneChanged = null;
			s_DontDestroy = new SceneData { m_Handle = s_NextHandle++, m_Name = "DontDestroyOnLoad", m_BuildIndex = -1, m_Loaded = true };
			s_Active = new SceneData { m_Handle = s_NextHandle++, m_Name = "Untitled", m_BuildIndex = -1, m_Loaded = true };
			s_Scenes.Add(s_Active);
		}

		internal static SceneData Get(int handle)
		{
			if (s_DontDestroy.m_Handle == handle)
			{
				return s_DontDestroy;
			}
			return s_Scenes.Find((d) => d.m_Handle == handle);
		}

		internal static int SceneForNewObject()
		{
			return Resources.s_BuildingAsset ? 0 : s_Active.m_Handle;
		}

		internal static int DontDestroyScene()
		{
			return s_DontDestroy.m_Handle;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_Active.m_Handle);
		}

		public static Scene GetSceneByName(string name)
		{
			SceneData d = s_Scenes.Find((s) => s.m_Name == name);
			return new Scene(d != null ? d.m_Handle : 0);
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
			int index;
			if (!s_BuildIndices.TryGetValue(sceneName, out index))
			{
				index = s_BuildIndices.Count;
				s_BuildIndices[sceneName] = index;
			}
			SceneData d = new SceneData { m_Handle = s_NextHandle++, m_Name = sceneName, m_BuildIndex = index, m_Mode = mode };
			s_Scenes.Add(d);
			s_Pending.Add(d);
		}

		// Unloads at once: the scene's objects are destroyed (the last scene stays).
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName)
		{
			SceneData d = s_Scenes.Find((s) => s.m_Name == sceneName);
			if (d == null || !d.m_Loaded || s_Scenes.Count <= 1)
			{
				return false;
			}
			Unload(d);
			if (s_Active == d)
			{
				SetActiveScene(new Scene(s_Scenes[0].m_Handle));
			}
			return true;
		}

		private static void Unload(SceneData d)
		{
			s_Scenes.Remove(d);
			d.m_Loaded = false;
			foreach (GameObject go in new Scene(d.m_Handle).GetRootGameObjects())
			{
				go.DestroyNow();
			}
		}

		// Called by the frame: finishes the loads asked for before it. A single load unloads every
		// other scene but DontDestroyOnLoad's; the loaded scene becomes the active one.
		internal static void ProcessPending()
		{
			foreach (SceneData d in s_Pending.ToArray())
			{
				s_Pending.Remove(d);
				if (!s_Scenes.Contains(d))
				{
					continue;
				}
				if (d.m_Mode == LoadSceneMode.Single)
				{
					foreach (SceneData old in s_Scenes.ToArray())
					{
						if (old != d && old.m_Loaded)
						{
							Unload(old);
						}
					}
				}
				d.m_Loaded = true;
				if (d.m_Mode == LoadSceneMode.Single)
				{
					Scene prev = new Scene(s_Active.m_Handle);
					s_Active = d;
					if (activeSceneChanged != null)
					{
						activeSceneChanged(prev, new Scene(d.m_Handle));
					}
				}
				if (sceneLoaded != null)
				{
					sceneLoaded(new Scene(d.m_Handle), d.m_Mode);
				}
			}
		}
	}
}
