using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Text and window helpers.
/// </summary>
public static class NUty
{
	public enum ENCO
	{
		UTF8,
	}

	public static string ConvByteToString(ENCO f_eEnco, byte[] f_byBuf)
	{
		return Encoding.UTF8.GetString(f_byBuf);
	}

	/// <summary>
	/// There is no native window here, so the handle is always zero.
	/// </summary>
	public static IntPtr GetWindowHandle()
	{
		return IntPtr.Zero;
	}

	/// <summary>
	/// Shows the message in the log, as there is no native message box. Returns 1 (OK).
	/// </summary>
	public static int WinMessageBox(IntPtr f_hWnd, string f_strText, string f_strCaption, int f_nType)
	{
		Debug.LogWarning(f_strCaption + "\n" + f_strText);
		return 1;
	}
}
