using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static tables that tie the body sliders to bones: for each bone, the sliders that scale it
/// (M) or move it (P), with the factor at slider 0 (min) and at slider 1 (max).
/// </summary>
public class BoneMorph
{
	public class BoneProp
	{
		public string strProp;
		public int nIndex;
		public bool bExistM;
		public Vector3 vMinM;
		public Vector3 vMaxM;
		public bool bExistP;
		public Vector3 vMinP;
		public Vector3 vMaxP;
	}

	/// <summary>The sliders in the order BoneMorph_.Blend reads them.</summary>
	public static readonly string[] PropNames = new string[]
	{
		"KubiScl", "UdeScl", "EyeSclX", "EyeSclY", "EyePosX", "EyePosY", "HeadX", "HeadY",
		"DouPer", "sintyou", "koshi", "kata", "west",
	};

	/// <summary>Bone name to the sliders that act on it.</summary>
	public static Dictionary<string, List<BoneProp>> dicBoneProp = new Dictionary<string, List<BoneProp>>();

	public static void Init()
	{
		if (dicBoneProp.Count != 0)
		{
			return;
		}
		// bone, slider, scale at 0, scale at 1 (or null), position factor at 0, at 1 (or null)
		AddM("Bip01 Neck_SCL_", "KubiScl", new Vector3(1f, 0.8f, 1f), new Vector3(1f, 1.2f, 1f));
		AddM("Bip01 L UpperArm", "UdeScl", new Vector3(0.9f, 0.9f, 0.9f), new Vector3(1.1f, 1.1f, 1.1f));
		AddM("Bip01 R UpperArm", "UdeScl", new Vector3(0.9f, 0.9f, 0.9f), new Vector3(1.1f, 1.1f, 1.1f));
		AddM("Eye_L", "EyeSclX", new Vector3(0.8f, 1f, 1f), new Vector3(1.2f, 1f, 1f));
		AddM("Eye_R", "EyeSclX", new Vector3(0.8f, 1f, 1f), new Vector3(1.2f, 1f, 1f));
		AddM("Eye_L", "EyeSclY", new Vector3(1f, 0.8f, 1f), new Vector3(1f, 1.2f, 1f));
		AddM("Eye_R", "EyeSclY", new Vector3(1f, 0.8f, 1f), new Vector3(1f, 1.2f, 1f));
		AddP("Eye_L", "EyePosX", new Vector3(0.8f, 1f, 1f), new Vector3(1.2f, 1f, 1f));
		AddP("Eye_R", "EyePosX", new Vector3(0.8f, 1f, 1f), new Vector3(1.2f, 1f, 1f));
		AddP("Eye_L", "EyePosY", new Vector3(1f, 0.95f, 1f), new Vector3(1f, 1.05f, 1f));
		AddP("Eye_R", "EyePosY", new Vector3(1f, 0.95f, 1f), new Vector3(1f, 1.05f, 1f));
		AddM("Bip01 Head", "HeadX", new Vector3(0.9f, 1f, 0.9f), new Vector3(1.1f, 1f, 1.1f));
		AddM("Bip01 Head", "HeadY", new Vector3(1f, 0.9f, 1f), new Vector3(1f, 1.1f, 1f));
		AddP("Bip01 Spine1", "DouPer", new Vector3(1f, 0.9f, 1f), new Vector3(1f, 1.1f, 1f));
		AddP("Bip01 L Calf", "DouPer", new Vector3(1f, 0.9f, 1f), new Vector3(1f, 1.1f, 1f));
		AddP("Bip01 R Calf", "DouPer", new Vector3(1f, 0.9f, 1f), new Vector3(1f, 1.1f, 1f));
		AddM("Bip01 L Thigh_SCL_", "sintyou", new Vector3(0.9f, 0.9f, 0.9f), new Vector3(1.1f, 1.1f, 1.1f));
		AddM("Bip01 R Thigh_SCL_", "sintyou", new Vector3(0.9f, 0.9f, 0.9f), new Vector3(1.1f, 1.1f, 1.1f));
		AddM("Bip01 Pelvis", "koshi", new Vector3(0.9f, 1f, 0.9f), new Vector3(1.1f, 1f, 1.1f));
		AddP("Bip01 L Clavicle", "kata", new Vector3(0.9f, 1f, 1f), new Vector3(1.1f, 1f, 1f));
		AddP("Bip01 R Clavicle", "kata", new Vector3(0.9f, 1f, 1f), new Vector3(1.1f, 1f, 1f));
		AddM("Bip01 Spine0a", "west", new Vector3(0.85f, 1f, 0.85f), new Vector3(1.15f, 1f, 1.15f));
	}

	private static BoneProp GetProp(string f_strBone, string f_strProp)
	{
		List<BoneProp> list;
		if (!dicBoneProp.TryGetValue(f_strBone, out list))
		{
			dicBoneProp[f_strBone] = list = new List<BoneProp>();
		}
		BoneProp bp = list.Find(p => p.strProp == f_strProp);
		if (bp == null)
		{
			bp = new BoneProp();
			bp.strProp = f_strProp;
			bp.nIndex = System.Array.IndexOf(PropNames, f_strProp);
			list.Add(bp);
		}
		return bp;
	}

	private static void AddM(string f_strBone, string f_strProp, Vector3 f_vMin, Vector3 f_vMax)
	{
		BoneProp bp = GetProp(f_strBone, f_strProp);
		bp.bExistM = true;
		bp.vMinM = f_vMin;
		bp.vMaxM = f_vMax;
	}

	private static void AddP(string f_strBone, string f_strProp, Vector3 f_vMin, Vector3 f_vMax)
	{
		BoneProp bp = GetProp(f_strBone, f_strProp);
		bp.bExistP = true;
		bp.vMinP = f_vMin;
		bp.vMaxP = f_vMax;
	}
}

/// <summary>One bone that sliders act on, with its rest position and the factors of each slider.</summary>
public class BoneMorphLocal
{
	public Transform linkT;
	public Vector3 pos;
	public long atr;
	public float Kahanshin;
	public Vector3[] vecs_min = new Vector3[64];
	public Vector3[] vecs_max = new Vector3[64];
	public List<string> props = new List<string>();
}
