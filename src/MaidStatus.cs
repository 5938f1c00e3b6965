/*
 * Holds a maid's first and last name. They are written as a header string, a version and two
 * length-prefixed strings. Deserialize fills this instance, while the static DeserializePre builds
 * a new one, and both expect the layout Serialize writes.
 */
using System.IO;
using UnityEngine;

// ********************************************************************************
//
/// MaidStatus
/**
 \brief
 メイドステータス情報
*/
//
// ********************************************************************************
public class MaidStatus
{
	public string m_firstName = string.Empty;	//名前Firstname
	public string m_lastName = string.Empty;	//名前Lastname

	/// <summary>
	/// 保存
	/// </summary>
	public void Serialize(System.IO.BinaryWriter f_bwWrite)
	{
		f_bwWrite.Write("CC_MAIDSTATUS");
		f_bwWrite.Write(Misc.GAME_VERSION);
		f_bwWrite.Write(m_firstName);
		f_bwWrite.Write(m_lastName);
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	public void Deserialize(System.IO.BinaryReader f_brRead)
	{
		string strHeader = f_brRead.ReadString();
		NDebug.Assert(strHeader == "CC_MAIDSTATUS", "メイドステータスのヘッダーが不正です。");
		// The version has to be read to move the stream past it before the names.
		int nVersion = f_brRead.ReadInt32();
		m_firstName = f_brRead.ReadString();
		m_lastName = f_brRead.ReadString();
	}

	/// <summary>
	/// 詳細データのみを読み込み
	/// </summary>
	public static MaidStatus DeserializePre(System.IO.BinaryReader f_brRead)
	{
		// Follows the same steps as Deserialize but returns a new object, so no existing status is
		// changed.
		string strHeader = f_brRead.ReadString();
		NDebug.Assert(strHeader == "CC_MAIDSTATUS", "メイドステータスのヘッダーが不正です。");
		MaidStatus ms = new MaidStatus();
		int nVersion = f_brRead.ReadInt32();
		ms.m_firstName = f_brRead.ReadString();
		ms.m_lastName = f_brRead.ReadString();
		return ms;
	}
}
