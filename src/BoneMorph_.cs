/*
 * Drives body-shape sliders by rewriting bone transforms. AddRoot walks a transform hierarchy and
 * records each bone named in BoneMorph.dicBoneProp, with its rest local position and per-property
 * min/max vectors. Each Blend call then turns the public slider fields into a scale and position
 * for every recorded bone. A separate path handles head edit bones: InitBoneMorphEdit captures
 * brow and eye transforms, the ChangeMorph*Value methods widen their ranges, and the end of Blend
 * applies them from POS_MayuY and the EyeBall fields. Init must run before AddRoot or Blend, since
 * both use the bones list without a null check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BoneMorph_
{
	/// <summary>
	/// Slider Blend reads for property index 8; unlike the others it defaults to 0, and bones
	/// outside a Thigh subtree use its complement.
	/// </summary>
	public float SCALE_DouPer;

	public float SCALE_Sintyou = 1f;

	public float SCALE_Koshi = 1f;

	public float SCALE_Kata = 1f;

	public float SCALE_West = 1f;

	public float SCALE_EyeX = 1f;

	public float SCALE_EyeY = 1f;

	public float Postion_EyeX = 1f;

	public float Postion_EyeY = 1f;

	/// <summary>
	/// Eye edit sliders run 0..1, with 0.5 giving the captured default pose; below 0.5 Blend moves
	/// toward the min extent, above it toward the max.
	/// </summary>
	public float EyeBallPosX = 0.5f;

	public float EyeBallPosY = 0.5f;

	public float EyeBallSclX = 0.5f;

	public float EyeBallSclY = 0.5f;

	public float SCALE_Kubi = 1f;

	public float SCALE_Ude = 1f;

	public float SCALE_HeadX = 1f;

	public float SCALE_HeadY = 1f;

	public float POS_MayuY = 0.5f;

	/// <summary>
	/// Output of Blend: the x scale of the last processed bone whose name contains Thigh_SCL_,
	/// raised to 0.9, so 1.1 gives about 1.09; it keeps its previous value if no such bone exists.
	/// </summary>
	public float SnityouOutScale = 1f;

	/// <summary>
	/// Bones found by AddRoot, each with its rest position and the min/max vectors it responds to;
	/// null until Init runs.
	/// </summary>
	public List<BoneMorphLocal> bones;

	private UnityEngine.TextAsset textUserDef1;

	/// <summary>
	/// Head edit entries keyed by strPropName; InitBoneMorphEdit keeps at most one entry per name
	/// in each list.
	/// </summary>
	private List<BoneMorphPos> m_listBoneMorphPos = new List<BoneMorphPos>();

	private List<BoneMorphScl> m_listBoneMorphScl = new List<BoneMorphScl>();

	private bool m_bMayuOffs;

	private static StringBuilder sbMinM = new StringBuilder(32);

	private static StringBuilder sbMinP = new StringBuilder(32);

	private static StringBuilder sbMaxM = new StringBuilder(32);

	private static StringBuilder sbMaxP = new StringBuilder(32);

	public BoneMorph_()
	{
	}

	/// <summary>
	/// Before the list is replaced, each recorded bone's local position is put back to the rest
	/// value AddRoot captured, so a later scan does not capture a morphed position as the new rest.
	/// Scale is not restored here.
	/// </summary>
	public void Init()
	{
		if (bones != null)
		{
			for (int num = bones.Count - 1; num >= 0; num--)
			{
				BoneMorphLocal boneMorphLocal = bones[num];
				if (boneMorphLocal.linkT != null)
				{
					boneMorphLocal.linkT.localPosition = boneMorphLocal.pos;
				}
			}
		}
		bones = new List<BoneMorphLocal>();
	}

	/// <summary>
	/// Clears only the head edit entries; bones and transforms keep whatever Blend last wrote.
	/// </summary>
	public void Uninit()
	{
		m_listBoneMorphPos.Clear();
		m_listBoneMorphScl.Clear();
	}

	/// <summary>
	/// Acts only for the head MPN on the head slot. Each entry is removed by name before it is
	/// added, so a second call replaces it and re-captures the default from the bone's current pose
	/// instead of duplicating it. A bone that is not found is skipped, which leaves any earlier
	/// entry for it in place.
	/// </summary>
	public void InitBoneMorphEdit(Transform t, MPN f_mpn, TBody.SlotID f_slot)
	{
		if (f_mpn == MPN.head && f_slot == TBody.SlotID.head)
		{
			Transform trMayu = CMT.SearchObjName(t, "Mayupos", false);
			if (trMayu != null)
			{
				this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "MayuY");
				// The two-argument form sets min and max equal to the current position, so MayuY
				// has no travel until ChangeMorphPosValue widens it.
				this.m_listBoneMorphPos.Add(new BoneMorph_.BoneMorphPos("MayuY", trMayu));
			}
			Transform trEyeL = CMT.SearchObjName(t, "Eye_L", false);
			if (trEyeL != null)
			{
				this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosXL");
				this.m_listBoneMorphPos.Add(new BoneMorph_.BoneMorphPos("EyeBallPosXL", trEyeL));
				this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosYL");
				// Extents are offsets from the captured position: at EyeBallPosY 0 the left eye
				// sits at default plus (0.00325, -0.005, 0), and the right eye uses the mirrored y
				// offsets.
				this.m_listBoneMorphPos.Add(new BoneMorph_.BoneMorphPos("EyeBallPosYL", trEyeL, new Vector3(0.00325f, -0.005f, 0f), new Vector3(0f, 0.004f, 0f)));
				this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclXL");
				// Scale extents are relative as well: Blend reads only z for the X entry and only
				// y for the Y entry, so the reach is default minus 0.3 to default plus 0.1 on that
				// axis.
				this.m_listBoneMorphScl.Add(new BoneMorph_.BoneMorphScl("EyeBallSclXL", trEyeL, new Vector3(0f, -0.3f, -0.3f), new Vector3(0f, 0.1f, 0.1f)));
				this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclYL");
				this.m_listBoneMorphScl.Add(new BoneMorph_.BoneMorphScl("EyeBallSclYL", trEyeL, new Vector3(0f, -0.3f, -0.3f), new Vector3(0f, 0.1f, 0.1f)));
			}
			Transform trEyeR = CMT.SearchObjName(t, "Eye_R", false);
			if (trEyeR != null)
			{
				this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosXR");
				this.m_listBoneMorphPos.Add(new BoneMorph_.BoneMorphPos("EyeBallPosXR", trEyeR));
				this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosYR");
				this.m_listBoneMorphPos.Add(new BoneMorph_.BoneMorphPos("EyeBallPosYR", trEyeR, new Vector3(0.00325f, 0.005f, 0f), new Vector3(0f, -0.004f, 0f)));
				this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclXR");
				this.m_listBoneMorphScl.Add(new BoneMorph_.BoneMorphScl("EyeBallSclXR", trEyeR, new Vector3(0f, -0.3f, -0.3f), new Vector3(0f, 0.1f, 0.1f)));
				this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclYR");
				this.m_listBoneMorphScl.Add(new BoneMorph_.BoneMorphScl("EyeBallSclYR", trEyeR, new Vector3(0f, -0.3f, -0.3f), new Vector3(0f, 0.1f, 0.1f)));
			}
		}
	}

	/// <summary>
	/// Removes all nine named head edit entries for the head MPN on the head slot; the transforms
	/// keep their last blended values.
	/// </summary>
	public void DelBoneMorphEdit(MPN f_mpn, TBody.SlotID f_slot)
	{
		if (f_mpn == MPN.head && f_slot == TBody.SlotID.head)
		{
			this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "MayuY");
			this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosXL");
			this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosYL");
			this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclXL");
			this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclXR");
			this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosXR");
			this.m_listBoneMorphPos.RemoveAll((BoneMorph_.BoneMorphPos f) => f.strPropName == "EyeBallPosYR");
			this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclYL");
			this.m_listBoneMorphScl.RemoveAll((BoneMorph_.BoneMorphScl f) => f.strPropName == "EyeBallSclYR");
		}
	}

	/// <summary>
	/// Depth-first walk. Kahanshin becomes 1 at the first bone whose name contains Thigh and is
	/// passed down, so every descendant is marked too, while siblings and ancestors keep the value
	/// they received.
	/// </summary>
	private void AddRoot_lp(Transform t, int level = 0, float Kahanshin = 0f)
	{
		string name = t.name;
		if (name.Contains("Thigh"))
		{
			Kahanshin = 1f;
		}
		BoneMorphLocal boneMorphLocal = null;
		List<BoneMorph.BoneProp> list = null;
		if (BoneMorph.dicBoneProp.TryGetValue(name, out list))
		{
			for (int i = 0; i < list.Count; i++)
			{
				BoneMorph.BoneProp boneProp = list[i];
				// One BoneMorphLocal per matching transform, created lazily so that transforms
				// with no props are not recorded; its rest position is the local position at scan
				// time.
				if (boneMorphLocal == null)
				{
					boneMorphLocal = new BoneMorphLocal();
					boneMorphLocal.atr = 0L;
					boneMorphLocal.linkT = t;
					boneMorphLocal.pos = t.localPosition;
					boneMorphLocal.Kahanshin = Kahanshin;
				}
				int nIndex = boneProp.nIndex;
				// Layout of atr: bit nIndex flags a scale range (the M pair) and bit nIndex+32
				// flags a position range (the P pair). vecs_min and vecs_max use the same indices,
				// so nIndex 3 uses bits and slots 3 and 35.
				if (boneProp.bExistM)
				{
					boneMorphLocal.atr |= 1L << nIndex;
					boneMorphLocal.vecs_min[nIndex] = boneProp.vMinM;
					boneMorphLocal.vecs_max[nIndex] = boneProp.vMaxM;
				}
				if (boneProp.bExistP)
				{
					boneMorphLocal.atr |= 1L << nIndex + 32;
					boneMorphLocal.vecs_min[nIndex + 32] = boneProp.vMinP;
					boneMorphLocal.vecs_max[nIndex + 32] = boneProp.vMaxP;
				}
				boneMorphLocal.props.Add(boneProp.strProp);
			}
		}
		if (boneMorphLocal != null)
		{
			bones.Add(boneMorphLocal);
		}
		for (int j = 0; j < t.childCount; j++)
		{
			AddRoot_lp(t.GetChild(j), level + 1, Kahanshin);
		}
	}

	public void AddRoot(Transform root)
	{
		AddRoot_lp(root, 0, 0f);
	}

	/// <summary>
	/// Finds the entry by both property name and bone name and does nothing if none matches. The
	/// new extents are the bone's local position at call time plus the offsets, so after a Blend
	/// they are measured from the moved position.
	/// </summary>
	public void ChangeMorphPosValue(string strPropName, string f_strBoneName, Vector3 f_fAddMin, Vector3 f_fAddMax)
	{
		BoneMorph_.BoneMorphPos boneMorphPos = this.m_listBoneMorphPos.Find((BoneMorph_.BoneMorphPos f) => f.strPropName == strPropName && f.trBone.name == f_strBoneName);
		if (boneMorphPos != null)
		{
			boneMorphPos.m_vAddMin = boneMorphPos.trBone.localPosition + f_fAddMin;
			boneMorphPos.m_vAddMax = boneMorphPos.trBone.localPosition + f_fAddMax;
		}
	}

	/// <summary>
	/// Same as ChangeMorphPosValue but on localScale; Blend then reads only the axis its entry name
	/// selects.
	/// </summary>
	public void ChangeMorphSclValue(string strPropName, string f_strBoneName, Vector3 f_fAddMin, Vector3 f_fAddMax)
	{
		BoneMorph_.BoneMorphScl boneMorphScl = this.m_listBoneMorphScl.Find((BoneMorph_.BoneMorphScl f) => f.strPropName == strPropName && f.trBone.name == f_strBoneName);
		if (boneMorphScl != null)
		{
			boneMorphScl.m_vAddMin = boneMorphScl.trBone.localScale + f_fAddMin;
			boneMorphScl.m_vAddMax = boneMorphScl.trBone.localScale + f_fAddMax;
		}
	}

	/// <summary>
	/// Starts each bone from unit scale and its rest position. For each property index it picks a
	/// slider value and multiplies in Lerp(min, max, value) for every range the bone has flagged in
	/// atr. Ranges on one bone compound: 0.9..1.1 at 0.5 and 0.8..1.2 at 1 give 1.0 × 1.2 = 1.2.
	/// Position ranges also multiply the rest position component-wise rather than adding to it.
	/// </summary>
	public void Blend()
	{
		for (int num = bones.Count - 1; num >= 0; num--)
		{
			BoneMorphLocal boneMorphLocal = bones[num];
			Vector3 scale = new Vector3(1f, 1f, 1f);
			Vector3 pos = boneMorphLocal.pos;
			// Indices past 12 have no slider and use value 1, which selects the max vector.
			for (int i = 0; i < BoneMorph.PropNames.Length; i++)
			{
				float value = 1f;
				if (i == 0)
				{
					value = SCALE_Kubi;
				}
				if (i == 1)
				{
					value = SCALE_Ude;
				}
				if (i == 2)
				{
					value = SCALE_EyeX;
				}
				if (i == 3)
				{
					value = SCALE_EyeY;
				}
				if (i == 4)
				{
					// Index 4 mixes two sliders: Postion_EyeX 0.6 with Postion_EyeY 0.4 gives 0.6
					// × 0.7 = 0.42.
					value = Postion_EyeX * (0.5f + Postion_EyeY * 0.5f);
				}
				if (i == 5)
				{
					value = Postion_EyeY;
				}
				if (i == 6)
				{
					value = SCALE_HeadX;
				}
				if (i == 7)
				{
					value = SCALE_HeadY;
				}
				if (i == 8)
				{
					value = SCALE_DouPer;
					// Bones outside a Thigh subtree take the complement, so SCALE_DouPer 0.3
					// drives them at 0.7 while Thigh bones get 0.3.
					if (boneMorphLocal.Kahanshin == 0f)
					{
						value = 1f - value;
					}
				}
				if (i == 9)
				{
					value = SCALE_Sintyou;
				}
				if (i == 10)
				{
					value = SCALE_Koshi;
				}
				if (i == 11)
				{
					value = SCALE_Kata;
				}
				if (i == 12)
				{
					value = SCALE_West;
				}
				if ((boneMorphLocal.atr & 1L << i) != 0L)
				{
					scale = Vector3.Scale(scale, Vector3.Lerp(boneMorphLocal.vecs_min[i], boneMorphLocal.vecs_max[i], value));
				}
				if ((boneMorphLocal.atr & 1L << 32 + i) != 0L)
				{
					pos = Vector3.Scale(pos, Vector3.Lerp(boneMorphLocal.vecs_min[i + 32], boneMorphLocal.vecs_max[i + 32], value));
				}
			}
			if (boneMorphLocal.linkT.name.Contains("Thigh_SCL_"))
			{
				SnityouOutScale = Mathf.Pow(scale.x, 0.9f);
			}
			boneMorphLocal.linkT.localPosition = pos;
			boneMorphLocal.linkT.localScale = scale;
		}
		// Edit entries run after the bone table, so on a bone that is in both, their values
		// replace what the loop above wrote.
		for (int j = 0; j < m_listBoneMorphPos.Count; j++)
		{
			BoneMorph_.BoneMorphPos boneMorphPos = m_listBoneMorphPos[j];
			if (boneMorphPos.strPropName == "MayuY")
			{
				// Piecewise lerp around the default: POS_MayuY 0.25 gives the midpoint of
				// m_vAddMin and m_vDefPos, 0.5 gives the default and 1 gives m_vAddMax.
				// Vector3.Lerp clamps values outside 0..1.
				boneMorphPos.trBone.localPosition = ((POS_MayuY <= 0.5f) ? Vector3.Lerp(boneMorphPos.m_vAddMin, boneMorphPos.m_vDefPos, POS_MayuY / 0.5f) : Vector3.Lerp(boneMorphPos.m_vDefPos, boneMorphPos.m_vAddMax, (POS_MayuY - 0.5f) / 0.5f));
			}
			else if (boneMorphPos.strPropName == "EyeBallPosYL" || boneMorphPos.strPropName == "EyeBallPosYR")
			{
				boneMorphPos.trBone.localPosition = ((EyeBallPosY <= 0.5f) ? Vector3.Lerp(boneMorphPos.m_vAddMin, boneMorphPos.m_vDefPos, EyeBallPosY / 0.5f) : Vector3.Lerp(boneMorphPos.m_vDefPos, boneMorphPos.m_vAddMax, (EyeBallPosY - 0.5f) / 0.5f));
			}
		}
		for (int k = 0; k < m_listBoneMorphScl.Count; k++)
		{
			BoneMorph_.BoneMorphScl boneMorphScl = m_listBoneMorphScl[k];
			if (boneMorphScl.strPropName == "EyeBallSclXL" || boneMorphScl.strPropName == "EyeBallSclXR")
			{
				// Only z changes: EyeBallSclX 0.75 gives the default z plus half the span to the
				// max, which is +0.05 with the extents set in InitBoneMorphEdit.
				float scaleZ = (EyeBallSclX >= 0.5f) ? Mathf.Lerp(boneMorphScl.m_vDefScl.z, boneMorphScl.m_vAddMax.z, (EyeBallSclX - 0.5f) / 0.5f) : Mathf.Lerp(boneMorphScl.m_vAddMin.z, boneMorphScl.m_vDefScl.z, EyeBallSclX / 0.5f);
				Vector3 localScale = boneMorphScl.trBone.localScale;
				localScale.z = scaleZ;
				boneMorphScl.trBone.localScale = localScale;
			}
			else if (boneMorphScl.strPropName == "EyeBallSclYL" || boneMorphScl.strPropName == "EyeBallSclYR")
			{
				// The same piecewise rule on the y component, driven by EyeBallSclY.
				float scaleY = (EyeBallSclY >= 0.5f) ? Mathf.Lerp(boneMorphScl.m_vDefScl.y, boneMorphScl.m_vAddMax.y, (EyeBallSclY - 0.5f) / 0.5f) : Mathf.Lerp(boneMorphScl.m_vAddMin.y, boneMorphScl.m_vDefScl.y, EyeBallSclY / 0.5f);
				Vector3 localScale = boneMorphScl.trBone.localScale;
				localScale.y = scaleY;
				boneMorphScl.trBone.localScale = localScale;
			}
		}
	}

	/// <summary>
	/// Position entry for a head edit bone; the default is captured at construction, and the
	/// extents are stored as absolute positions.
	/// </summary>
	private class BoneMorphPos
	{
		public string strPropName;

		public Transform trBone;

		public Vector3 m_vDefPos;

		public Vector3 m_vAddMin;

		public Vector3 m_vAddMax;

		public BoneMorphPos(string f_strPropName, Transform f_trBone)
		{
			this.strPropName = f_strPropName;
			this.trBone = f_trBone;
			this.m_vAddMax = f_trBone.localPosition;
			this.m_vAddMin = f_trBone.localPosition;
			this.m_vDefPos = f_trBone.localPosition;
		}

		public BoneMorphPos(string f_strPropName, Transform f_trBone, Vector3 f_vAddMin, Vector3 f_vAddMax)
		{
			this.strPropName = f_strPropName;
			this.trBone = f_trBone;
			this.m_vDefPos = f_trBone.localPosition;
			this.m_vAddMin = this.m_vDefPos + f_vAddMin;
			this.m_vAddMax = this.m_vDefPos + f_vAddMax;
		}
	}

	/// <summary>
	/// Scale counterpart of BoneMorphPos, with the same construction rules applied to localScale.
	/// </summary>
	private class BoneMorphScl
	{
		public string strPropName;

		public Transform trBone;

		public Vector3 m_vDefScl;

		public Vector3 m_vAddMin;

		public Vector3 m_vAddMax;

		public BoneMorphScl(string f_strPropName, Transform f_trBone)
		{
			this.strPropName = f_strPropName;
			this.trBone = f_trBone;
			this.m_vAddMax = f_trBone.localScale;
			this.m_vAddMin = f_trBone.localScale;
			this.m_vDefScl = f_trBone.localScale;
		}

		public BoneMorphScl(string f_strPropName, Transform f_trBone, Vector3 f_vAddMin, Vector3 f_vAddMax)
		{
			this.strPropName = f_strPropName;
			this.trBone = f_trBone;
			this.m_vDefScl = f_trBone.localScale;
			this.m_vAddMin = this.m_vDefScl + f_vAddMin;
			this.m_vAddMax = this.m_vDefScl + f_vAddMax;
		}
	}
}
