// Stands in for the Unity engine's Application, Debug, Screen, SystemInfo, QualitySettings and Random.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		private static string s_DataPath;
		private static string s_PersistentDataPath;

		// The folder holding Resources/ and GameData/; unset, the first folder upwards that has GameData/.
		public static string dataPath
		{
			get
			{
				if (s_DataPath == null)
				{
					s_DataPath = FindDataPath(Directory.GetCurrentDirectory()) ?? FindDataPath(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				}
				return s_DataPath;
			}
			set { s_DataPath = value; }
		}

		private static string FindDataPath(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "GameData")))
				{
					return d.FullName;
				}
			}
			return null;
		}

		// The save folder; unset, a fresh temporary folder.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "persistent_" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(s_PersistentDataPath);
				}
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		public static bool isPlaying
		{
			// Always true here; in Unity it is false in the editor outside Play mode.
			get { return true; }
		}

		// Sends OnApplicationQuit to the scripts; the host sees EngineHost.QuitRequested and stops.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in EngineHost.s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed)
				{
					mb.Message("OnApplicationQuit");
				}
			}
			EngineHost.QuitRequested = true;
		}

		// No browser here: the request is logged.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void Reset()
		{
			EngineHost.QuitRequested = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		/// <summary>
		/// The context object is dropped; Unity uses it to link the message to that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		/// <summary>
		/// Both draw calls do nothing here; Unity shows them as lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// The window the host shows; SetResolution sets its size.
	public static class Screen
	{
		private static int s_Width;
		private static int s_Height;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = s_Width, height = s_Height }; }
		}

		/// <summary>
		/// fullscreen is ignored; only the stored width and height change.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void Reset()
		{
			// Until SetResolution is called, width and height report this fixed size, not a real
			// window's.
			s_Width = 1920;
			s_Height = 1080;
		}

		static Screen()
		{
			Reset();
		}
	}

	// What this machine reports; there is no graphics device.
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		public static string processorType
		{
			// Gives the architecture name from RuntimeInformation, not a processor model string as
			// Unity does.
			get { return RuntimeInformation.ProcessArchitecture.ToString(); }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}

		public static string graphicsDeviceName
		{
			get { return "Null Device"; }
		}

		public static Rendering.GraphicsDeviceType graphicsDeviceType
		{
			get { return Rendering.GraphicsDeviceType.Null; }
		}

		public static string deviceModel
		{
			// Gives the machine name, whereas Unity reports the hardware model.
			get { return Environment.MachineName; }
		}
	}

	public enum ShadowResolution
	{
		Low = 0,
		Medium = 1,
		High = 2,
		VeryHigh = 3
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static ShadowResolution shadowResolution { get; set; }
	}

	public static class Random
	{
		// Seeded from the clock on each run, as the engine does; a fixed sequence needs InitState.
		private static System.Random s_Random = new System.Random(Environment.TickCount);

		public static void InitState(int seed)
		{
			s_Random = new System.Random(seed);
		}

		// max is excluded; when max <= min, min comes back.
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}
	}
}
