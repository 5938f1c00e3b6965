// Stands in for the Unity engine's Handheld (a device: vibration and activity indicator do nothing).
namespace UnityEngine
{
	public class Handheld
	{
		public static void Vibrate()
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}
}
