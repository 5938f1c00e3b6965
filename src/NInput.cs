using UnityEngine;

/// <summary>
/// Input that also covers VR controllers; with no VR device the keyboard and mouse are read.
/// </summary>
public static class NInput
{
	public static bool GetKey(KeyCode f_key)
	{
		return Input.GetKey(f_key);
	}

	public static bool GetMouseButtonUp(int f_nButton)
	{
		return Input.GetMouseButtonUp(f_nButton);
	}

	/// <summary>
	/// Polls the VR controllers; there are none here.
	/// </summary>
	public static void SelfUpdateVR()
	{
	}
}
