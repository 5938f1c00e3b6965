using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One slot of the body and the item loaded into it by a menu: its object, its materials, its
/// morph (blend values and attach points), its masks, user parameters and hair lengths.
/// </summary>
public class TBodySkin
{
	/// <summary>The adjustable lengths of a hair item.</summary>
	public class HairLengthCtrl
	{
		public class HairLength
		{
			private TBodySkin m_skin;
			private string m_strName;
			private Transform m_trBone;
			private float m_fRate = 0.5f;

			public HairLength(TBodySkin f_skin, string f_strName, Transform f_trBone, float f_fRate)
			{
				m_skin = f_skin;
				m_strName = f_strName;
				m_trBone = f_trBone;
				m_fRate = f_fRate;
			}

			public float GetLengthRate()
			{
				return m_fRate;
			}

			/// <summary>Sets the length (0..1) and keeps it in the maid's prop for the file worn.</summary>
			public void SetLengthRate(float f_fRate)
			{
				m_fRate = Mathf.Clamp01(f_fRate);
				m_skin.body.maid.SetHairLengthSaveToMP(m_skin.m_ParentMPN, m_skin.SlotId, m_strName, m_fRate);
			}

			/// <summary>Stretches the hair bone: rate 0 is half, 0.5 the modelled and 1 one and a half length.</summary>
			public void Blend()
			{
				m_trBone.localScale = new Vector3(1f, Mathf.Lerp(0.5f, 1.5f, m_fRate), 1f);
			}
		}

		public Dictionary<string, HairLength> m_dicHairLength = new Dictionary<string, HairLength>();

		public void Blend()
		{
			foreach (HairLength len in m_dicHairLength.Values)
			{
				len.Blend();
			}
		}
	}

	public TBody body;
	public TBody.SlotID SlotId;
	public GameObject obj;
	public Transform obj_tr;
	public CharacterMorph morph;
	public MPN m_ParentMPN = MPN.null_mpn;
	public bool boMasked;
	public List<string> m_listMaskSlot = new List<string>();
	public Dictionary<string, string> m_dicUserParam = new Dictionary<string, string>();
	public Dictionary<string, string> m_dicMaterialProp = new Dictionary<string, string>();
	public List<MaidParts.PARTS_COLOR> m_listInfinityColor = new List<MaidParts.PARTS_COLOR>();
	public string m_strAttachSlot = string.Empty;
	public string m_strAttachName = string.Empty;
	public HairLengthCtrl m_HairLengthCtrl = new HairLengthCtrl();

	private Material[] m_aryMaterial = new Material[0];
	private Dictionary<string, Texture2D> m_dicBaseTex = new Dictionary<string, Texture2D>();

	public TBodySkin(TBody f_body, TBody.SlotID f_slot)
	{
		body = f_body;
		SlotId = f_slot;
	}

	/// <summary>
	/// Loads an item: a placeholder model (one quad) with f_nMatCount materials, under the body's
	/// bone root.
	/// </summary>
	public void Load(MPN f_mpn, string f_strModelName, int f_nMatCount)
	{
		m_ParentMPN = f_mpn;
		obj = new GameObject(f_strModelName);
		obj_tr = obj.transform;
		obj_tr.SetParent(body.m_trBones, false);

		Mesh mesh = new Mesh();
		mesh.name = f_strModelName;
		mesh.vertices = new Vector3[] { new Vector3(-0.1f, 0f, 0f), new Vector3(0.1f, 0f, 0f), new Vector3(-0.1f, 0.2f, 0f), new Vector3(0.1f, 0.2f, 0f) };
		mesh.normals = new Vector3[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		SkinnedMeshRenderer smr = obj.AddComponent<SkinnedMeshRenderer>();
		smr.sharedMesh = mesh;
		m_aryMaterial = new Material[f_nMatCount];
		for (int i = 0; i < f_nMatCount; i++)
		{
			m_aryMaterial[i] = new Material(Shader.Find("CM3D2/Toony_Lighted"));
		}
		smr.sharedMaterials = m_aryMaterial;

		morph = new CharacterMorph(this);
		// Saved lengths belong to the file worn when they were set.
		body.maid.NotExistThenClearHairLengthMP(f_mpn, SlotId);
	}

	public void DelItem()
	{
		if (obj != null)
		{
			Object.DestroyImmediate(obj);
		}
		obj = null;
		obj_tr = null;
		morph = null;
		m_ParentMPN = MPN.null_mpn;
		boMasked = false;
		m_listMaskSlot.Clear();
		m_dicUserParam.Clear();
		m_dicMaterialProp.Clear();
		m_listInfinityColor.Clear();
		m_strAttachSlot = string.Empty;
		m_strAttachName = string.Empty;
		m_HairLengthCtrl = new HairLengthCtrl();
		m_aryMaterial = new Material[0];
		m_dicBaseTex.Clear();
	}

	public void AddHairLength(string f_strName)
	{
		Transform tr = new GameObject(f_strName).transform;
		tr.SetParent(obj_tr, false);
		float rate;
		body.maid.GetHairLengthFromMP(m_ParentMPN, SlotId, f_strName, out rate);
		HairLengthCtrl.HairLength len = new HairLengthCtrl.HairLength(this, f_strName, tr, rate);
		m_HairLengthCtrl.m_dicHairLength[f_strName] = len;
		len.Blend();
	}

	public void SetMaterialProperty(int f_nMatNo, string f_strPropName, string f_strValue)
	{
		if (f_nMatNo < 0 || m_aryMaterial.Length <= f_nMatNo)
		{
			return;
		}
		m_dicMaterialProp[f_nMatNo + "/" + f_strPropName] = f_strValue;
		float f;
		if (float.TryParse(f_strValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
		{
			m_aryMaterial[f_nMatNo].SetFloat(f_strPropName, f);
		}
	}

	/// <summary>Sets the texture the item was made with; layers are composited over it.</summary>
	public void SetBaseTexture(int f_nMatNo, string f_strPropName, Texture2D f_tex)
	{
		m_dicBaseTex[f_nMatNo + "/" + f_strPropName] = f_tex;
		SetTexture(f_nMatNo, f_strPropName, f_tex);
	}

	public Texture2D GetBaseTexture(int f_nMatNo, string f_strPropName)
	{
		Texture2D tex;
		m_dicBaseTex.TryGetValue(f_nMatNo + "/" + f_strPropName, out tex);
		return tex;
	}

	public void SetTexture(int f_nMatNo, string f_strPropName, Texture f_tex)
	{
		if (0 <= f_nMatNo && f_nMatNo < m_aryMaterial.Length)
		{
			m_aryMaterial[f_nMatNo].SetTexture(f_strPropName, f_tex);
		}
	}

	public void SetTextureAll(string f_strPropName, Texture f_tex)
	{
		foreach (Material mat in m_aryMaterial)
		{
			mat.SetTexture(f_strPropName, f_tex);
		}
	}

	public void SetColor(int f_nMatNo, string f_strPropName, Color f_col)
	{
		if (0 <= f_nMatNo && f_nMatNo < m_aryMaterial.Length)
		{
			m_aryMaterial[f_nMatNo].SetColor(f_strPropName, f_col);
		}
	}

	public void SetColorAll(string f_strPropName, Color f_col)
	{
		foreach (Material mat in m_aryMaterial)
		{
			mat.SetColor(f_strPropName, f_col);
		}
	}
}
