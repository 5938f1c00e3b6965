// Stands in for the Unity engine's Cursor (state only).
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		Locked = 1
	}

	public class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }

		internal static void ResetStatics()
		{
			visible = true;
			lockState = CursorLockMode.None;
		}
	}
}
