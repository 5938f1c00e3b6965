// Stands in for UniAndroidPermission (Android run-time permissions): the user has granted what the app asks for unless a test says otherwise.
public enum AndroidPermission
{
	CAMERA,
	RECORD_AUDIO,
}

public static class UniAndroidPermission
{
	// What the user answers; a test may set false to reach the refusal path.
	public static bool Granted = true;

	public static bool IsPermitted(AndroidPermission permission)
	{
		return Granted;
	}
}
