/*
 * Builds and drives a character's skeleton and worn items. Init creates the bones from a text
 * list, one TBodySkin per SlotID, chest sway, hand IK and an Animation on the bone root, and must
 * run first, since everything else indexes goSlot by slot number or uses those bones. AddItem
 * loads a slot and reapplies the remembered morph values and the maid's saved material value.
 * Masks, texture layers and attach offsets are kept here and pushed to slots on demand, while
 * LateUpdate, once a body is loaded, applies IK, sway, look-at and attach points each frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The character's body: the bone hierarchy, the slots that hold the parts' items, the body and
/// face morphs, attach points, hair lengths, masks, look-at, chest sway, hand IK and animation.
/// </summary>
public class TBody : MonoBehaviour
{
	/// <summary>
	/// Order matters: Init creates one slot per member before end, so goSlot[(int)id] is that slot,
	/// and GetSlotNo matches slot names against these member names exactly.
	/// </summary>
	public enum SlotID
	{
		body,
		head,
		eye,
		hairF,
		hairR,
		hairS,
		hairT,
		wear,
		skirt,
		onepiece,
		mizugi,
		panz,
		bra,
		stkg,
		shoes,
		headset,
		glove,
		accHead,
		hairAho,
		accHana,
		accHa,
		accKami_1_,
		accKamiSubR,
		accMiMiR,
		accNipR,
		accKubi,
		accKubiwa,
		accHeso,
		accUde,
		accAshi,
		accSenaka,
		accShippo,
		accAnl,
		accVag,
		megane,
		accXXX,
		HandItemR,
		accHat,
		kousoku_upper,
		kousoku_lower,
		seieki_naka,
		seieki_hara,
		seieki_face,
		seieki_mune,
		seieki_hip,
		seieki_ude,
		seieki_ashi,
		moza,
		/// <summary>
		/// Count of slots, used as a loop bound; no slot is created for it and GetSlotNo never
		/// returns it.
		/// </summary>
		end,
	}

	public enum ModeHirR
	{
		Normal,
	}

	public enum MaskMode
	{
		None,
	}

	/// <summary>
	/// Two-bone IK (shoulder, elbow, hand) that bends the middle joint to reach a point.
	/// </summary>
	public class IKCMO
	{
		/// <summary>
		/// Used only when the chain is straight, where the cross product gives no axis to bend
		/// about.
		/// </summary>
		private Vector3 m_vBendAxisLocal = Vector3.forward;

		/// <summary>Keeps the chain's bend axis in the upper bone's space; a straight chain bends about its forward.</summary>
		public void Init(Transform f_trUpper, Transform f_trMiddle, Transform f_trEnd, TBody f_body)
		{
			Vector3 axis = Vector3.Cross(f_trMiddle.position - f_trUpper.position, f_trEnd.position - f_trMiddle.position);
			m_vBendAxisLocal = axis.sqrMagnitude < 0.0000001f ? Vector3.forward : Quaternion.Inverse(f_trUpper.rotation) * axis.normalized;
		}

		public void Porc(Transform f_trUpper, Transform f_trMiddle, Transform f_trEnd, Vector3 f_vTarget, Vector3 f_vHandOffset)
		{
			// Bone lengths come from the current world positions, so scaling the skeleton changes
			// them.
			float a = (f_trMiddle.position - f_trUpper.position).magnitude;
			float b = (f_trEnd.position - f_trMiddle.position).magnitude;
			// A zero-length bone would make the cosine below divide by zero, so the pose is left
			// as is.
			if (a <= 0f || b <= 0f)
			{
				return;
			}
			// The distance is kept strictly inside the reachable range so a triangle always
			// exists; with a = 0.3 and b = 0.25 a target 1.0 away gives c = 0.5499 and one 0.01
			// away gives c = 0.0501.
			float c = Mathf.Clamp((f_vTarget - f_trUpper.position).magnitude, Mathf.Abs(a - b) + 0.0001f, a + b - 0.0001f);
			Vector3 axis = Vector3.Cross(f_trMiddle.position - f_trUpper.position, f_trEnd.position - f_trMiddle.position);
			// A fully straight or folded elbow gives a near-zero cross product, so the axis stored
			// by Init, carried by the upper bone's rotation, is used instead.
			if (axis.sqrMagnitude < 0.0000001f)
			{
				axis = f_trUpper.rotation * m_vBendAxisLocal;
			}
			// Law of cosines: the elbow angle that makes the shoulder-hand distance c.
			float fNow = Vector3.Angle(f_trUpper.position - f_trMiddle.position, f_trEnd.position - f_trMiddle.position);
			// For a = 0.3, b = 0.25, c = 0.3 the cosine is (0.09 + 0.0625 - 0.09) / 0.15 = 0.4167,
			// about 65.4 degrees at the elbow.
			float fWant = Mathf.Acos(Mathf.Clamp((a * a + b * b - c * c) / (2f * a * b), -1f, 1f)) * Mathf.Rad2Deg;
			// Turning the middle joint by the difference gives the right shoulder-to-hand
			// distance; only then does the swing below aim the whole chain.
			f_trMiddle.rotation = Quaternion.AngleAxis(fNow - fWant, axis.normalized) * f_trMiddle.rotation;
			// The upper bone is swung last so the hand, now at distance c, points at the target.
			f_trUpper.rotation = Quaternion.FromToRotation(f_trEnd.position - f_trUpper.position, f_vTarget - f_trUpper.position) * f_trUpper.rotation;
		}
	}

	private class BoneDef
	{
		public string name;
		public string parent;
		public Vector3 pos;
		public Vector3 rot;
	}

	private class MulTexLayer
	{
		public Texture2D tex;
		public float alpha;
	}

	public Maid maid;
	public bool boMAN;
	public GameObject m_Bones;
	public Transform m_trBones;
	public List<TBodySkin> goSlot = new List<TBodySkin>();
	public BoneMorph_ bonemorph = new BoneMorph_();
	public Dictionary<string, IKMgrData> StrIKDataPair = new Dictionary<string, IKMgrData>();
	public jiggleBone jbMuneL;
	public jiggleBone jbMuneR;
	public Transform CenterBone;
	public Transform Pelvis;
	public Transform trsNeck;
	public Transform trsHead;
	public Transform trsEyeL;
	public Transform trsEyeR;
	public Transform ToeL;
	public Transform ToeR;
	/// <summary>
	/// Rest rotations of the eyes, taken in Init and restored every frame before the eyes are
	/// aimed.
	/// </summary>
	public Quaternion quaDefEyeL = Quaternion.identity;
	public Quaternion quaDefEyeR = Quaternion.identity;
	public AudioSource audioVoice;
	public Vector3 vecChinkoOffset;
	public string LastAnimeFN = string.Empty;

	public Transform trsLookTarget;
	/// <summary>
	/// Used as a world position whenever trsLookTarget is null.
	/// </summary>
	public Vector3 offsetLookTarget = new Vector3(0f, 1f, 0f);
	public bool boHeadToCam;
	public bool boEyeToCam;
	public bool boEyeSorashi;
	public bool boLockHeadAndEye;
	public float HeadToCamFadeSpeed = 1f;
	public bool boAutoTwistShoulderL = true;
	public bool boAutoTwistShoulderR = true;
	public bool boAutoTwistWristL = true;
	public bool boAutoTwistWristR = true;
	public bool boAutoTwistThighL = true;
	public bool boAutoTwistThighR = true;
	public ModeHirR Mode_HairR = ModeHirR.Normal;

	/// <summary>
	/// Bone name to transform, filled by LoadBones; a duplicate name keeps the later bone.
	/// </summary>
	private Dictionary<string, Transform> m_dicBone = new Dictionary<string, Transform>();
	/// <summary>
	/// Morph name in lower case to value, kept so items loaded later get the current values.
	/// </summary>
	private Dictionary<string, float> m_dicVertexMorph = new Dictionary<string, float>();
	/// <summary>
	/// Key is slot number, material number and property joined by '/'; the sorted layers are
	/// composited lowest number first.
	/// </summary>
	private Dictionary<string, SortedDictionary<int, MulTexLayer>> m_dicMulTex = new Dictionary<string, SortedDictionary<int, MulTexLayer>>();
	private Animation m_Animation;
	/// <summary>
	/// Kept so AddItem hides a newly loaded item while FixVisibleFlag(true) is in force.
	/// </summary>
	private bool m_bHideAll;
	private bool m_bLoadedBody;
	/// <summary>
	/// Head and eye look weights, 0 to 1, eased toward their targets in UpdateLookAt.
	/// </summary>
	private float m_fHeadWeight;
	private float m_fEyeWeight;

	public bool isLoadedBody
	{
		get { return m_bLoadedBody; }
	}

	public TBodySkin Face
	{
		get { return goSlot[(int)SlotID.head]; }
	}

	/// <summary>The body item's transform, for searches among the skinned body's own objects.</summary>
	public Transform SmBody
	{
		get { return goSlot[(int)SlotID.body].obj_tr; }
	}

	/// <summary>
	/// Steps run in dependency order: bones first, since every GetBone below and the IK need them,
	/// then the rest eye rotations before any look-at changes them.
	/// </summary>
	public void Init(Maid f_maid, bool f_bMan)
	{
		maid = f_maid;
		boMAN = f_bMan;
		m_Bones = new GameObject(f_bMan ? "ManBones" : "MaidBones");
		m_trBones = m_Bones.transform;
		m_trBones.SetParent(f_maid.m_goOffset.transform, false);
		LoadBones("bone_list.txt");

		CenterBone = GetBone("Bip01");
		Pelvis = GetBone("Bip01 Pelvis");
		trsNeck = GetBone("Bip01 Neck");
		trsHead = GetBone("Bip01 Head");
		trsEyeL = GetBone("Eye_L");
		trsEyeR = GetBone("Eye_R");
		ToeL = GetBone("Bip01 L Toe0");
		ToeR = GetBone("Bip01 R Toe0");
		quaDefEyeL = trsEyeL.localRotation;
		quaDefEyeR = trsEyeR.localRotation;

		// One slot per SlotID in enum order, so a slot's index in goSlot equals its SlotID.
		for (int i = 0; i < (int)SlotID.end; i++)
		{
			goSlot.Add(new TBodySkin(this, (SlotID)i));
		}

		bonemorph.Init();
		bonemorph.AddRoot(m_trBones);

		jbMuneL = GetBone("Mune_L").gameObject.AddComponent<jiggleBone>();
		jbMuneR = GetBone("Mune_R").gameObject.AddComponent<jiggleBone>();

		// The two hand IK entries are keyed by the strings shown; IKExec runs them every frame.
		StrIKDataPair["左手"] = CreateIK("Bip01 L Hand");
		StrIKDataPair["右手"] = CreateIK("Bip01 R Hand");

		GameObject goVoice = new GameObject("Voice");
		// Parenting to the head makes the voice source follow the head.
		goVoice.transform.SetParent(trsHead, false);
		audioVoice = goVoice.AddComponent<AudioSource>();

		// The Animation sits on the bone root so clips drive the bones by their names.
		m_Animation = m_Bones.AddComponent<Animation>();
	}

	private IKMgrData CreateIK(string f_strHand)
	{
		IKMgrData ik = new IKMgrData();
		// The depth 3 passed with the hand bone is an IKMgrData rule; its use is not shown here.
		ik.SetKinematicTgt(GetBone(f_strHand), 3);
		ik.IkCmoInit(this);
		return ik;
	}

	/// <summary>
	/// Builds the bones from the bone list: one bone a line, tab separated: name, parent ("-" for
	/// the root), local position "x y z", local rotation as Euler angles "x y z". Lines starting
	/// with "//" are comments.
	/// </summary>
	private void LoadBones(string f_strFileName)
	{
		// Example line: "Bip01 Spine\tBip01 Pelvis\t0 0.1 0\t0 0 90".
		string text = ReadText(f_strFileName);
		NDebug.Assert(text != null, "ボーンリスト " + f_strFileName + " が開けませんでした。");
		List<BoneDef> list = new List<BoneDef>();
		foreach (string line in text.Split('\n'))
		{
			// Trimming '\r' lets files with Windows line ends parse the same.
			string l = line.Trim('\r', ' ');
			if (l.Length == 0 || l.StartsWith("//"))
			{
				continue;
			}
			// A line with fewer than four columns throws on the indexes below.
			string[] cols = l.Split('\t');
			BoneDef def = new BoneDef();
			def.name = cols[0];
			def.parent = cols[1];
			def.pos = ParseVector3(cols[2]);
			def.rot = ParseVector3(cols[3]);
			list.Add(def);
		}
		// Bones are created in file order, so a parent must appear before its children; an unknown
		// parent name makes the dictionary lookup throw.
		foreach (BoneDef def in list)
		{
			Transform tr = new GameObject(def.name).transform;
			Transform parent = def.parent == "-" ? m_trBones : m_dicBone[def.parent];
			tr.SetParent(parent, false);
			tr.localPosition = def.pos;
			tr.localRotation = Quaternion.Euler(def.rot);
			m_dicBone[def.name] = tr;
		}
	}

	public static string ReadText(string f_strFileName)
	{
		// Disposed when the block ends; a null or invalid file gives null, which LoadBones asserts
		// against.
		using (AFileBase file = GameUty.FileOpen(f_strFileName))
		{
			if (file == null || !file.IsValid())
			{
				return null;
			}
			return Encoding.UTF8.GetString(file.ReadAll());
		}
	}

	public static Vector3 ParseVector3(string f_str)
	{
		// RemoveEmptyEntries lets runs of spaces separate values, so "0 1.5  -2" gives (0, 1.5,
		// -2); fewer than three numbers throws.
		string[] v = f_str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		return new Vector3(ParseFloat(v[0]), ParseFloat(v[1]), ParseFloat(v[2]));
	}

	public static float ParseFloat(string f_str)
	{
		// Invariant culture keeps '.' as the decimal point whatever the system locale.
		return float.Parse(f_str, System.Globalization.CultureInfo.InvariantCulture);
	}

	public void UnInit()
	{
		// Empties every slot but keeps the slot objects and bones, so items can be loaded again.
		for (int i = 0; i < goSlot.Count; i++)
		{
			goSlot[i].DelItem();
		}
		// Texture layers are dropped with the items; morph values in m_dicVertexMorph are kept.
		m_dicMulTex.Clear();
		m_bLoadedBody = false;
	}

	public Transform GetBone(string f_strBoneName)
	{
		Transform tr;
		if (m_dicBone.TryGetValue(f_strBoneName, out tr))
		{
			return tr;
		}
		return null;
	}

	public int GetSlotNo(string f_strSlotName)
	{
		// Linear, case-sensitive search over the enum names; an unknown name gives -1, which
		// callers check before indexing goSlot.
		for (int i = 0; i < (int)SlotID.end; i++)
		{
			if (((SlotID)i).ToString() == f_strSlotName)
			{
				return i;
			}
		}
		return -1;
	}

	public TBodySkin GetSlot(string f_strSlotName)
	{
		int no = GetSlotNo(f_strSlotName);
		return no < 0 ? null : goSlot[no];
	}

	public List<TBodySkin> GetSlotListFromMPN(MPN f_mpn)
	{
		List<TBodySkin> list = new List<TBodySkin>();
		foreach (TBodySkin skin in goSlot)
		{
			// Only slots with a loaded item count, so an empty slot is never returned even if its
			// MPN matches.
			if (skin.obj != null && skin.m_ParentMPN == f_mpn)
			{
				list.Add(skin);
			}
		}
		return list;
	}

	//--------------------------------------------------------------
	// items

	public TBodySkin AddItem(MPN f_mpn, string f_strSlotName, string f_strModelName, int f_nMatCount)
	{
		TBodySkin skin = GetSlot(f_strSlotName);
		if (skin == null)
		{
			Debug.LogWarning("スロット " + f_strSlotName + " はありません。");
			return null;
		}
		// Clearing first undoes the head's bone morphs and the body flag before the new model
		// loads.
		DelItem(f_strSlotName);
		skin.Load(f_mpn, f_strModelName, f_nMatCount);
		if (skin.SlotId == SlotID.body)
		{
			m_bLoadedBody = true;
		}
		if (skin.SlotId == SlotID.head)
		{
			// The face comes with the body, so the head slot always registers the face's bone
			// morphs.
			bonemorph.InitBoneMorphEdit(m_trBones, MPN.head, SlotID.head);
			bonemorph.Blend();
		}
		// Replays every morph value set so far, so a newly loaded item matches the current
		// sliders.
		foreach (KeyValuePair<string, float> kv in m_dicVertexMorph)
		{
			skin.morph.SetValue(kv.Key, kv.Value);
		}
		MatPropSave mps = maid.GetMaterialProperty(f_mpn, skin.SlotId);
		if (mps != null)
		{
			skin.SetMaterialProperty(mps.nMatNo, mps.strPropName, mps.strValue);
		}
		// Masks are not applied here; FixMaskFlag and FixVisibleFlag set them.
		skin.obj.SetActive(!m_bHideAll);
		return skin;
	}

	public void DelItem(string f_strSlotName)
	{
		TBodySkin skin = GetSlot(f_strSlotName);
		// Empty or unknown slots are a no-op, which AddItem relies on.
		if (skin == null || skin.obj == null)
		{
			return;
		}
		if (skin.SlotId == SlotID.head)
		{
			bonemorph.DelBoneMorphEdit(MPN.head, SlotID.head);
		}
		if (skin.SlotId == SlotID.body)
		{
			m_bLoadedBody = false;
		}
		skin.DelItem();
	}

	public void ItemScaleReset()
	{
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj_tr != null)
			{
				skin.obj_tr.localScale = Vector3.one;
			}
		}
	}

	//--------------------------------------------------------------
	// morphs

	public void VertexMorph_FromProcItem(string f_strName, float f_fValue)
	{
		// Lower case makes "MuneL" and "munel" the same key for storage, item morphs and the
		// checks below.
		string key = f_strName.ToLower();
		m_dicVertexMorph[key] = f_fValue;
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.morph != null)
			{
				skin.morph.SetValue(key, f_fValue);
			}
		}
		// The chest size and sag drive the chest sway.
		if (key == "munel")
		{
			// Both sides take the same value, so the chest sways symmetrically.
			jbMuneL.BlendValue = jbMuneR.BlendValue = f_fValue;
		}
		else if (key == "munetare")
		{
			jbMuneL.BlendValue2 = jbMuneR.BlendValue2 = f_fValue;
		}
	}

	public void BoneMorph_FromProcItem(string f_strName, float f_fValue)
	{
		// Names match case-sensitively; any name not listed falls to the default.
		switch (f_strName)
		{
			case "KubiScl": bonemorph.SCALE_Kubi = f_fValue; break;
			case "UdeScl": bonemorph.SCALE_Ude = f_fValue; break;
			case "EyeSclX": bonemorph.SCALE_EyeX = f_fValue; break;
			case "EyeSclY": bonemorph.SCALE_EyeY = f_fValue; break;
			case "EyePosX": bonemorph.Postion_EyeX = f_fValue; break;
			case "EyePosY": bonemorph.Postion_EyeY = f_fValue; break;
			case "HeadX": bonemorph.SCALE_HeadX = f_fValue; break;
			case "HeadY": bonemorph.SCALE_HeadY = f_fValue; break;
			case "DouPer": bonemorph.SCALE_DouPer = f_fValue; break;
			case "sintyou": bonemorph.SCALE_Sintyou = f_fValue; break;
			case "koshi": bonemorph.SCALE_Koshi = f_fValue; break;
			case "kata": bonemorph.SCALE_Kata = f_fValue; break;
			case "west": bonemorph.SCALE_West = f_fValue; break;
			case "MayuY": bonemorph.POS_MayuY = f_fValue; break;
			case "EyeBallPosX": bonemorph.EyeBallPosX = f_fValue; break;
			case "EyeBallPosY": bonemorph.EyeBallPosY = f_fValue; break;
			case "EyeBallSclX": bonemorph.EyeBallSclX = f_fValue; break;
			case "EyeBallSclY": bonemorph.EyeBallSclY = f_fValue; break;
			// The two chest values are scaled by ten, so a slider value of 0.5 sets 5.
			case "MuneUpDown": jbMuneL.MuneUpDown = jbMuneR.MuneUpDown = f_fValue * 10f; break;
			case "MuneYori": jbMuneL.MuneYori = jbMuneR.MuneYori = f_fValue * 10f; break;
			case "MuneYawaraka": jbMuneL.m_fMuneYawaraka = jbMuneR.m_fMuneYawaraka = f_fValue; break;
			default:
				// Face sliders without bones (EyeScl, EyeClose, FaceShape, MayuX) are face morph
				// values.
				VertexMorph_FromProcItem(f_strName, f_fValue);
				break;
		}
		// Runs after every change, including the default case, so bone morphs stay current.
		bonemorph.Blend();
	}

	//--------------------------------------------------------------
	// masks and visibility

	/// <summary>Back to the masks of the items worn.</summary>
	public void SetMaskMode(MaskMode f_eMode)
	{
		FixMaskFlag();
		FixVisibleFlag(false);
	}

	public void FixMaskFlag()
	{
		// All flags are cleared first so a mask from an item since removed does not linger.
		foreach (TBodySkin skin in goSlot)
		{
			skin.boMasked = false;
		}
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj == null)
			{
				continue;
			}
			// Each loaded item masks the slots it names; unknown names are skipped and empty slots
			// mask nothing.
			foreach (string masked in skin.m_listMaskSlot)
			{
				TBodySkin target = GetSlot(masked);
				if (target != null)
				{
					target.boMasked = true;
				}
			}
		}
	}

	/// <summary>
	/// Shows every loaded item that is not masked; f_bHideAll hides them all while parts load.
	/// </summary>
	public void FixVisibleFlag(bool f_bHideAll)
	{
		m_bHideAll = f_bHideAll;
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj != null)
			{
				// Items stay hidden while hiding all, and a masked item stays hidden otherwise.
				skin.obj.SetActive(!f_bHideAll && !skin.boMasked);
			}
		}
		// A bra that is worn and shown holds the chest firmer.
		TBodySkin bra = goSlot[(int)SlotID.bra];
		jbMuneL.boBRA = jbMuneR.boBRA = (bra.obj != null && !bra.boMasked);
	}

	//--------------------------------------------------------------
	// textures and materials

	private static string MulTexKey(int f_nSlot, int f_nMatNo, string f_strProp)
	{
		// Slot 5, material 0 and "_MainTex" give "5/0/_MainTex".
		return f_nSlot + "/" + f_nMatNo + "/" + f_strProp;
	}

	public void MulTexSet(string f_strSlotName, int f_nMatNo, string f_strPropName, int f_nLayer, Texture2D f_tex, float f_fAlpha)
	{
		int no = GetSlotNo(f_strSlotName);
		if (no < 0)
		{
			return;
		}
		string key = MulTexKey(no, f_nMatNo, f_strPropName);
		SortedDictionary<int, MulTexLayer> layers;
		if (!m_dicMulTex.TryGetValue(key, out layers))
		{
			m_dicMulTex[key] = layers = new SortedDictionary<int, MulTexLayer>();
		}
		MulTexLayer layer = new MulTexLayer();
		layer.tex = f_tex;
		layer.alpha = f_fAlpha;
		// Setting a layer number again replaces that layer.
		layers[f_nLayer] = layer;
	}

	public void MulTexRemove(string f_strSlotName, int f_nMatNo, string f_strPropName, int f_nLayer)
	{
		int no = GetSlotNo(f_strSlotName);
		SortedDictionary<int, MulTexLayer> layers;
		if (no >= 0 && m_dicMulTex.TryGetValue(MulTexKey(no, f_nMatNo, f_strPropName), out layers))
		{
			// Removing the last layer leaves an empty set, which MulTexProc turns into a plain
			// copy of the base texture.
			layers.Remove(f_nLayer);
		}
	}

	public void MulTexProc()
	{
		for (int i = 0; i < goSlot.Count; i++)
		{
			// Indexes equal SlotIDs, so each index converts to its slot name.
			MulTexProc(((SlotID)i).ToString());
		}
	}

	/// <summary>
	/// Composites the layers of each of the slot's texture properties over its base texture, in
	/// layer order, each with its alpha, and sets the result on the material.
	/// </summary>
	public void MulTexProc(string f_strSlotName)
	{
		int no = GetSlotNo(f_strSlotName);
		TBodySkin skin = goSlot[no];
		if (skin.obj == null)
		{
			return;
		}
		// The trailing '/' keeps slot 1 from matching keys of slot 11: "11/0/x" does not start
		// with "1/".
		string prefix = no + "/";
		foreach (KeyValuePair<string, SortedDictionary<int, MulTexLayer>> kv in m_dicMulTex)
		{
			if (!kv.Key.StartsWith(prefix))
			{
				continue;
			}
			// At most three parts, so a property name holding '/' stays whole.
			string[] parts = kv.Key.Split(new char[] { '/' }, 3);
			int matno = int.Parse(parts[1]);
			Texture2D texBase = skin.GetBaseTexture(matno, parts[2]);
			if (texBase == null)
			{
				continue;
			}
			// Every pass starts again from the base texture, so repeated calls do not stack
			// layers.
			Color32[] dst = texBase.GetPixels32();
			foreach (MulTexLayer layer in kv.Value.Values)
			{
				// Layers of another size are skipped, since pixels are blended by index.
				if (layer.tex == null || layer.tex.width != texBase.width || layer.tex.height != texBase.height)
				{
					continue;
				}
				Color32[] src = layer.tex.GetPixels32();
				for (int p = 0; p < dst.Length; p++)
				{
					// A layer pixel with alpha 128 at layer alpha 0.5 blends by 128 / 255 × 0.5 ≈
					// 0.25.
					float a = src[p].a / 255f * layer.alpha;
					// The blend target carries the base pixel's alpha, so layers change color but
					// never the base alpha.
					dst[p] = Color32.Lerp(dst[p], new Color32(src[p].r, src[p].g, src[p].b, dst[p].a), a);
				}
			}
			Texture2D texOut = new Texture2D(texBase.width, texBase.height, TextureFormat.RGBA32, false);
			texOut.SetPixels32(dst);
			texOut.Apply();
			skin.SetTexture(matno, parts[2], texOut);
		}
	}

	public string GetMaterialProperty(string f_strSlotName, int f_nMatNo, string f_strPropName, string f_strDefault)
	{
		TBodySkin skin = GetSlot(f_strSlotName);
		string val;
		// Values are looked up by material number and property joined by '/'.
		if (skin != null && skin.m_dicMaterialProp.TryGetValue(f_nMatNo + "/" + f_strPropName, out val))
		{
			return val;
		}
		return f_strDefault;
	}

	/// <summary>
	/// Sets a material value of the item in a slot; with f_bSave the value is kept in the maid's
	/// prop for the file worn, so it comes back with the item.
	/// </summary>
	public void SetMaterialProperty(string f_strMpn, string f_strSlotName, int f_nMatNo, string f_strPropName, string f_strTypeName, string f_strValue, bool f_bSave)
	{
		TBodySkin skin = GetSlot(f_strSlotName);
		if (skin == null || skin.obj == null)
		{
			return;
		}
		skin.SetMaterialProperty(f_nMatNo, f_strPropName, f_strValue);
		if (f_bSave)
		{
			// The MPN name must be an MPN member name or Enum.Parse throws.
			maid.SetMaterialProperty((MPN)Enum.Parse(typeof(MPN), f_strMpn), skin.SlotId, f_nMatNo, f_strPropName, f_strTypeName, f_strValue);
		}
	}

	public int GetSlotUserParam(string f_strSlotName, string f_strKey)
	{
		TBodySkin skin = GetSlot(f_strSlotName);
		string val;
		if (skin != null && skin.obj != null && skin.m_dicUserParam.TryGetValue(f_strKey, out val))
		{
			int n;
			if (int.TryParse(val, out n))
			{
				return n;
			}
		}
		// Missing slot, key or non-integer text all give 0, the same as a stored 0.
		return 0;
	}

	public void UpdateInfinityColor(MaidParts.PARTS_COLOR f_eColor)
	{
		Texture2D tex = maid.Parts.GetPartsColorTableTex(f_eColor);
		foreach (TBodySkin skin in goSlot)
		{
			// Only items that list this color get the new table.
			if (skin.obj != null && skin.m_listInfinityColor.Contains(f_eColor))
			{
				skin.SetTextureAll("_InfinityColor", tex);
			}
		}
	}

	public void ManColorUpdate()
	{
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj != null)
			{
				// Applied to every loaded item.
				skin.SetColorAll("_Color", maid.ManColor);
			}
		}
	}

	public void SetVoicePitch(int f_nPitch)
	{
		// 50 is the natural pitch; 0..100 covers half to one and a half.
		audioVoice.pitch = 0.5f + f_nPitch / 100f;
	}

	public void SetBoneHitHeightY(float f_fY)
	{
	}

	//--------------------------------------------------------------
	// attach points

	public List<KeyValuePair<SlotID, string>> GetAttachPointListFromMPN(MPN f_mpn)
	{
		List<KeyValuePair<SlotID, string>> list = new List<KeyValuePair<SlotID, string>>();
		// Lists each attach point of the MPN's items that the target slot's morph knows.
		foreach (TBodySkin skin in GetSlotListFromMPN(f_mpn))
		{
			TBodySkin target = GetSlot(skin.m_strAttachSlot);
			if (target != null && target.morph != null && target.morph.IsAttachPoint(skin.m_strAttachName))
			{
				list.Add(new KeyValuePair<SlotID, string>(target.SlotId, skin.m_strAttachName));
			}
		}
		return list;
	}

	public void GetAttachPointWorld(SlotID f_slot, string f_strApName, out Vector3 f_vPos, out Quaternion f_qRot, out Vector3 f_vScale)
	{
		goSlot[(int)f_slot].morph.GetAttachPoint(f_strApName, out f_vPos, out f_qRot, out f_vScale, false);
	}

	/// <summary>
	/// Moves an attach point to a world pose; the offset from its base pose is kept in the maid's
	/// prop of the part attached there.
	/// </summary>
	public void SetAttachPointWorld(SlotID f_slot, string f_strApName, Vector3 f_vPos, Quaternion f_qRot, Vector3 f_vScale)
	{
		CharacterMorph morph = goSlot[(int)f_slot].morph;
		VtxAttachPos vap = morph.SetAttachPointWorld(f_strApName, f_vPos, f_qRot, f_vScale);
		TBodySkin item = GetAttachedItem(f_slot, f_strApName);
		if (item != null)
		{
			// The offset is saved under the MPN of the item attached at that point; with no item
			// only the morph changes.
			maid.SetAttachPointPos(item.m_ParentMPN, f_slot, vap.vtxcount, f_strApName, vap.vidx, vap.prs.position, vap.prs.rotation, vap.prs.scale, vap.bEnable);
		}
		// Items are moved at once instead of waiting for LateUpdate.
		UpdateAttachedItems();
	}

	public void SetEnableAttachPointEdit(bool f_bEnable, SlotID f_slot, string f_strApName)
	{
		goSlot[(int)f_slot].morph.GetAttachPointOffset(f_strApName).bEnable = f_bEnable;
	}

	public bool GetEnableAttachPointEdit(SlotID f_slot, string f_strApName)
	{
		CharacterMorph morph = goSlot[(int)f_slot].morph;
		return morph != null && morph.IsAttachPoint(f_strApName) && morph.GetAttachPointOffset(f_strApName).bEnable;
	}

	public void ResetAttachPoint(SlotID f_slot, string f_strApName)
	{
		// A default offset puts the point back at its base pose, and the saved offset is cleared
		// to match.
		goSlot[(int)f_slot].morph.SetAttachPointOffsetLocal(f_strApName, new VtxAttachPos());
		TBodySkin item = GetAttachedItem(f_slot, f_strApName);
		if (item != null)
		{
			maid.ClearAttachPointPos(item.m_ParentMPN, f_slot, f_strApName);
		}
		UpdateAttachedItems();
	}

	private TBodySkin GetAttachedItem(SlotID f_slot, string f_strApName)
	{
		foreach (TBodySkin skin in goSlot)
		{
			// Matched by slot name string, the first loaded item at that point wins.
			if (skin.obj != null && skin.m_strAttachSlot == f_slot.ToString() && skin.m_strAttachName == f_strApName)
			{
				return skin;
			}
		}
		return null;
	}

	/// <summary>Puts each attached item on its attach point.</summary>
	public void UpdateAttachedItems()
	{
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj == null || string.IsNullOrEmpty(skin.m_strAttachSlot))
			{
				continue;
			}
			TBodySkin target = GetSlot(skin.m_strAttachSlot);
			if (target == null || target.morph == null || !target.morph.IsAttachPoint(skin.m_strAttachName))
			{
				continue;
			}
			Vector3 pos, scale;
			Quaternion rot;
			// The pose comes from the target morph; position and rotation are world values while
			// the scale is set as local scale.
			target.morph.GetAttachPoint(skin.m_strAttachName, out pos, out rot, out scale, false);
			skin.obj_tr.position = pos;
			skin.obj_tr.rotation = rot;
			skin.obj_tr.localScale = scale;
		}
	}

	//--------------------------------------------------------------
	// hair length

	public Dictionary<string, TBodySkin.HairLengthCtrl.HairLength> GetHairLengthListFromMPN(MPN f_mpn)
	{
		// Returns null, not an empty dictionary, when no item has hair lengths; a later item
		// overrides an earlier one with the same key.
		Dictionary<string, TBodySkin.HairLengthCtrl.HairLength> dic = null;
		foreach (TBodySkin skin in GetSlotListFromMPN(f_mpn))
		{
			foreach (KeyValuePair<string, TBodySkin.HairLengthCtrl.HairLength> kv in skin.m_HairLengthCtrl.m_dicHairLength)
			{
				if (dic == null)
				{
					dic = new Dictionary<string, TBodySkin.HairLengthCtrl.HairLength>();
				}
				dic[kv.Key] = kv.Value;
			}
		}
		return dic;
	}

	public void HairLengthBlend()
	{
		foreach (TBodySkin skin in goSlot)
		{
			if (skin.obj != null)
			{
				skin.m_HairLengthCtrl.Blend();
			}
		}
	}

	//--------------------------------------------------------------
	// chest sway

	public void MuneYureL(float f_fRate)
	{
		jbMuneL.BlendValueON = f_fRate;
	}

	public void MuneYureR(float f_fRate)
	{
		jbMuneR.BlendValueON = f_fRate;
	}

	public float GetMuneYureL()
	{
		return jbMuneL.BlendValueON;
	}

	public float GetMuneYureR()
	{
		return jbMuneR.BlendValueON;
	}

	//--------------------------------------------------------------
	// animation

	public Animation GetAnimation()
	{
		return m_Animation;
	}

	public string CrossFade(string f_strFileName, AFileSystemBase f_fileSystem, bool f_bAdditive = false, bool f_bLoop = false, bool f_bAddQue = false, float f_fFade = 0.5f, float f_fWeight = 1f)
	{
		// The tag is the lower-case file name, so names differing only in case share one clip,
		// loaded once and then cached in the Animation.
		string tag = f_strFileName.ToLower();
		if (m_Animation.GetClip(tag) == null)
		{
			AnimationClip clip = null;
			using (AFileBase file = f_fileSystem.FileOpen(f_strFileName))
			{
				if (file != null && file.IsValid())
				{
					clip = ImportCM.LoadAniClip(file.ReadAll(), true, true, true);
				}
			}
			if (clip == null)
			{
				Debug.LogWarning("モーション " + f_strFileName + " が開けませんでした。");
				// An empty string tells the caller the motion failed to load.
				return string.Empty;
			}
			m_Animation.AddClip(clip, tag);
		}
		return PlayClip(tag, f_bAdditive, f_bLoop, f_bAddQue, f_fFade, f_fWeight);
	}

	public string CrossFade(string f_strTag, byte[] f_byData, bool f_bAdditive = false, bool f_bLoop = false, bool f_bAddQue = false, float f_fFade = 0.5f, float f_fWeight = 1f)
	{
		string tag = f_strTag.ToLower();
		AnimationClip clip = ImportCM.LoadAniClip(f_byData, true, true, true);
		if (clip == null)
		{
			return string.Empty;
		}
		m_Animation.AddClip(clip, tag);
		return PlayClip(tag, f_bAdditive, f_bLoop, f_bAddQue, f_fFade, f_fWeight);
	}

	/// <summary>Plays the motion from its start even when it is already playing.</summary>
	public string CrossFadeAbsolute(string f_strFileName, AFileSystemBase f_fileSystem, bool f_bAdditive = false, bool f_bLoop = false, bool f_bAddQue = false, float f_fFade = 0.5f, float f_fWeight = 1f)
	{
		string tag = f_strFileName.ToLower();
		if (m_Animation.GetClip(tag) != null)
		{
			// Stopping rewinds the state, so the crossfade below starts it at time 0.
			m_Animation.Stop(tag);
		}
		return CrossFade(f_strFileName, f_fileSystem, f_bAdditive, f_bLoop, f_bAddQue, f_fFade, f_fWeight);
	}

	private string PlayClip(string f_strTag, bool f_bAdditive, bool f_bLoop, bool f_bAddQue, float f_fFade, float f_fWeight)
	{
		AnimationState state = m_Animation[f_strTag];
		// Without looping the clip plays once and stops.
		state.wrapMode = f_bLoop ? WrapMode.Loop : WrapMode.Once;
		state.weight = f_fWeight;
		if (f_bAddQue)
		{
			// Queued clips wait until the others finish.
			m_Animation.PlayQueued(f_strTag, QueueMode.CompleteOthers);
		}
		else
		{
			m_Animation.CrossFade(f_strTag, f_fFade);
		}
		// Records the lower-case tag.
		LastAnimeFN = f_strTag;
		return f_strTag;
	}

	public void StopAnime(string f_strFileName = "")
	{
		if (string.IsNullOrEmpty(f_strFileName))
		{
			// An empty name stops every clip.
			m_Animation.Stop();
		}
		else
		{
			m_Animation.Stop(f_strFileName.ToLower());
		}
	}

	//--------------------------------------------------------------
	// per frame

	void LateUpdate()
	{
		// Nothing runs until a body item is loaded, since the IK and look-at act on its pose.
		if (!m_bLoadedBody)
		{
			return;
		}
		// Order matters: IK first, then chest sway and look-at on the posed skeleton, and attached
		// items last so they follow the final pose.
		foreach (IKMgrData ik in StrIKDataPair.Values)
		{
			ik.IKExec(goSlot);
		}
		// Only the maid's chest sways.
		if (!boMAN)
		{
			jbMuneL.LateUpdateSelf();
			jbMuneR.LateUpdateSelf();
		}
		if (!boLockHeadAndEye)
		{
			UpdateLookAt();
		}
		UpdateAttachedItems();
	}

	/// <summary>
	/// Turns the head and the eyes toward the look target, fading in and out at HeadToCamFadeSpeed.
	/// Looking away aims at the target mirrored to the other side of the face.
	/// </summary>
	private void UpdateLookAt()
	{
		// At speed 1 and 60 frames a second each weight moves 1/60 a frame, so a full turn-in
		// takes about a second.
		float fStep = Time.deltaTime * HeadToCamFadeSpeed;
		m_fHeadWeight = Mathf.MoveTowards(m_fHeadWeight, boHeadToCam ? 1f : 0f, fStep);
		m_fEyeWeight = Mathf.MoveTowards(m_fEyeWeight, boEyeToCam ? 1f : 0f, fStep);
		Vector3 vTarget = trsLookTarget != null ? trsLookTarget.position : offsetLookTarget;
		if (boEyeSorashi)
		{
			// Mirroring the target's x in neck space aims at the matching point on the other side
			// of the face.
			Vector3 local = trsNeck.InverseTransformPoint(vTarget);
			local.x = -local.x;
			vTarget = trsNeck.TransformPoint(local);
		}
		Vector3 vDir = vTarget - trsHead.position;
		// A target on the head itself gives no direction, so the frame is skipped.
		if (vDir.sqrMagnitude < 0.000001f)
		{
			return;
		}
		if (0f < m_fHeadWeight)
		{
			Quaternion qTo = Quaternion.FromToRotation(trsHead.rotation * Vector3.forward, vDir) * trsHead.rotation;
			// Half the weight, so even at full weight the head turns only halfway and the eyes do
			// the rest.
			trsHead.rotation = Quaternion.Slerp(trsHead.rotation, qTo, m_fHeadWeight * 0.5f);
		}
		// Resetting the eyes each frame keeps the last frame's aim from adding up.
		trsEyeL.localRotation = quaDefEyeL;
		trsEyeR.localRotation = quaDefEyeR;
		if (0f < m_fEyeWeight)
		{
			trsEyeL.rotation = Quaternion.Slerp(trsEyeL.rotation, Quaternion.FromToRotation(trsEyeL.rotation * Vector3.forward, vTarget - trsEyeL.position) * trsEyeL.rotation, m_fEyeWeight);
			trsEyeR.rotation = Quaternion.Slerp(trsEyeR.rotation, Quaternion.FromToRotation(trsEyeR.rotation * Vector3.forward, vTarget - trsEyeR.position) * trsEyeR.rotation, m_fEyeWeight);
		}
	}
}
