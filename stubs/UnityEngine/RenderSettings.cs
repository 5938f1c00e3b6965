// Stands in for the Unity engine's RenderSettings (scene lighting values; nothing is drawn).
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;

		internal static void ResetStatics()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			ambientIntensity = 1f;
		}
	}
}
