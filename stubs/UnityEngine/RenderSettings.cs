// Stands in for the Unity engine's RenderSettings (scene lighting values; nothing is drawn).
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static Material skybox { get; set; }

		internal static void ResetStatics()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			ambientIntensity = 1f;
			fog = false;
			fogColor = Color.gray;
			fogMode = FogMode.ExponentialSquared;
			fogDensity = 0.01f;
			skybox = null;
		}
	}
}
