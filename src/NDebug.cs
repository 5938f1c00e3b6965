using UnityEngine;

/// <summary>
/// Assertions and messages for the developer. A failed assert is logged as an error and the caller
/// carries on, as the callers expect.
/// </summary>
public static class NDebug
{
	public static void Assert(bool f_bCondition, string f_strMessage)
	{
		if (!f_bCondition)
		{
			Debug.LogError(f_strMessage);
		}
	}

	public static void Assert(string f_strMessage, bool f_bCondition)
	{
		Assert(f_bCondition, f_strMessage);
	}

	public static void Assert(string f_strMessage)
	{
		Assert(false, f_strMessage);
	}

	public static void AssertNull(bool f_bCondition)
	{
		Assert(f_bCondition, "null が含まれています。");
	}

	public static void MessageBox(string f_strTitle, string f_strMessage)
	{
		Debug.LogWarning(f_strTitle + "\n" + f_strMessage);
	}
}
