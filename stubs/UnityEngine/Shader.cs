// Stands in for the Unity engine's Shader (a name; property names map to stable ids).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		private Shader(string name)
		{
			this.name = name;
			renderQueue = 2000;
		}

		public int renderQueue { get; private set; }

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
	}
}
