using System;
using System.IO;

/// <summary>
/// A data file opened from a file system, read whole or piece by piece from its start.
/// </summary>
public class AFileBase : IDisposable
{
	private byte[] m_byData;
	private int m_nPos;

	/// <summary>
	/// f_strFullPath null makes a file that is not valid.
	/// </summary>
	public AFileBase(string f_strFullPath)
	{
		if (f_strFullPath != null && File.Exists(f_strFullPath))
		{
			m_byData = File.ReadAllBytes(f_strFullPath);
		}
	}

	public bool IsValid()
	{
		return m_byData != null;
	}

	public int GetSize()
	{
		return IsValid() ? m_byData.Length : 0;
	}

	/// <summary>
	/// Copies up to f_nSize bytes from the current position into f_byBuf and moves on; returns how
	/// many were copied.
	/// </summary>
	public int Read(ref byte[] f_byBuf, int f_nSize)
	{
		int count = Math.Min(f_nSize, GetSize() - m_nPos);
		if (count <= 0)
		{
			return 0;
		}
		Array.Copy(m_byData, m_nPos, f_byBuf, 0, count);
		m_nPos += count;
		return count;
	}

	public byte[] ReadAll()
	{
		return m_byData;
	}

	public void Dispose()
	{
		m_byData = null;
	}
}
