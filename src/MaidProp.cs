/*
 * Holds one character property and writes it in two binary forms. Serialize and Deserialize carry
 * every field plus the four per-slot adjustment tables in one fixed order that both must keep, so
 * a change to one needs the same change in the other. SerializeLowCapacity and its reader keep
 * only a slider value or a part's file names, and rebuild the RIDs from those names. Both readers
 * set the dirty flags, so the loaded data is applied again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One property of a character: a slider value (types 1 and 2) or a part's menu file (type 3),
/// with its dirty flags and the per-slot adjustments saved for the file worn.
/// </summary>
public class MaidProp
{
	public string name = string.Empty;
	public int type;
	public int idx;
	public int min;
	public int max;
	public int value_Default;
	public int value;
	public int temp_value;
	public int value_LinkMAX;
	public string strFileName = string.Empty;
	public int nFileNameRID;
	public string strTempFileName = string.Empty;
	public int nTempFileNameRID;
	public bool boDut;
	public bool boTempDut;
	public bool boAdjustDut;
	public bool bSubDut;
	public bool bNoScale;
	public List<SubProp> listSubProp;
	/// <summary>
	/// In all four tables, the int in each pair is written and read as a RID next to the slot's
	/// data.
	/// </summary>
	public Dictionary<TBody.SlotID, KeyValuePair<int, BoneAttachPos>> m_dicTBodySkinPos = new Dictionary<TBody.SlotID, KeyValuePair<int, BoneAttachPos>>();
	public Dictionary<TBody.SlotID, Dictionary<string, KeyValuePair<int, VtxAttachPos>>> m_dicTBodyAttachPos = new Dictionary<TBody.SlotID, Dictionary<string, KeyValuePair<int, VtxAttachPos>>>();
	public Dictionary<TBody.SlotID, KeyValuePair<int, MatPropSave>> m_dicMaterialProp = new Dictionary<TBody.SlotID, KeyValuePair<int, MatPropSave>>();
	public Dictionary<TBody.SlotID, KeyValuePair<int, Dictionary<string, float>>> m_dicBoneLength = new Dictionary<TBody.SlotID, KeyValuePair<int, Dictionary<string, float>>>();

	public void Serialize(BinaryWriter f_bwWrite)
	{
		// Deserialize asserts this header and then reads the version that follows.
		f_bwWrite.Write("CM3D2_MPROP");
		f_bwWrite.Write(Misc.GAME_VERSION);
		f_bwWrite.Write(idx);
		f_bwWrite.Write(name);
		f_bwWrite.Write(type);
		f_bwWrite.Write(value_Default);
		f_bwWrite.Write(value);
		f_bwWrite.Write(value_LinkMAX);
		f_bwWrite.Write(min);
		f_bwWrite.Write(max);
		f_bwWrite.Write(strFileName);
		f_bwWrite.Write(nFileNameRID);
		// -1 means no sub list; a missing sub number is written as an empty entry.
		f_bwWrite.Write(listSubProp == null ? -1 : listSubProp.Count);
		if (listSubProp != null)
		{
			foreach (SubProp sp in listSubProp)
			{
				// A presence flag per entry keeps null entries in place, so the indices of the
				// other entries still match after loading.
				f_bwWrite.Write(sp != null);
				if (sp != null)
				{
					f_bwWrite.Write(sp.strFileName);
					f_bwWrite.Write(sp.nFileNameRID);
					f_bwWrite.Write(sp.fTexMulAlpha);
					f_bwWrite.Write(sp.strSlotName);
				}
			}
		}
		f_bwWrite.Write(m_dicTBodySkinPos.Count);
		foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, BoneAttachPos>> kv in m_dicTBodySkinPos)
		{
			// Slots are written as their int value, so renumbering TBody.SlotID changes what saved
			// data means.
			f_bwWrite.Write((int)kv.Key);
			f_bwWrite.Write(kv.Value.Key);
			f_bwWrite.Write(kv.Value.Value.bEnable);
			// Each PosRotScale is ten floats: position x, y, z, then rotation x, y, z, w, then
			// scale x, y, z.
			WritePrs(f_bwWrite, kv.Value.Value.pss);
		}
		f_bwWrite.Write(m_dicTBodyAttachPos.Count);
		foreach (KeyValuePair<TBody.SlotID, Dictionary<string, KeyValuePair<int, VtxAttachPos>>> kv in m_dicTBodyAttachPos)
		{
			f_bwWrite.Write((int)kv.Key);
			f_bwWrite.Write(kv.Value.Count);
			foreach (KeyValuePair<string, KeyValuePair<int, VtxAttachPos>> ap in kv.Value)
			{
				f_bwWrite.Write(ap.Key);
				f_bwWrite.Write(ap.Value.Key);
				f_bwWrite.Write(ap.Value.Value.bEnable);
				f_bwWrite.Write(ap.Value.Value.vtxcount);
				f_bwWrite.Write(ap.Value.Value.vidx);
				WritePrs(f_bwWrite, ap.Value.Value.prs);
			}
		}
		f_bwWrite.Write(m_dicMaterialProp.Count);
		foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, MatPropSave>> kv in m_dicMaterialProp)
		{
			f_bwWrite.Write((int)kv.Key);
			f_bwWrite.Write(kv.Value.Key);
			f_bwWrite.Write(kv.Value.Value.nMatNo);
			f_bwWrite.Write(kv.Value.Value.strPropName);
			f_bwWrite.Write(kv.Value.Value.strTypeName);
			f_bwWrite.Write(kv.Value.Value.strValue);
		}
		f_bwWrite.Write(m_dicBoneLength.Count);
		foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, Dictionary<string, float>>> kv in m_dicBoneLength)
		{
			f_bwWrite.Write((int)kv.Key);
			f_bwWrite.Write(kv.Value.Key);
			f_bwWrite.Write(kv.Value.Value.Count);
			foreach (KeyValuePair<string, float> len in kv.Value.Value)
			{
				f_bwWrite.Write(len.Key);
				f_bwWrite.Write(len.Value);
			}
		}
	}

	public void Deserialize(BinaryReader f_brRead)
	{
		string head = f_brRead.ReadString();
		NDebug.Assert(head == "CM3D2_MPROP", "メイドプロパティのヘッダーが不正です。");
		int ver = f_brRead.ReadInt32();
		idx = f_brRead.ReadInt32();
		name = f_brRead.ReadString();
		type = f_brRead.ReadInt32();
		value_Default = f_brRead.ReadInt32();
		value = f_brRead.ReadInt32();
		// The temporary value and file start out matching the loaded state.
		temp_value = value;
		value_LinkMAX = f_brRead.ReadInt32();
		min = f_brRead.ReadInt32();
		max = f_brRead.ReadInt32();
		strFileName = f_brRead.ReadString();
		nFileNameRID = f_brRead.ReadInt32();
		strTempFileName = string.Empty;
		nTempFileNameRID = 0;
		int nSub = f_brRead.ReadInt32();
		listSubProp = null;
		// A count of -1 gives a null list and a count of 0 gives an empty one.
		if (0 <= nSub)
		{
			listSubProp = new List<SubProp>();
			for (int i = 0; i < nSub; i++)
			{
				SubProp sp = null;
				if (f_brRead.ReadBoolean())
				{
					sp = new SubProp();
					sp.strFileName = f_brRead.ReadString();
					sp.nFileNameRID = f_brRead.ReadInt32();
					sp.fTexMulAlpha = f_brRead.ReadSingle();
					sp.strSlotName = f_brRead.ReadString();
					// Loaded sub items are marked dirty so they are applied.
					sp.bDut = true;
				}
				listSubProp.Add(sp);
			}
		}
		// Each table is cleared before reading, so the loaded state fully replaces the old one.
		m_dicTBodySkinPos.Clear();
		int nCount = f_brRead.ReadInt32();
		for (int i = 0; i < nCount; i++)
		{
			TBody.SlotID slot = (TBody.SlotID)f_brRead.ReadInt32();
			int rid = f_brRead.ReadInt32();
			BoneAttachPos bap = new BoneAttachPos();
			bap.bEnable = f_brRead.ReadBoolean();
			// ReadPrs fills the object that bap.pss already holds rather than assigning a new one.
			ReadPrs(f_brRead, bap.pss);
			m_dicTBodySkinPos[slot] = new KeyValuePair<int, BoneAttachPos>(rid, bap);
		}
		m_dicTBodyAttachPos.Clear();
		nCount = f_brRead.ReadInt32();
		for (int i = 0; i < nCount; i++)
		{
			TBody.SlotID slot = (TBody.SlotID)f_brRead.ReadInt32();
			Dictionary<string, KeyValuePair<int, VtxAttachPos>> dic = new Dictionary<string, KeyValuePair<int, VtxAttachPos>>();
			int nAp = f_brRead.ReadInt32();
			for (int j = 0; j < nAp; j++)
			{
				string apname = f_brRead.ReadString();
				int rid = f_brRead.ReadInt32();
				VtxAttachPos vap = new VtxAttachPos();
				vap.bEnable = f_brRead.ReadBoolean();
				vap.vtxcount = f_brRead.ReadInt32();
				vap.vidx = f_brRead.ReadInt32();
				ReadPrs(f_brRead, vap.prs);
				dic[apname] = new KeyValuePair<int, VtxAttachPos>(rid, vap);
			}
			m_dicTBodyAttachPos[slot] = dic;
		}
		m_dicMaterialProp.Clear();
		nCount = f_brRead.ReadInt32();
		for (int i = 0; i < nCount; i++)
		{
			TBody.SlotID slot = (TBody.SlotID)f_brRead.ReadInt32();
			int rid = f_brRead.ReadInt32();
			int matno = f_brRead.ReadInt32();
			string propname = f_brRead.ReadString();
			string typename = f_brRead.ReadString();
			string val = f_brRead.ReadString();
			m_dicMaterialProp[slot] = new KeyValuePair<int, MatPropSave>(rid, new MatPropSave(matno, propname, typename, val));
		}
		m_dicBoneLength.Clear();
		nCount = f_brRead.ReadInt32();
		for (int i = 0; i < nCount; i++)
		{
			TBody.SlotID slot = (TBody.SlotID)f_brRead.ReadInt32();
			int rid = f_brRead.ReadInt32();
			Dictionary<string, float> dic = new Dictionary<string, float>();
			int nLen = f_brRead.ReadInt32();
			for (int j = 0; j < nLen; j++)
			{
				string lname = f_brRead.ReadString();
				dic[lname] = f_brRead.ReadSingle();
			}
			m_dicBoneLength[slot] = new KeyValuePair<int, Dictionary<string, float>>(rid, dic);
		}
		// A loaded prop is applied again on the next rebuild, adjustments included.
		boDut = true;
		boTempDut = false;
		boAdjustDut = true;
		bSubDut = listSubProp != null;
	}

	/// <summary>
	/// Compact form without the per-slot adjustments: a slider writes its value, a part its file
	/// name and sub items. The RIDs are derived again from the names when read.
	/// </summary>
	public void SerializeLowCapacity(BinaryWriter writer)
	{
		// The type is not written, so the reader must have the same type set before
		// DeserializeLowCapacity runs.
		if (type != 3)
		{
			// The value goes out as one char, so small values such as 50 take a single byte, and a
			// value outside 0 to 65535 does not come back unchanged.
			writer.Write((char)value);
			return;
		}
		writer.Write(strFileName);
		int nSub = listSubProp == null ? 0 : listSubProp.Count;
		// The count is a char too, and a null list is written as 0.
		writer.Write((char)nSub);
		for (int i = 0; i < nSub; i++)
		{
			SubProp sp = listSubProp[i];
			// A null sub item is written as an empty name with alpha 1 and is read back as null.
			writer.Write(sp == null ? string.Empty : sp.strFileName);
			writer.Write(sp == null ? 1f : sp.fTexMulAlpha);
		}
	}

	public void DeserializeLowCapacity(BinaryReader reader)
	{
		boDut = true;
		if (type != 3)
		{
			value = reader.ReadChar();
			return;
		}
		strFileName = reader.ReadString();
		// The RID is rebuilt as the hash of the lower-cased name, so Foo.menu and foo.menu get the
		// same RID.
		nFileNameRID = strFileName.ToLower().GetHashCode();
		int nSub = reader.ReadChar();
		listSubProp = null;
		// A count of 0 leaves the list null, so an empty list written here comes back null.
		if (0 < nSub)
		{
			listSubProp = new List<SubProp>();
		}
		for (int i = 0; i < nSub; i++)
		{
			string file = reader.ReadString();
			float alpha = reader.ReadSingle();
			SubProp sp = null;
			if (!string.IsNullOrEmpty(file))
			{
				sp = new SubProp();
				sp.strFileName = file;
				sp.nFileNameRID = file.ToLower().GetHashCode();
				sp.fTexMulAlpha = alpha;
				sp.bDut = true;
			}
			listSubProp.Add(sp);
		}
		bSubDut = listSubProp != null;
	}

	private static void WritePrs(BinaryWriter w, PosRotScale prs)
	{
		w.Write(prs.position.x);
		w.Write(prs.position.y);
		w.Write(prs.position.z);
		w.Write(prs.rotation.x);
		w.Write(prs.rotation.y);
		w.Write(prs.rotation.z);
		w.Write(prs.rotation.w);
		w.Write(prs.scale.x);
		w.Write(prs.scale.y);
		w.Write(prs.scale.z);
	}

	/// <summary>
	/// Writes into the passed object's fields, in the order WritePrs wrote them.
	/// </summary>
	private static void ReadPrs(BinaryReader r, PosRotScale prs)
	{
		prs.position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		prs.rotation = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		prs.scale = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
	}
}

/// <summary>
/// A local position, rotation and scale.
/// </summary>
public class PosRotScale
{
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 scale = Vector3.one;

	public PosRotScale()
	{
	}

	/// <summary>
	/// Copies the three values into a new object, so a later change to either object leaves the
	/// other as it is.
	/// </summary>
	public PosRotScale(PosRotScale prs)
	{
		position = prs.position;
		rotation = prs.rotation;
		scale = prs.scale;
	}
}
