// Stands in for the Unity engine's UnityEngine.Rendering types that the scripts name.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1
	}

	public enum CompareFunction
	{
		Never = 1,
		GreaterEqual = 7
	}
}
