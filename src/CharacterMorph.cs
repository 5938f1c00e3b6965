using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The morph of one slot's item: named blend keys with their values, the face's blend sets
/// (expressions), blink and lip sync, the slider morph values, and the item's attach points.
/// </summary>
public class CharacterMorph
{
	/// <summary>Extra face layers that can be added over an expression.</summary>
	[Flags]
	public enum AddBlendType
	{
		None = 0,
		Cheek1 = 1 << 0,
		Cheek2 = 1 << 1,
		Cheek3 = 1 << 2,
		Tear1 = 1 << 3,
		Tear2 = 1 << 4,
		Tear3 = 1 << 5,
		TearBig = 1 << 6,
		Yodare = 1 << 7,
		Blush = 1 << 8,
		Shock = 1 << 9,
	}

	private class AttachPoint
	{
		public Transform bone;
		public Vector3 pos;
		public Quaternion rot;
		public VtxAttachPos offset = new VtxAttachPos();
	}

	/// <summary>The blend key each extra face layer turns on.</summary>
	private static readonly KeyValuePair<AddBlendType, string>[] s_aryAddBlendKey = new KeyValuePair<AddBlendType, string>[]
	{
		new KeyValuePair<AddBlendType, string>(AddBlendType.Cheek1, "hoho1"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Cheek2, "hoho2"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Cheek3, "hoho3"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Tear1, "namida1"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Tear2, "namida2"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Tear3, "namida3"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.TearBig, "namidabig"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Yodare, "yodare"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Blush, "sekimen"),
		new KeyValuePair<AddBlendType, string>(AddBlendType.Shock, "shock"),
	};

	public Dictionary<string, int> hash = new Dictionary<string, int>();
	public float[] BlendValues = new float[0];
	public float[] BlendValuesFinal = new float[0];
	public Dictionary<string, float[]> dicBlendSet = new Dictionary<string, float[]>();
	public float EyeMabataki;
	public bool boLipSync;
	public float LipSync1;
	public float LipSync2;
	public float LipSync3;
	public bool boLookTooth;
	public bool boBallGAG;
	public bool boNoseFook;

	private Dictionary<string, AttachPoint> m_dicAttachPoint = new Dictionary<string, AttachPoint>();
	// The body sliders' values, kept apart so that an expression change does not clear them.
	private float[] m_arySliderValues = new float[0];

	public CharacterMorph(TBodySkin f_skin)
	{
	}

	/// <summary>Returns the index of a blend key, adding the key when it is new.</summary>
	public int GetKeyIndex(string f_strKey)
	{
		int idx;
		if (hash.TryGetValue(f_strKey, out idx))
		{
			return idx;
		}
		idx = hash.Count;
		hash[f_strKey] = idx;
		Array.Resize(ref BlendValues, idx + 1);
		Array.Resize(ref BlendValuesFinal, idx + 1);
		Array.Resize(ref m_arySliderValues, idx + 1);
		List<string> names = new List<string>(dicBlendSet.Keys);
		foreach (string name in names)
		{
			float[] set = dicBlendSet[name];
			Array.Resize(ref set, idx + 1);
			dicBlendSet[name] = set;
		}
		return idx;
	}

	/// <summary>Sets a body slider's value on one blend key; it adds to the expression.</summary>
	public void SetValue(string f_strKey, float f_fValue)
	{
		int idx = GetKeyIndex(f_strKey);
		m_arySliderValues[idx] = f_fValue;
		BlendValuesFinal[idx] = BlendValues[idx] + f_fValue;
	}

	public void SetBlendSetValue(string f_strSetName, string f_strKey, float f_fValue)
	{
		int idx = GetKeyIndex(f_strKey);
		float[] set;
		if (!dicBlendSet.TryGetValue(f_strSetName, out set))
		{
			set = new float[hash.Count];
			dicBlendSet[f_strSetName] = set;
		}
		set[idx] = f_fValue;
	}

	public void ClearBlendValues()
	{
		for (int i = 0; i < BlendValues.Length; i++)
		{
			BlendValues[i] = 0f;
		}
	}

	/// <summary>Moves the values toward a blend set by f_fRate (1 takes the set as it is).</summary>
	public void MulBlendValues(string f_strSetName, float f_fRate)
	{
		float[] set;
		if (!dicBlendSet.TryGetValue(f_strSetName, out set))
		{
			return;
		}
		for (int i = 0; i < BlendValues.Length; i++)
		{
			BlendValues[i] = BlendValues[i] * (1f - f_fRate) + set[i] * f_fRate;
		}
	}

