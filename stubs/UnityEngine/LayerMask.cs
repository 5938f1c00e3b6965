// Stands in for the Unity engine's LayerMask (the layer masks the scripts build; no physics).
namespace UnityEngine
{
	public struct LayerMask
	{
		// The engine's built-in layers; the project's own are not known here.
		private static readonly string[] s_LayerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask();
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(s_LayerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
