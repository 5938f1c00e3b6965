// Stands in for the Unity engine's UnityEngine.Rendering.GraphicsDeviceType (what SystemInfo reports).
namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		Null = 4
	}
}