	/// <summary>Adds a blend set on top of the values, f_fRate times.</summary>
	public void AddBlendValues(string f_strSetName, float f_fRate)
	{
		float[] set;
		if (!dicBlendSet.TryGetValue(f_strSetName, out set))
		{
			return;
		}
		for (int i = 0; i < BlendValues.Length; i++)
		{
			BlendValues[i] += set[i] * f_fRate;
		}
	}

	/// <summary>
	/// Makes the blend set "オリジナル" from the chosen extra face layers.
	/// </summary>
	public void SetValueOriginalBlendSet(AddBlendType f_eType)
	{
		foreach (KeyValuePair<AddBlendType, string> kv in s_aryAddBlendKey)
		{
			SetBlendSetValue("オリジナル", kv.Value, (f_eType & kv.Key) != 0 ? 1f : 0f);
		}
	}

	/// <summary>
	/// Fixes the face's final values: the expression plus the sliders, then the blink closing the
	/// eyes, lip sync opening the mouth, and the mouth and nose options.
	/// </summary>
	public void FixBlendValues_Face()
	{
		for (int i = 0; i < BlendValues.Length; i++)
		{
			BlendValuesFinal[i] = BlendValues[i] + m_arySliderValues[i];
		}
		int idx = GetKeyIndex("eyeclose");
		BlendValuesFinal[idx] = Mathf.Max(BlendValuesFinal[idx], EyeMabataki);
		if (boLipSync)
		{
			SetFinal("moutha", LipSync1);
			SetFinal("mouthi", LipSync2);
			SetFinal("mouths", LipSync3);
		}
		SetFinal("tooth", boLookTooth ? 1f : 0f);
		SetFinal("mouthopen", boBallGAG ? 1f : 0f);
		SetFinal("nosefook", boNoseFook ? 1f : 0f);
	}

	private void SetFinal(string f_strKey, float f_fValue)
	{
		// The index first: adding a key replaces the arrays.
		int idx = GetKeyIndex(f_strKey);
		BlendValuesFinal[idx] = f_fValue;
	}

	//--------------------------------------------------------------
	// attach points

	public void AddAttachPoint(string f_strName, Transform f_trBone, Vector3 f_vPosLocal, Quaternion f_qRotLocal)
	{
		AttachPoint ap = new AttachPoint();
		ap.bone = f_trBone;
		ap.pos = f_vPosLocal;
		ap.rot = f_qRotLocal;
		m_dicAttachPoint[f_strName] = ap;
	}

	public bool IsAttachPoint(string f_strName)
	{
		return m_dicAttachPoint.ContainsKey(f_strName);
	}

	public VtxAttachPos GetAttachPointOffset(string f_strName)
	{
		return m_dicAttachPoint[f_strName].offset;
	}

	public void SetAttachPointOffsetLocal(string f_strName, VtxAttachPos f_vap)
	{
		AttachPoint ap;
		if (m_dicAttachPoint.TryGetValue(f_strName, out ap))
		{
			ap.offset = new VtxAttachPos(f_vap);
		}
	}

	/// <summary>
	/// The world pose of an attach point: its place on its bone moved by its offset (unless
	/// f_bNoOffset), and the offset's scale.
	/// </summary>
	public void GetAttachPoint(string f_strName, out Vector3 f_vPos, out Quaternion f_qRot, out Vector3 f_vScale, bool f_bNoOffset)
	{
		AttachPoint ap;
		if (!m_dicAttachPoint.TryGetValue(f_strName, out ap))
		{
			f_vPos = Vector3.zero;
			f_qRot = Quaternion.identity;
			f_vScale = Vector3.one;
			return;
		}
		Vector3 vBase = ap.bone.TransformPoint(ap.pos);
		Quaternion qBase = ap.bone.rotation * ap.rot;
		if (f_bNoOffset)
		{
			f_vPos = vBase;
			f_qRot = qBase;
			f_vScale = Vector3.one;
			return;
		}
		f_vPos = vBase + qBase * ap.offset.prs.position;
		f_qRot = qBase * ap.offset.prs.rotation;
		f_vScale = ap.offset.prs.scale;
	}

	/// <summary>Moves an attach point to a world pose and returns its new offset.</summary>
	public VtxAttachPos SetAttachPointWorld(string f_strName, Vector3 f_vPos, Quaternion f_qRot, Vector3 f_vScale)
	{
		AttachPoint ap = m_dicAttachPoint[f_strName];
		Vector3 vBase = ap.bone.TransformPoint(ap.pos);
		Quaternion qInv = Quaternion.Inverse(ap.bone.rotation * ap.rot);
		ap.offset.prs.position = qInv * (f_vPos - vBase);
		ap.offset.prs.rotation = qInv * f_qRot;
		ap.offset.prs.scale = f_vScale;
		return ap.offset;
	}
}
