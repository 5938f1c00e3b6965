// Stands in for the Unity engine's Shader (a name; property names map to stable ids).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		private static readonly List<string> s_PropertyNames = new List<string>();

		private Shader(string name)
		{
			this.name = name;
			renderQueue = 2000;
		}

		public int renderQueue { get; private set; }

		public bool isSupported { get { return true; } }

		// No shader is compiled here, so every name finds one (the same object for the same name).
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id))
			{
				id = s_PropertyNames.Count;
				s_PropertyNames.Add(name);
				s_PropertyIds[name] = id;
			}
			return id;
		}

		internal static string IDToProperty(int id)
		{
			return id >= 0 && id < s_PropertyNames.Count ? s_PropertyNames[id] : null;
		}
	}
}
