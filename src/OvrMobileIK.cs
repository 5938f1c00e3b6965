/// <summary>
/// The mobile VR IK mode: while it is on, the character's head follows the tracked face instead
/// of looking at the camera.
/// </summary>
public static class OvrMobileIK
{
	public static bool IsModeVRIK { get; private set; }

	public static void InitStart()
	{
		IsModeVRIK = true;
	}

	public static void UninitEnd()
	{
		IsModeVRIK = false;
	}
}
