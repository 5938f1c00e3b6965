/*
 * Holds one character's state and turns it into changes on its TBody component. It keeps a table
 * of property slots: numeric sliders applied as vertex or bone morphs, and item slots driven by
 * menu files. It saves and loads that state in binary blocks, and runs per-frame face, blink,
 * lip-sync, gaze and position-offset logic. SetProp, SetSubProp, ResetProp and DelProp only store
 * values and raise dirty flags. Nothing reaches the body until AllProcProp runs at once, or
 * AllProcPropSeqStart arms the staged sequence that Update advances one phase per frame.
 * Initialize must run first, because it creates the body, the slot table and the offset child that
 * later calls rely on.
 */
using System;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.Rendering;
using CrazyMinnow.SALSA;

public class Maid : MonoBehaviour {

    /// <summary>
    /// Holds the microphone lip-sync components that SetMicLipSync adds to the voice AudioSource's
    /// GameObject when starting and destroys when stopping; a field that is null is filled again on
    /// the next start.
    /// </summary>
    [Serializable]
    public class LipSyncComp
    {
        public Salsa3D salsa3D = null;
        public CM_MicInput MicInput = null;
        public SalsaMorph salsaMorph = null;
        [HideInInspector]
        public bool IsInit = true;
    }
    /// <summary>
    /// Each value selects one of the six auto-twist flags on TBody that SetAutoTwist switches
    /// individually and SetAutoTwistAll switches together.
    /// </summary>
    public enum AutoTwist
    {
        ShoulderL,
        ShoulderR,
        WristL,
        WristR,
        ThighL,
        ThighR,
    }


    /// <summary>
    /// Modes read by EyeToCamera; each one ends in a different combination of the body's
    /// boHeadToCam, boEyeToCam and boEyeSorashi flags, and EyeToReset uses the first value.
    /// </summary>
    public enum EyeMoveType
    {
        無し,
        無視する,
        顔を向ける,
        顔だけ動かす,
        顔をそらす,
        目と顔を向ける,
        目だけ向ける,
        目だけそらす,
    }

	public string TypeName=string.Empty;
	private bool m_visible;
	/// <summary>
	/// Child object created by Initialize; Update writes the vertical height correction plus
	/// m_vOffsetPostion into its local position every frame.
	/// </summary>
	public GameObject m_goOffset;
    /// <summary>
    /// When true, Update recomputes the vertical offset of m_goOffset from the pelvis and centre
    /// bones; Initialize and Uninit both switch it back on.
    /// </summary>
    public bool boOffsetY = true;
	private MaidParts m_Parts;
    private MaidStatus m_Status;

    /// <summary>
    /// Invoked by OnMouseUp with this character as the argument, only when the character is not
    /// busy and has a body.
    /// </summary>
    public Action<Maid> onMouseUpEvent;

    /// <summary>
    /// Created by Initialize; many methods dereference it without a null check, so they need
    /// Initialize to have run.
    /// </summary>
    public TBody body0;
    public bool boMAN;
    public bool boNPC;
    /// <summary>
    /// Indexed directly by the integer value of MPN; the same MaidProp objects are also reachable
    /// by name in m_dicMaidProp and by lower-case name in m_hashMaidPropLower, and AddProp fills
    /// all three together.
    /// </summary>
    private MaidProp[] m_aryMaidProp;
    private Dictionary<string, MaidProp> m_dicMaidProp = new Dictionary<string, MaidProp>();
    private Hashtable m_hashMaidPropLower = new Hashtable();
    private Texture2D m_texIcon;
    /// <summary>
    /// Remembered onepiece, wear and skirt file names with their resource ids, kept by the private
    /// SetProp so that choosing a wear or skirt after a onepiece can bring back the other half of
    /// the earlier outfit. An id of 0 means nothing is remembered.
    /// </summary>
    private string m_strBefOnepiceFileName;
    private int m_nBefOnepiceRID;
    private string m_strBefWearFileName;
    private int m_nBefWearRID;
    private string m_strBefSkirtFileName;
    private int m_nBefSkirtRID;
    /// <summary>
    /// Set when an item slot was applied during the current property pass; it limits
    /// FixVisibleFlag(true) to one call per pass and makes the pass finish with MulTexProc and the
    /// mask and visibility fixes.
    /// </summary>
    private bool boModelChg;
    /// <summary>
    /// True while the staged sequence is running; Update then only advances AllProcPropSeq and
    /// LateUpdate returns at once.
    /// </summary>
    public bool boAllProcPropBUSY;
    /// <summary>
    /// Current phase (0 to 5) of AllProcPropSeq and the next slot index phase 0 will look at;
    /// AllProcPropSeqStart resets both to 0.
    /// </summary>
    private int AllProcProp2Fase;
    private int AllProcProp2Cnt;
    /// <summary>
    /// boBallGAG and boNoseFook are recomputed by ProcSSParam, while boLookTooth and boMouthOpen
    /// are set by the OpenMouth methods; Update copies them all to the face morph each frame.
    /// </summary>
    public bool boLookTooth;
    public bool boBallGAG;
    public bool boMouthOpen;
    public bool boNoseFook;
    private bool m_MicLipSync;
    private bool boAutoFace;
    /// <summary>
    /// Stays -1 until set or loaded; SerializeMisc and DeserializeMisc write and read it as an
    /// Int32.
    /// </summary>
    private int m_nActiveSlotNo = -1;
    /// <summary>
    /// Timestamp of the last thumbnail card; it is saved in the misc block, and after loading
    /// CheckOldThumCard looks for a card file named after it.
    /// </summary>
    private string m_strThumCardTime = string.Empty;
    private Color m_colMan = new Color(0f, 0.09f, 1f, 1f);
    /// <summary>
    /// Kept on the character so it can be serialized; the VoicePitch property forwards changes to
    /// TBody.
    /// </summary>
    private int m_nVoicePitch = 50;

    public float voice_time;
    public float voice_avg1;
    public float voice_avg2;
    public float voice_avg1_old;
    public float voice_avg2_old;
    public float voice_avg1D;
    public float voice_avg2D;
    public int voice_ao;
    public float voice_ao_f;
    public float voice_ao_f2;
    public float voice_ao_time;
    public float voice_ao_chk0;
    public float voice_ao_chk1;
    public float voice_lf1;
    public float voice_lf2;
    public float voice_lf3;
    public float VoicePara_1 = 0.5f;
    public float VoicePara_2 = 0.074f;
    public float VoicePara_3 = 0.5f;
    public float VoicePara_4 = 0.05f;

    /// <summary>
    /// boLipsync requests the synthetic mouth motion in Update, and boLipsync_old holds last
    /// frame's request so the lip-sync weights are zeroed on the frames after it stops. LipsyncT1
    /// and LipsyncT2 are phases that keep accumulating while it runs.
    /// </summary>
    private bool boLipsync;
    private bool boLipsync_old;
    private float LipsyncT1;
    private float LipsyncT2;
    /// <summary>
    /// MabatakiUpdateStop freezes the blink countdown and stops new blinks from being scheduled;
    /// boMabataki switches the whole face-blend and blink block in Update.
    /// </summary>
    public bool MabatakiUpdateStop;
    public bool boMabataki = true;

	public bool Visible{
		get
		{
			return m_visible;
		}
		// Stores the flag and activates or deactivates the whole GameObject in one step, so Update
		// and LateUpdate stop running while the character is hidden.
		set
		{
			base.gameObject.SetActive(m_visible=value);
		}
	}
	public MaidParts Parts{
		get
		{
			return m_Parts;
		}
	}
    public MaidStatus Status {
        get {
            return m_Status;
        }
        set {
            m_Status = value;
        }
    }

    public int ActiveSlotNo
    {
        get
        {
            return m_nActiveSlotNo;
        }
        set
        {
            m_nActiveSlotNo = value;
        }
    }

    public Color ManColor
    {
        get
        {
            return m_colMan;
        }
        set
        {
            m_colMan = value;
        }
    }

    public int VoicePitch
    {
        get
        {
            return m_nVoicePitch;
        }
        // The new value is stored only when body0 exists, because the assignment sits inside the
        // SetVoicePitch call; before Initialize the setter has no effect.
        set
        {
            if (body0 != null)
            {
                body0.SetVoicePitch(m_nVoicePitch = value);
            }
        }
    }

    void Awake()
    {
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the character's collider. A click is
    /// ignored while a property pass is busy on a visible character, or when there is no body or no
    /// handler.
    /// </summary>
    public void OnMouseUp()
    {
        if (IsBusy)
        {
            return;
        }
        if (body0 == null || onMouseUpEvent == null)
        {
            return;
        }
        onMouseUpEvent(this);
    }

    /// <summary>
    /// A hidden character never reports busy, even while its staged property pass is still running.
    /// </summary>
    public bool IsBusy {
        get {
            return IsAllProcPropBusy && (Visible);
        }
    }

    public bool IsAllProcPropBusy {
        get {
            return boAllProcPropBUSY;
        }
    }

	/// <summary>
	/// Adds MaidParts and TBody, creates the Offset child and builds the slot table from
	/// CreateInitMaidPropList. It then loads a default preset menu chosen by f_bMan. That preset's
	/// changes reach the model over the following frames through the staged sequence that
	/// SetUpModel arms.
	/// </summary>
	public void Initialize(string f_strTypeName,bool f_bMan)
	{
        m_Parts = base.gameObject.AddComponent<MaidParts>();
		m_goOffset=new GameObject("Offset");
		m_goOffset.transform.parent=base.gameObject.transform;
		TypeName=f_strTypeName;
		boMAN=f_bMan;
        boOffsetY = true;

        body0=base.gameObject.AddComponent<TBody>();
		body0.Init(this,f_bMan);
		// One array entry per MPN value. GetProp(MPN) indexes by the integer value, so every MPN
		// value must be below this count, and entries for MPN values absent from the initial list
		// stay null.
		int nPArry_Max=Enum.GetValues(typeof(MPN)).Length-1+1;
		m_aryMaidProp=new MaidProp[nPArry_Max];
        List<MaidProp> listTmp = CreateInitMaidPropList();
        foreach (MaidProp mp in listTmp)
        {
            AddProp(mp);
        }
        InitializeStatus();

        m_Parts.Initialize(base.gameObject,this);
		DelPrefabAll();
        // SetUpModel runs the chosen preset through Menu.ProcScript and then arms the staged
        // property sequence.
        if (boMAN == true)
        {
            SetUpModel("_I_man.menu");
        }
        else
        {
            SetUpModel("_I_default.menu");
        }
	}

    public void InitializeStatus()
    {
    }

    /// <summary>
    /// Builds a fresh list of default MaidProp objects in a fixed order: a type-0 placeholder, then
    /// type-1 sliders applied as vertex morphs, type-2 sliders applied as bone morphs, and type-3
    /// item slots driven by menu files. Being static, it also gives DeserializePropLowCapacity its
    /// defaults without a character.
    /// </summary>
    public static List<MaidProp> CreateInitMaidPropList()
    {
        List<MaidProp> listMp = new List<MaidProp>();
        // The placeholder has type 0, which ProcItem never acts on, and an upper limit of
        // int.MaxValue.
        listMp.Add(CreateProp(0, int.MaxValue, 0, MPN.null_mpn, 0));
        //-----------------------------------
        //タイプ1
        listMp.Add(CreateProp(0, 130, 10, MPN.MuneL, 1));
        listMp.Add(CreateProp(0, 100, 0, MPN.MuneS, 1));
        listMp.Add(CreateProp(0, 130, 10, MPN.MuneTare, 1));
        listMp.Add(CreateProp(0, 100, 40, MPN.RegFat, 1));
        listMp.Add(CreateProp(0, 100, 20, MPN.ArmL, 1));
        listMp.Add(CreateProp(0, 100, 20, MPN.Hara, 1));
        listMp.Add(CreateProp(0, 100, 40, MPN.RegMeet, 1));

        //-----------------------------------
        //タイプ2 体形のスライダー
        listMp.Add(CreateProp(20, 80, 50, MPN.KubiScl, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.UdeScl, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeScl, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeSclX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeSclY, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyePosX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyePosY, 2));
        listMp.Add(CreateProp(0, 100, 0, MPN.EyeClose, 2));

        listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallPosX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallPosY, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallSclX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallSclY, 2));

        listMp.Add(CreateProp(0, 100, 0, MPN.FaceShape, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.MayuX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.MayuY, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.HeadX, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.HeadY, 2));
        // Arguments are min, max and default. CreateProp clamps the default into the range, and
        // SetProp clamps later values the same way, so KubiScl, DouPer and sintyou stay within 20
        // to 80.
        listMp.Add(CreateProp(20, 80, 50, MPN.DouPer, 2));
        listMp.Add(CreateProp(20, 80, 50, MPN.sintyou, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.koshi, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.kata, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.west, 2));
        listMp.Add(CreateProp(0, 100, 10, MPN.MuneUpDown, 2));
        listMp.Add(CreateProp(0, 100, 40, MPN.MuneYori, 2));
        listMp.Add(CreateProp(0, 100, 50, MPN.MuneYawaraka, 2));

        //-----------------------------------
        //タイプ3 置き換え型
        listMp.Add(CreateProp(string.Empty, MPN.body, 3));
        // Item slots start with an empty file name, which CreateProp replaces with the slot's
        // entry in CM3.dicDelItem when one exists.
        listMp.Add(CreateProp(string.Empty, MPN.head, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hairf, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hairr, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hairt, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hairs, 3));
        listMp.Add(CreateProp(string.Empty, MPN.wear, 3));
        listMp.Add(CreateProp(string.Empty, MPN.skirt, 3));
        listMp.Add(CreateProp(string.Empty, MPN.mizugi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.bra, 3));
        listMp.Add(CreateProp(string.Empty, MPN.panz, 3));
        listMp.Add(CreateProp(string.Empty, MPN.stkg, 3));
        listMp.Add(CreateProp(string.Empty, MPN.shoes, 3));
        listMp.Add(CreateProp(string.Empty, MPN.headset, 3));
        listMp.Add(CreateProp(string.Empty, MPN.glove, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acchead, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hairaho, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accha, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acchana, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acckamisub, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acckami, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accmimi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accnip, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acckubi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acckubiwa, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accheso, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accude, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accashi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accsenaka, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accshippo, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accanl, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accvag, 3));
        listMp.Add(CreateProp(string.Empty, MPN.megane, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accxxx, 3));
        listMp.Add(CreateProp(string.Empty, MPN.handitem, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acchat, 3));
        listMp.Add(CreateProp(string.Empty, MPN.haircolor, 3));
        listMp.Add(CreateProp(string.Empty, MPN.skin, 3));
        listMp.Add(CreateProp(string.Empty, MPN.acctatoo, 3));
        listMp.Add(CreateProp(string.Empty, MPN.accnail, 3));
        listMp.Add(CreateProp(string.Empty, MPN.underhair, 3));
        listMp.Add(CreateProp(string.Empty, MPN.hokuro, 3));
        listMp.Add(CreateProp(string.Empty, MPN.mayu, 3));
        listMp.Add(CreateProp(string.Empty, MPN.lip, 3));
        listMp.Add(CreateProp(string.Empty, MPN.eye, 3));
        listMp.Add(CreateProp(string.Empty, MPN.eye_hi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.chikubi, 3));
        listMp.Add(CreateProp(string.Empty, MPN.chikubicolor, 3));
        listMp.Add(CreateProp(string.Empty, MPN.moza, 3));
        listMp.Add(CreateProp(string.Empty, MPN.onepiece, 3));

        // The set_ slots from set_maidwear to set_body form a contiguous index range that SetProp
        // and ProcItem test. Assigning one always marks it dirty, and its file name is cleared
        // again once it has been applied.
        listMp.Add(CreateProp(string.Empty, MPN.set_maidwear, 3));
        listMp.Add(CreateProp(string.Empty, MPN.set_mywear, 3));
        listMp.Add(CreateProp(string.Empty, MPN.set_underwear, 3));
        listMp.Add(CreateProp(string.Empty, MPN.set_body, 3));

        listMp.Add(CreateProp(string.Empty, MPN.folder_eye, 3));
        listMp.Add(CreateProp(string.Empty, MPN.folder_mayu, 3));
        listMp.Add(CreateProp(string.Empty, MPN.folder_underhair, 3));
        listMp.Add(CreateProp(string.Empty, MPN.folder_skin, 3));

        listMp.Add(CreateProp(string.Empty, MPN.kousoku_upper, 3));
        listMp.Add(CreateProp(string.Empty, MPN.kousoku_lower, 3));

        listMp.Add(CreateProp(string.Empty, MPN.seieki_naka, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_hara, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_face, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_mune, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_hip, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_ude, 3));
        listMp.Add(CreateProp(string.Empty, MPN.seieki_ashi, 3));

        return listMp;
    }

    /// <summary>
    /// Hides the character, removes attached prefabs and uninitializes the body; the slot table is
    /// left as it is.
    /// </summary>
    public void Uninit()
    {
        Visible = false;
        boOffsetY = true;
        DelPrefabAll();
        body0.UnInit();
    }

    void OnDestroy()
    {
        DelPrefabAll();
        Uninit();
    }

    public void ManColorUpdate()
    {
        if (body0 != null)
        {
            body0.ManColorUpdate();
        }
    }

	/// <summary>Propの値を全て初期値に戻す。ロ－ド時などに</summary>
	public void ClearPropValueDefault()
	{
		// The body slot keeps its value. Every other slot gets value and temp_value set back to
		// the default, but no dirty flag is raised, so nothing reaches the model until the flags
		// are set, for example by DutPropAll.
		foreach(MaidProp i in m_aryMaidProp)
		{
			if( i.name=="body" )
			{
				continue;
			}
			i.temp_value=i.value=i.value_Default;
		}
	}

	/// <summary>
	/// The name lookup is case-sensitive and throws KeyNotFoundException for an unknown name.
	/// GetPropLower returns null instead, because a Hashtable indexer yields null for a missing
	/// key.
	/// </summary>
	public MaidProp GetProp(string tag)
	{
		return m_dicMaidProp[tag];
	}

    public MaidProp GetPropLower(string tagLower)
    {
        return (MaidProp)m_hashMaidPropLower[tagLower];
    }

	public MaidProp GetProp(MPN mpn)
	{
		return m_aryMaidProp[(int)mpn];
	}

    /// <summary>
    /// Builds an item slot. The resource id is the hash of the lower-cased file name, the same rule
    /// SetProp uses when no id is passed. boDut starts true so the first property pass loads the
    /// slot.
    /// </summary>
    public static MaidProp CreateProp(string f_strDefFileName, MPN mpn, int type)
    {
        NDebug.Assert(type == 3, "プロパティオブジェクトのタイプが不正です。");
        MaidProp mps = new MaidProp();
        mps.name = mpn.ToString();
        mps.type = type;
        mps.listSubProp = null;
        mps.strFileName = f_strDefFileName;
        if (string.IsNullOrEmpty(mps.strFileName))
        {
            string defobj;
            if (CM3.dicDelItem.TryGetValue(mpn, out defobj))
            {
                mps.strFileName = defobj;
            }
        }
        mps.nFileNameRID = mps.strFileName.ToLower().GetHashCode();
        mps.boDut = true;
        mps.boTempDut = false;
        mps.idx = (int)mpn;
        return mps;
    }

    /// <summary>
    /// Builds a slider slot. The default is clamped into [min, max] first, so (20, 80, 95) gives a
    /// default of 80, and value and temp_value both start at it.
    /// </summary>
    public static MaidProp CreateProp(int minval, int maxval, int defval, MPN mpn, int type)
    {
        NDebug.Assert(type == 0 || type == 1 || type == 2, "プロパティオブジェクトのタイプが不正です。");

        MaidProp mps = new MaidProp();
        mps.name = mpn.ToString();
        mps.type = type;
        mps.min = minval;
        mps.max = maxval;
        if (defval<minval)
        {
            defval=minval;
        }
        if(defval>maxval)
        {
            defval=maxval;
        }
        mps.value_Default = defval;
        mps.listSubProp = null;
        mps.strFileName = string.Empty;
        mps.temp_value = mps.value = defval;
        mps.idx = (int)mpn;
        mps.boDut = true;
        mps.boTempDut = false;
        return mps;
    }

    /// <summary>
    /// Registers the same object under three keys: its MPN name, its array index and its lower-case
    /// name. A later prop with the same MPN replaces the earlier one under all three keys.
    /// </summary>
    private void AddProp(MaidProp mp)
    {
        MPN mpn=(MPN)mp.idx;
        m_dicMaidProp[mpn.ToString()] = mp;
        m_aryMaidProp[(int)mpn] = mp;
        m_hashMaidPropLower[mpn.ToString().ToLower()] = mp;
    }

    private void AddProp(string f_strDefFileName, MPN mpn, int type)
    {
        AddProp(CreateProp(f_strDefFileName, mpn, type));
    }

    private void AddProp(int minval, int maxval, int defval, MPN mpn, int type)
    {
        AddProp(CreateProp(minval, maxval, defval, mpn, type));
    }

	/// <summary>プロパティの値をオフセットで動かす</summary>
	public void Prop_AddValue(string tag,int val)
	{
		NDebug.Assert(m_dicMaidProp.ContainsKey(tag), "指定されたプロパティ名がありません。");
        Prop_AddValue(m_dicMaidProp[tag].idx, val);
	}

	/// <summary>プロパティの値をオフセットで動かす</summary>
	public void Prop_AddValue(int idx,int val)
	{
        // Adds the offset to the current value and clamps the result to [min, max]. If
        // value_LinkMAX holds a nonzero slot index, the result is also capped by that linked
        // slot's value. Example: value 60, offset +50 and max 100 give 100, and a linked slot at
        // 80 lowers it to 80. The slot is always marked dirty, and any pending temp update is
        // cancelled.
        val += m_aryMaidProp[idx].value;
        if (m_aryMaidProp[idx].min > val)
        {
            val = m_aryMaidProp[idx].min;
        }
        if (m_aryMaidProp[idx].max < val)
        {
            val = m_aryMaidProp[idx].max;
        }
        if (m_aryMaidProp[idx].value_LinkMAX != 0)
        {
            if (m_aryMaidProp[m_aryMaidProp[idx].value_LinkMAX].value < val)
            {
                val = m_aryMaidProp[m_aryMaidProp[idx].value_LinkMAX].value;
            }
        }
		if(m_aryMaidProp[idx].value!=val)
		{
			m_aryMaidProp[idx].value=val;
		}
		m_aryMaidProp[idx].boDut=true;
        m_aryMaidProp[idx].boTempDut = false;
	}

    /// <summary>
    /// Parses the name into an MPN. An unknown name fails the assertion and leaves null_mpn, which
    /// the MPN overload then rejects with its own assertion.
    /// </summary>
    public void SetProp(string tag, int val, bool f_bTemp = false)
    {
        MPN mpn = MPN.null_mpn;
        try
        {
            mpn = (MPN)Enum.Parse(typeof(MPN), tag);
        }
        catch
        {
            NDebug.Assert("指定されたプロパティ名がありません。" + tag, false);
        }
        SetProp(mpn, val, f_bTemp);
    }

    public void SetProp(MPN idx, int val, bool f_bTemp = false)
	{
        NDebug.Assert(idx != MPN.null_mpn, "指定されたプロパティ名がありません。" + base.tag);

        MaidProp p = m_aryMaidProp[(int)idx];

        // The value is clamped first. A temp write touches only temp_value and boTempDut. A
        // committed write sets value, raises boDut and cancels a pending temp update. ProcItem
        // applies the temp value before the committed one, so when both are pending the committed
        // value is the one left on the body.
        if (p.min > val)
        {
            val = p.min;
        }
        if (p.max < val)
        {
            val = p.max;
        }
        if (f_bTemp == true)
        {
            p.temp_value = val;
            p.boTempDut = true;
        }
        else
        {
            p.value = val;
            p.boDut = true;
            p.boTempDut = false;
        }
	}

    public void SetProp(string tag, string filename, int f_nFileNameRID, bool f_bTemp = false, bool f_bNoScale = false)
    {
        NDebug.Assert(m_dicMaidProp.ContainsKey(tag), "指定されたプロパティ名がありません。" + tag);

        MaidProp p = m_dicMaidProp[tag];
        SetProp(p, filename, f_nFileNameRID, f_bTemp, f_bNoScale);
    }

    public void SetProp(MPN idx, string filename, int f_nFileNameRID, bool f_bTemp = false, bool f_bNoScale = false)
    {
        MaidProp p = m_aryMaidProp[(int)idx];
        SetProp(p, filename, f_nFileNameRID, f_bTemp, f_bNoScale);
    }

    /// <summary>
    /// MaidPropを丸ごとセットしなおす。
    /// </summary>
    /// <param name="mps"></param>
    public void SetProp(MaidProp mps)
    {
        // These flags record whether the slot has no saved skin, attach-point, material or
        // bone-length data. They are read before the SetProp call below, which clears all four
        // dictionaries. That way a slot that had data still gets boAdjustDut when mps brings none.
        bool disables = false;
        bool disableba = false;
        bool disablemp = false;
        bool disableboa = false;
        MaidProp dp = GetProp((MPN)mps.idx);
        disables = (dp.m_dicTBodySkinPos.Count == 0);
        disableba = (dp.m_dicTBodyAttachPos.Count == 0);
        disablemp = (dp.m_dicMaterialProp.Count == 0);
        disableboa = (dp.m_dicBoneLength.Count == 0);

        // The body slot keeps its current file; only its adjustment data is replaced.
        if (mps.idx != (int)MPN.body)
        {
            SetProp((MPN)mps.idx, mps.strFileName, mps.nFileNameRID, false);
        }
        // A section runs when the slot had data or mps has data, so an empty section in mps clears
        // existing entries. Entries are rebuilt through copy constructors, so the slot does not
        // share BoneAttachPos objects with mps.
        if (!disables || mps.m_dicTBodySkinPos.Count != 0)
        {
            MaidProp p = GetProp((MPN)mps.idx);
            p.m_dicTBodySkinPos.Clear();
            foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, BoneAttachPos>> i in mps.m_dicTBodySkinPos)
            {
                p.m_dicTBodySkinPos[i.Key] = new KeyValuePair<int, BoneAttachPos>(i.Value.Key, new BoneAttachPos(i.Value.Value));
            }
            // boDut is raised for every slot except body: ordinary slots get their item reloaded,
            // while the body only has its adjustments reapplied through boAdjustDut.
            if (mps.idx != (int)MPN.body)
            {
                p.boDut = true;
            }
            p.boAdjustDut = true;
        }
        if (!disableba || mps.m_dicTBodyAttachPos.Count != 0)
        {
            MaidProp p = GetProp((MPN)mps.idx);
            p.m_dicTBodyAttachPos.Clear();
            foreach (KeyValuePair<TBody.SlotID, Dictionary<string, KeyValuePair<int, VtxAttachPos>>> i in mps.m_dicTBodyAttachPos)
            {
                // A new inner dictionary is built for each slot, so later edits to the attach
                // points of either copy stay separate.
                Dictionary<string, KeyValuePair<int, VtxAttachPos>> dic = new Dictionary<string, KeyValuePair<int, VtxAttachPos>>();
                foreach (KeyValuePair<string, KeyValuePair<int, VtxAttachPos>> j in i.Value)
                {
                    dic[j.Key] = new KeyValuePair<int, VtxAttachPos>(j.Value.Key, new VtxAttachPos(j.Value.Value));
                }
                p.m_dicTBodyAttachPos[i.Key] = dic;
            }
            if (mps.idx != (int)MPN.body)
            {
                p.boDut = true;
            }
            p.boAdjustDut = true;
        }
        if (!disablemp || mps.m_dicMaterialProp.Count != 0)
        {
            MaidProp p = GetProp((MPN)mps.idx);
            p.m_dicMaterialProp.Clear();
            foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, MatPropSave>> i in mps.m_dicMaterialProp)
            {
                p.m_dicMaterialProp[i.Key] = new KeyValuePair<int, MatPropSave>(i.Value.Key, new MatPropSave(i.Value.Value));
            }
            if (mps.idx != (int)MPN.body)
            {
                p.boDut = true;
            }
            p.boAdjustDut = true;
        }
        if (!disableboa || mps.m_dicBoneLength.Count != 0)
        {
            MaidProp p = GetProp((MPN)mps.idx);
            p.m_dicBoneLength.Clear();
            // The integer key of each entry is the resource id the data was saved for. It is
            // copied unchanged, so the getters still compare it against the slot's current
            // nFileNameRID.
            foreach (KeyValuePair<TBody.SlotID, KeyValuePair<int, Dictionary<string, float>>> i in mps.m_dicBoneLength)
            {
                Dictionary<string, float> dic = new Dictionary<string, float>();
                foreach (KeyValuePair<string, float> j in i.Value.Value)
                {
                    dic[j.Key] = j.Value;
                }
                p.m_dicBoneLength[i.Key] = new KeyValuePair<int, Dictionary<string, float>>(i.Value.Key, dic);
            }
            if (mps.idx != (int)MPN.body)
            {
                p.boDut = true;
            }
            p.boAdjustDut = true;
        }
    }

    /// <summary>
    /// Core file assignment. A temp write changes only the temp file and id, and only when the name
    /// differs from the current temp file. A committed write replaces the file, drops any temp file
    /// name, sub-items and saved adjustments, and keeps the onepiece, wear and skirt memory up to
    /// date.
    /// </summary>
    private void SetProp(MaidProp mp, string filename, int f_nFileNameRID, bool f_bTemp, bool f_bNoScale = false)
    {
        if (f_bTemp == true)
        {
            if (filename != mp.strTempFileName)
            {
                mp.boTempDut = true;
                mp.strTempFileName = filename;
                mp.bNoScale = f_bNoScale;
                // A zero id means the caller has none, so the id is derived from the lower-cased
                // file name.
                if (f_nFileNameRID == 0)
                {
                    mp.nTempFileNameRID = filename.ToLower().GetHashCode();
                }
                else
                {
                    mp.nTempFileNameRID = f_nFileNameRID;
                }
            }
        }
        else
        {
            // boDut is raised when the file changes, when sub-items are pending, or for any set_
            // slot, which is reapplied even when the same file is passed again.
            if (mp.strFileName != filename || mp.bSubDut || (((int)MPN.set_maidwear <= mp.idx) && (mp.idx <= (int)MPN.set_body)))
            {
                mp.boDut = true;
            }
            mp.strFileName = filename;
            mp.bNoScale = f_bNoScale;
            if (f_nFileNameRID == 0)
            {
                mp.nFileNameRID = filename.ToLower().GetHashCode();
            }
            else
            {
                mp.nFileNameRID = f_nFileNameRID;
            }
            mp.strTempFileName = string.Empty;
            mp.nTempFileNameRID = 0;
            if (mp.listSubProp != null)
            {
                mp.listSubProp.Clear();
            }
            mp.bSubDut = false;
            // Saved adjustments belong to the previous file, so all four dictionaries are emptied
            // here.
            mp.m_dicTBodySkinPos.Clear();
            mp.m_dicTBodyAttachPos.Clear();
            mp.m_dicMaterialProp.Clear();
            mp.m_dicBoneLength.Clear();

            // A file name containing _del counts as a removal and gets id 0, so the outfit memory
            // below stays as it is.
            f_nFileNameRID = mp.nFileNameRID;
            if (filename.Contains("_del"))
            {
                f_nFileNameRID = 0;
            }
            // Choosing a onepiece remembers it together with the current wear and skirt, except
            // where those hold removal files.
            if (mp.idx == (int)MPN.onepiece)
            {
                if (f_nFileNameRID != 0)
                {
                    m_strBefOnepiceFileName = filename;
                    m_nBefOnepiceRID = f_nFileNameRID;
                    MaidProp mpWear = GetProp(MPN.wear);
                    if (!mpWear.strFileName.Contains("_del"))
                    {
                        m_strBefWearFileName = mpWear.strFileName;
                        m_nBefWearRID = mpWear.nFileNameRID;
                    }
                    MaidProp mpSkirt = GetProp(MPN.skirt);
                    if (!mpSkirt.strFileName.Contains("_del"))
                    {
                        m_strBefSkirtFileName = mpSkirt.strFileName;
                        m_nBefSkirtRID = mpSkirt.nFileNameRID;
                    }
                }
            }
            else if (mp.idx == (int)MPN.wear)
            {
                if (f_nFileNameRID != 0)
                {
                    m_strBefWearFileName = filename;
                    m_nBefWearRID = f_nFileNameRID;
                    // Wear chosen after a onepiece clears the onepiece memory, then restores the
                    // remembered skirt. Example: onepiece over wear W and skirt S, then wear W2;
                    // the recursive call sets S. The onepiece id is already 0 by then, so the
                    // skirt branch does not call back into wear.
                    if (m_nBefOnepiceRID != 0)
                    {
                        m_nBefOnepiceRID = 0;
                        if (m_nBefSkirtRID != 0)
                        {
                            SetProp(MPN.skirt, m_strBefSkirtFileName, m_nBefSkirtRID);
                        }
                    }
                }
            }
            else if (mp.idx == (int)MPN.skirt)
            {
                if (f_nFileNameRID != 0)
                {
                    m_strBefSkirtFileName = filename;
                    m_nBefSkirtRID = f_nFileNameRID;
                    // Mirror of the wear case: a skirt chosen after a onepiece restores the
                    // remembered wear, and the same early reset of the onepiece id stops the
                    // recursion.
                    if (m_nBefOnepiceRID != 0)
                    {
                        m_nBefOnepiceRID = 0;
                        if (m_nBefWearRID != 0)
                        {
                            SetProp(MPN.wear, m_strBefWearFileName, m_nBefWearRID);
                        }
                    }
                }
            }
        }
        // A committed write leaves boTempDut as it was, so a temp update that is still pending at
        // that point produces this warning.
        if ((mp.boTempDut == true) && (mp.boDut == true))
        {
            Debug.LogWarning("SetProp：本元とTempのどうちらにも更新フラグが付いています。" + ((MPN)mp.idx).ToString() + " 元=" + mp.strFileName + " Temp=" + mp.strTempFileName);
        }
    }

    /// <summary>
    /// Replaces the slot's file with its entry from CM3.dicDelItem, as a temp or a committed write.
    /// When the slot has no such entry it returns false and changes nothing.
    /// </summary>
    public bool DelProp(MPN idx, bool f_bTemp = false)
    {
        string defobj;
        if (CM3.dicDelItem.TryGetValue(idx, out defobj))
        {
            SetProp(idx, defobj, 0, f_bTemp);
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// Pads the sub-item list with nulls until index subno exists, so subno 2 on an empty list
    /// gives [null, null, new]. It then stores the file there and marks both the entry and the
    /// parent slot dirty, so ProcItem runs its menu file.
    /// </summary>
    public void SetSubProp(MPN idx, int subno, string filename, int f_nFileNameRID = 0)
    {

        MaidProp mp = m_aryMaidProp[(int)idx];

        if (mp.listSubProp == null)
        {
            mp.listSubProp = new List<SubProp>();
        }
        SubProp sp = null;
        if (mp.listSubProp.Count() < subno + 1)
        {
            int nSize = mp.listSubProp.Count();
            for (int ii = nSize; ii < subno + 1; ii++)
            {
                mp.listSubProp.Add(null);
            }
        }

        sp = mp.listSubProp[subno];
        if (sp == null)
        {
            sp = new SubProp();
            mp.listSubProp[subno] = sp;
        }

        sp.bDut = true;
        sp.strFileName = filename;
        if (f_nFileNameRID == 0)
        {
            sp.nFileNameRID = filename.ToLower().GetHashCode();
        }
        else
        {
            sp.nFileNameRID = f_nFileNameRID;
        }

        mp.bSubDut = true;
    }

    /// <summary>
    /// Returns null for a missing list, an index past its end, or a null padding entry.
    /// </summary>
    public SubProp GetSubProp(MPN idx, int subno)
    {

        MaidProp mp = m_aryMaidProp[(int)idx];

        SubProp ret = null;
        if (mp.listSubProp != null)
        {
            if (subno < mp.listSubProp.Count)
            {
              ret = mp.listSubProp[subno];
            }
        }
        return (ret);
    }

    /// <summary>
    /// subno -1 empties the list. Any other index in range blanks that entry but keeps its
    /// position, so later indices do not shift. bSubDut is raised in every case, so the next
    /// committed SetProp on the slot marks it dirty.
    /// </summary>
    public void DelSubProp(MPN idx, int subno = -1)
    {
        MaidProp mp = m_aryMaidProp[(int)idx];
        if (mp.listSubProp != null)
        {
            if (subno == -1)
            {
                mp.listSubProp.Clear();
            }
            else if (mp.listSubProp.Count > subno)
            {
                SubProp sp = mp.listSubProp[subno];
                if (sp != null)
                {
                    sp.strFileName = string.Empty;
                    sp.nFileNameRID = 0;
                    sp.bDut = false;
                }
            }
        }
        mp.bSubDut = true;
    }

    //-------------------------------------------
    //テンポラリ
    public void ResetProp(string mpn, bool force_reset = false)
    {
        NDebug.Assert(m_dicMaidProp.ContainsKey(mpn), "指定されたプロパティ名がありません。" + base.tag);
        MaidProp mp = m_dicMaidProp[mpn];
        ResetProp(mp, force_reset);
    }
    public void ResetProp(MPN idx, bool force_reset = false)
    {
        MaidProp mp = m_aryMaidProp[(int)idx];
        ResetProp(mp, force_reset);
    }

    /// <summary>
    /// Drops a temp preview. It acts when a temp file differs from the committed one, when
    /// temp_value differs from value, or when forced. The slot is then marked so the committed
    /// state is reapplied, and its temp file, id and temp value are cleared.
    /// </summary>
    public void ResetProp(MaidProp mp, bool force_reset = false)
    {
        if ((mp.nTempFileNameRID != 0 && mp.nFileNameRID != mp.nTempFileNameRID) || (mp.temp_value != mp.value || force_reset))
        {
            mp.boDut = true;
            mp.strTempFileName = string.Empty;
            mp.nTempFileNameRID = 0;
            mp.temp_value = 0;
            mp.boTempDut = false;
        }
    }


    /// <summary>
    /// Looks up the committed file's id in Menu.m_dicResourceRef. When that file has an alternative
    /// registered under name, the alternative is set as the temp file. An empty slot (id 0) or an
    /// unknown name does nothing.
    /// </summary>
    public void ItemChangeTemp(string mpn, string name)
    {
        MaidProp mp = GetProp(mpn);
        SortedDictionary<string, string> dicData;
        string filename;
        if (mp.nFileNameRID != 0 && Menu.m_dicResourceRef.TryGetValue(mp.nFileNameRID, out dicData))
        {
            if (dicData.TryGetValue(name, out filename))
            {
                SetProp(mpn, filename, 0, true);
            }
        }
    }

    /// <summary>
    /// True only while the temp file is exactly the alternative registered under name for the
    /// committed file.
    /// </summary>
    public bool IsItemChange(string mpn, string name)
    {
        MaidProp mp = GetProp(mpn);
        if (mp.nFileNameRID != 0 && Menu.m_dicResourceRef.ContainsKey(mp.nFileNameRID) && Menu.m_dicResourceRef[mp.nFileNameRID].ContainsKey(name))
        {
            return (GetProp(mpn).strTempFileName == Menu.m_dicResourceRef[mp.nFileNameRID][name]);
        }
        return (false);
    }

    /// <summary>
    /// Reports whether the committed file has an alternative under name, whether or not it is
    /// currently applied.
    /// </summary>
    public bool IsItemChangeEnabled(string mpn, string name)
    {
        MaidProp mp = GetProp(mpn);
        if (mp.nFileNameRID != 0 && Menu.m_dicResourceRef.ContainsKey(mp.nFileNameRID))
        {
            return (Menu.m_dicResourceRef[mp.nFileNameRID].ContainsKey(name));
        }
        return (false);
    }

	/// <summary>
	/// Marks every slot and every non-null sub-item dirty, so the next property pass reapplies
	/// everything.
	/// </summary>
	public void DutPropAll()
	{
		for(int i=0; i<m_aryMaidProp.Length; i++)
		{
            MaidProp mp = m_aryMaidProp[i];
            mp.boDut = true;
            if (mp.listSubProp != null)
            {
                for (int ii=0; ii<mp.listSubProp.Count; ii++)
                {
                    if (mp.listSubProp[ii] != null)
                    {
                        mp.listSubProp[ii].bDut = true;
                    }
                }
            }
		}
    }

	/// <summary>
	/// Runs the preset menu file directly, fixes the body's mask and visibility flags, then arms
	/// the staged sequence so that slot changes reach the model over the following frames.
	/// </summary>
	public void SetUpModel(string f_strPresetMenuFileName)
	{
		Menu.ProcScript(this,f_strPresetMenuFileName,false);
		body0.FixMaskFlag();
		body0.FixVisibleFlag(false);
        AllProcPropSeqStart();
	}

    /// <summary>
    /// Arms the staged pass. Update sees boAllProcPropBUSY and calls AllProcPropSeq every frame
    /// until phase 5 clears it.
    /// </summary>
    public void AllProcPropSeqStart()
    {
        boAllProcPropBUSY = true;
        boModelChg = false;
        AllProcProp2Fase = 0;
        AllProcProp2Cnt = 0;
    }

    /// <summary>
    /// Staged form of AllProcProp, advanced by Update once per frame. Phase 0 applies item slots,
    /// phase 1 waits one frame, and phase 2 applies all slider slots. Phase 3 rebuilds textures and
    /// flags if any item changed, phase 4 refreshes the slot-driven flags, and phase 5 ends the
    /// busy state.
    /// </summary>
    void AllProcPropSeq()
    {
        if (AllProcProp2Fase == 0)
        {
            // Within one frame the loop walks the slot array from where it stopped last time. It
            // breaks right after the first item slot that ProcItem actually applied, so at most
            // one item change is processed per frame.
            while (AllProcProp2Fase == 0)
            {
                MaidProp mp = m_aryMaidProp[AllProcProp2Cnt];
                ++AllProcProp2Cnt;
                // When the index wraps past the last slot, phase 0 ends only if no item slot is
                // still dirty. Items marked dirty by the dependency rules below keep phase 0 going
                // for more laps. The slot taken just before the wrap is still processed in this
                // iteration.
                if (AllProcProp2Cnt == m_aryMaidProp.Length)
                {
                    AllProcProp2Cnt = 0;
                    if (Array.Find(m_aryMaidProp, delegate(MaidProp m) { return (m.type == 3 && (m.boDut || m.boTempDut)); }) == null)
                    {
                        ++AllProcProp2Fase;
                    }
                }

                if (mp == null)
                {
                    NDebug.Assert("AllProcProp2_Proc MPNがNULLです。" + ((MPN)AllProcProp2Cnt).ToString(), false);
                }
                if (mp.type == 3)
                {
                    if (ProcItem(m_dicMaidProp[mp.name]))
                    {
                        // FixVisibleFlag(true) is issued once per pass, on the first applied item;
                        // phase 3 follows it with FixVisibleFlag(false).
                        if (boModelChg == false)
                        {
                            body0.FixVisibleFlag(true);
                            boModelChg = true;
                        }
                        //Item実行後に、着レス連結で 影響を受けるパーツすべてを 更新フラグを立てる。
                        if ((boMAN == true) && (mp.idx == (int)MPN.body))
                        {
                            // On a male character a newly applied body marks every slot from
                            // body+1 through set_body, and moza, dirty, so each is reapplied onto
                            // the new body.
                            for (int j = (int)MPN.body + 1; j <= (int)MPN.set_body; j++)
                            {
                                MaidProp mpPart = GetProp((MPN)j);
                                mpPart.boDut = true;
                            }
                            MaidProp mpMoza = GetProp(MPN.moza);
                            mpMoza.boDut = true;
                        }
                        else if ((mp.idx == (int)MPN.hairf) || (mp.idx == (int)MPN.hairr) || (mp.idx == (int)MPN.hairt) || (mp.idx == (int)MPN.hairs) || (mp.idx == (int)MPN.hairaho))
                        {
                            // Any of the five hair slots makes the haircolor slot reapply.
                            MaidProp mpHairColor = GetProp(MPN.haircolor);
                            mpHairColor.boDut = true;
                        }
                        else if (mp.idx == (int)MPN.head)
                        {
                            // A new head marks skin, eye, mayu and eye_hi dirty, plus the sliders
                            // EyeClose, FaceShape, MayuX and MayuY. Those sliders are type 2, so
                            // phase 2 applies them rather than this loop.
                            MaidProp mpSkin = GetProp(MPN.skin);
                            mpSkin.boDut = true;
                            MaidProp mpEye = GetProp(MPN.eye);
                            mpEye.boDut = true;
                            MaidProp mpMayu = GetProp(MPN.mayu);
                            mpMayu.boDut = true;
                            MaidProp mpEyeHi = GetProp(MPN.eye_hi);
                            mpEyeHi.boDut = true;
                            MaidProp mpEyeClose = GetProp(MPN.EyeClose);
                            mpEyeClose.boDut = true;
                            MaidProp mpFaceShape = GetProp(MPN.FaceShape);
                            mpFaceShape.boDut = true;
                            MaidProp mpMayuX = GetProp(MPN.MayuX);
                            mpMayuX.boDut = true;
                            MaidProp mpMayuY = GetProp(MPN.MayuY);
                            mpMayuY.boDut = true;
                        }
                        else if (mp.idx == (int)MPN.accxxx)
                        {
                            // accxxx marks acctatoo and hokuro dirty, together with all their
                            // non-null sub-items, and also lip.
                            MaidProp mpMark = GetProp(MPN.acctatoo);
                            mpMark.boDut = true;
                            if (mpMark.listSubProp != null)
                            {
                                for (int jj = 0; jj < mpMark.listSubProp.Count; jj++)
                                {
                                    if (mpMark.listSubProp[jj] != null)
                                    {
                                        mpMark.listSubProp[jj].bDut = true;
                                    }
                                }
                            }
                            mpMark = GetProp(MPN.hokuro);
                            mpMark.boDut = true;
                            if (mpMark.listSubProp != null)
                            {
                                for (int jj = 0; jj < mpMark.listSubProp.Count; jj++)
                                {
                                    if (mpMark.listSubProp[jj] != null)
                                    {
                                        mpMark.listSubProp[jj].bDut = true;
                                    }
                                }
                            }
                            MaidProp mpLip = GetProp(MPN.lip);
                            mpLip.boDut = true;
                        }
                        break;
                    }
                }
            }
        }
        else if (AllProcProp2Fase == 1)
        {
            // Phase 1 only spends one frame between the item stage and the slider stage.
            ++AllProcProp2Fase;
        }
        else if (AllProcProp2Fase == 2)
        {
            // Every slider slot is processed in this single frame, and ItemScaleReset is called
            // once if any of them applied a change.
            bool boTra = false;
            foreach (MaidProp mp in m_dicMaidProp.Values)
            {
                if (mp.type != 3)
                {
                    boTra |= ProcItem(mp);
                }
            }
            if (boTra == true)
            {
                body0.ItemScaleReset();
            }
            ++AllProcProp2Fase;
        }
        else if (AllProcProp2Fase == 3)
        {
            if (boModelChg == true)
            {
                body0.MulTexProc();
                body0.FixMaskFlag();
                body0.FixVisibleFlag(false);
            }
            ++AllProcProp2Fase;
        }
        else if (AllProcProp2Fase == 4)
        {
            ProcSSParam();
            ++AllProcProp2Fase;
        }
        else if (AllProcProp2Fase == 5)
        {
            // Clearing the flag returns Update and LateUpdate to normal work and stops further
            // calls to this method.
            boAllProcPropBUSY = false;
        }
    }

    /// <summary>
    /// Synchronous form of the same work. It repeats full passes over the slot array until no item
    /// slot is dirty, so dependency marks raised during one pass are handled by a later pass in the
    /// same call. Sliders, the texture and flag fixes and ProcSSParam then follow without waiting
    /// any frames.
    /// </summary>
    public void AllProcProp()
    {
        boModelChg = false;
        while (Array.Find(m_aryMaidProp, delegate(MaidProp m) { return (m.type == 3 && (m.boDut || m.boTempDut)); }) != null)
        {
            for (int ii = 0; ii < m_aryMaidProp.Length; ii++)
            {
                MaidProp mp = m_aryMaidProp[ii];
                string key = mp.name;
                if (mp.type == 3)
                {
                    if (ProcItem(m_dicMaidProp[key]))
                    {
                        if (boModelChg == false)
                        {
                            body0.FixVisibleFlag(true);
                            boModelChg = true;
                        }

                        //Item実行後に、着レス連結で 影響を受けるパーツすべてを 更新フラグを立てる。
                        if ((boMAN == true) && (mp.idx == (int)MPN.body))
                        {
                            for (int j = (int)MPN.body + 1; j <= (int)MPN.set_body; j++)
                            {
                                MaidProp mpPart = GetProp((MPN)j);
                                mpPart.boDut = true;
                            }
                            MaidProp mpMoza = GetProp(MPN.moza);
                            mpMoza.boDut = true;
                        }
                        else if ((mp.idx == (int)MPN.hairf) || (mp.idx == (int)MPN.hairr) || (mp.idx == (int)MPN.hairt) || (mp.idx == (int)MPN.hairs) || (mp.idx == (int)MPN.hairaho))
                        {
                            MaidProp mpHairColor = GetProp(MPN.haircolor);
                            mpHairColor.boDut = true;
                        }
                        else if (mp.idx == (int)MPN.head)
                        {
                            MaidProp mpSkin = GetProp(MPN.skin);
                            mpSkin.boDut = true;
                            MaidProp mpEye = GetProp(MPN.eye);
                            mpEye.boDut = true;
                            MaidProp mpMayu = GetProp(MPN.mayu);
                            mpMayu.boDut = true;
                            MaidProp mpEyeHi = GetProp(MPN.eye_hi);
                            mpEyeHi.boDut = true;
                            MaidProp mpEyeClose = GetProp(MPN.EyeClose);
                            mpEyeClose.boDut = true;
                            MaidProp mpFaceShape = GetProp(MPN.FaceShape);
                            mpFaceShape.boDut = true;
                            MaidProp mpMayuX = GetProp(MPN.MayuX);
                            mpMayuX.boDut = true;
                            MaidProp mpMayuY = GetProp(MPN.MayuY);
                            mpMayuY.boDut = true;
                        }
                        else if (mp.idx == (int)MPN.accxxx)
                        {
                            MaidProp mpMark = GetProp(MPN.acctatoo);
                            mpMark.boDut = true;
                            if (mpMark.listSubProp != null)
                            {
                                for (int jj = 0; jj < mpMark.listSubProp.Count; jj++)
                                {
                                    if (mpMark.listSubProp[jj] != null)
                                    {
                                        mpMark.listSubProp[jj].bDut = true;
                                    }
                                }
                            }
                            mpMark = GetProp(MPN.hokuro);
                            mpMark.boDut = true;
                            if (mpMark.listSubProp != null)
                            {
                                for (int jj = 0; jj < mpMark.listSubProp.Count; jj++)
                                {
                                    if (mpMark.listSubProp[jj] != null)
                                    {
                                        mpMark.listSubProp[jj].bDut = true;
                                    }
                                }
                            }
                            MaidProp mpLip = GetProp(MPN.lip);
                            mpLip.boDut = true;
                        }
                    }
                }
            }
        }

        //-----------------------------------
        //パラメータの値の変化をすべて反映する。
        bool boTra = false;
        foreach (MaidProp mp in m_dicMaidProp.Values)
        {
            if (mp.type != 3)
            {
                boTra |= ProcItem(mp);
            }
        }
        if (boTra == true)
        {
            body0.ItemScaleReset();
        }
        
        if (boModelChg == true)
        {
            body0.MulTexProc();
            body0.FixMaskFlag();
            body0.FixVisibleFlag(false);
        }

        ProcSSParam();
    }

    /// <summary>
    /// Applies one slot's pending changes and returns true if it applied anything. Sliders go to
    /// the body as value / 100, so 40 becomes 0.4, and the temp value is applied before the
    /// committed one. Item slots run menu scripts for the temp file, the committed file and each
    /// dirty sub-item, then reapply saved attach-point offsets.
    /// </summary>
    bool ProcItem(MaidProp mp)
    {
        bool ret = false;
        string key = mp.name;
        if (mp.type == 1)
        {
            if (mp.boTempDut == true)
            {
                mp.boTempDut = false;
                body0.VertexMorph_FromProcItem(key, mp.temp_value / 100.0f);
                ret = true;
            }
            if (mp.boDut == true)
            {
                mp.boDut = false;
                body0.VertexMorph_FromProcItem(key, mp.value / 100.0f);
                ret = true;
            }
        }
        else if (mp.type == 2)
        {
            if (mp.boTempDut == true)
            {
                mp.boTempDut = false;
                body0.BoneMorph_FromProcItem(key, mp.temp_value / 100.0f);
                ret = true;
            }
            if (mp.boDut == true)
            {
                mp.boDut = false;
				body0.BoneMorph_FromProcItem(key, mp.value / 100.0f);
                ret = true;
            }
        }
        else if (mp.type == 3)
        {
            if (mp.boTempDut == true || mp.boDut == true)
            {
                // For the slots listed here, any pending flag is cleared before the checks below,
                // so ProcItem runs neither their temp file nor their committed file. Only their
                // sub-items and attach-point offsets are still processed.
                if (mp.idx == (int)MPN.head
                    || mp.idx == (int)MPN.shoes
                    || mp.idx == (int)MPN.acchana
                    || mp.idx == (int)MPN.acckamisub
                    || mp.idx == (int)MPN.head
                    || mp.idx == (int)MPN.acchat
                    || mp.idx == (int)MPN.lip
                    || mp.idx == (int)MPN.eye
                    || mp.idx == (int)MPN.chikubi
                    )
                {
                    mp.boDut = false;
                    mp.boTempDut = false;
                }
            }
            if ((mp.boTempDut == true) && (mp.boDut == true))
            {
                Debug.LogWarning("Item実行を、本元とTempを同時に更新しようとしました。" + ((MPN)mp.idx).ToString() + " 元=" + mp.strFileName + " Temp=" + mp.strTempFileName);
            }
            if (mp.boTempDut == true)
            {
                // A temp file that fails to load is dropped, so the slot falls back to its
                // committed file. An empty temp file is not run but still counts as applied.
                if (!string.IsNullOrEmpty(mp.strTempFileName) && !Menu.ProcScript(this, mp.strTempFileName, true))
                {
                    Debug.LogWarning("メニューファイル " + mp.strTempFileName + " が開けませんでした。");
                    mp.nTempFileNameRID = 0;
                    mp.strTempFileName = string.Empty;
                }
                ret = true;
                mp.boTempDut = false;

                // set_ slots act once: after running, their temp file is forgotten.
                if ((((int)MPN.set_maidwear <= mp.idx) && (mp.idx <= (int)MPN.set_body))
                    )
                {
                    mp.nTempFileNameRID = 0;
                    mp.strTempFileName = string.Empty;
                }
            }
            if (mp.boDut == true)
            {
                // If the committed file fails, DelProp switches the slot to its removal default,
                // which also clears its saved adjustments, and that file is run instead. A slot
                // with no default keeps its failed file name after the warning.
                if (!string.IsNullOrEmpty(mp.strFileName) && !Menu.ProcScript(this, mp.strFileName, false))
                {
                    Debug.LogWarning("メニューファイル " + mp.strFileName + " が開けませんでした。");
                    if (DelProp((MPN)mp.idx))
                    {
                        Menu.ProcScript(this, mp.strFileName, false);
                    }
                }
                ret = true;
                mp.boDut = false;

                if ((((int)MPN.set_maidwear <= mp.idx) && (mp.idx <= (int)MPN.set_body))
                    )
                {
                    mp.nFileNameRID = 0;
                    mp.strFileName = string.Empty;
                }
            }
            if (mp.listSubProp != null)
            {
                for (int ii = 0; ii < mp.listSubProp.Count; ii++)
                {
                    SubProp sp = mp.listSubProp[ii];
                    if (sp != null)
                    {
                        if (sp.bDut == true)
                        {
                            // A sub-item whose menu fails is removed by nulling its entry, which
                            // keeps the indices of the others.
                            if (!Menu.ProcScript(this, sp.strFileName, false, sp))
                            {
                                Debug.LogWarning("サブメニューファイル " + sp.strFileName + " が開けませんでした。");
                                mp.listSubProp[ii] = null;
                            }
                            ret = true;
                            sp.bDut = false;
                        }
                    }
                }
            }

            // Saved vertex attach-point offsets are pushed into each slot's morph only when the
            // body is loaded and that slot has a morph. The flag is cleared either way, so offsets
            // pending before the body loads are not retried through it.
            if (mp.boAdjustDut == true)
            {
                if (body0.isLoadedBody == true)
                {
                    foreach (KeyValuePair<TBody.SlotID, Dictionary<string, KeyValuePair<int, VtxAttachPos>>> i in mp.m_dicTBodyAttachPos)
                    {
                        TBodySkin skin = body0.goSlot[(int)i.Key];

                        if (skin.morph != null)
                        {
                            foreach (KeyValuePair<string, KeyValuePair<int, VtxAttachPos>> j in i.Value)
                            {
                                skin.morph.SetAttachPointOffsetLocal(j.Key, j.Value.Value);
                                ret = true;
                            }
                        }
                    }
                }
                mp.boAdjustDut = false;
            }
        }
        return ret;
    }

    /// <summary>
    /// Reads _ZTest2 on material 3 of the head slot and rounds it to the nearest integer.
    /// CompareFunction.Never (1) gives false and GreaterEqual (7) gives true, so "6.9" rounds to 7
    /// and gives true. Empty, unparsable or other values give false. The setter writes one of these
    /// two values through TBody.SetMaterialProperty.
    /// </summary>
    public bool MayuDrawPriority
    {
        get
        {
            string dat = body0.GetMaterialProperty("head", 3, "_ZTest2", "AUTO");
            if (!string.IsNullOrEmpty(dat))
            {
                float fZTest = 0f;
                if (float.TryParse(dat, out fZTest))
                {
                    if (((int)(fZTest + 0.5F)) == (int)(CompareFunction.Never))
                    {
                        return false;
                    }
                    else if (((int)(fZTest + 0.5F)) == (int)(CompareFunction.GreaterEqual))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        set
        {

            body0.SetMaterialProperty("mayu", "head", 3, "_ZTest2", "UnityEngine.Rendering.CompareFunction", value ? ((int)(CompareFunction.GreaterEqual)).ToString() : ((int)(CompareFunction.Never)).ToString(), true);
        }
    }

    /// <summary>
    /// Stores the texture alpha multiplier on an existing sub-item. An index past the list or a
    /// null entry is logged and ignored, and nothing here marks the sub-item for reapplication.
    /// </summary>
    public void SubPropAlpha(MPN f_mpn, int f_nSubNo, float f_fTexMulAlpha)
    {
        MaidProp mp = m_aryMaidProp[(int)f_mpn];
        if (mp.listSubProp.Count <= f_nSubNo)
        {
            Debug.LogError("listSubProp の範囲を超えています。");
            return;
        }
        SubProp sp = mp.listSubProp[f_nSubNo];
        if (sp == null)
        {
            Debug.LogError("listSubProp に " + f_nSubNo + " 番はありません。");
            return;
        }
        sp.fTexMulAlpha = f_fTexMulAlpha;
    }

    /// <summary>
    /// Layout: header string, GAME_VERSION, slot count, then each slot's MPN name followed by its
    /// own serialized data. DeserializeProp reads the same order and uses the stored version to
    /// choose which migrations to run.
    /// </summary>
    public bool SerializeProp(BinaryWriter f_bwWrite)
    {
        f_bwWrite.Write("CM3D2_MPROP_LIST");
        f_bwWrite.Write(Misc.GAME_VERSION);

        f_bwWrite.Write(m_dicMaidProp.Count);
        foreach (KeyValuePair<string, MaidProp> i in m_dicMaidProp)
        {
            f_bwWrite.Write(i.Key);
            i.Value.Serialize(f_bwWrite);
        }
        return (true);
    }

    /// <summary>
    /// Compact layout with no header or version: the count and each MPN index are written as chars,
    /// each followed by the slot's compact data. The asserts keep both below 65535. Write(char)
    /// encodes through the writer's encoding, so the reader in DeserializePropLowCapacity must use
    /// the same encoding.
    /// </summary>
    public bool SerializePropLowCapacity(BinaryWriter writer)
    {
        NDebug.Assert(m_dicMaidProp.Count < 65535, "容量over");
        writer.Write((char)m_dicMaidProp.Count);
        string[] arr=Enum.GetNames(typeof(MPN));
        NDebug.Assert(arr.Length < 65535, "MPN容量over");
        foreach (KeyValuePair<string, MaidProp> i in m_dicMaidProp)
        {
            MPN ival = (MPN)Enum.Parse(typeof(MPN), i.Key);
            writer.Write((char)ival);
            i.Value.SerializeLowCapacity(writer);
        }
        return true;
    }

    public bool SerializeMultiColor(BinaryWriter f_bwWrite)
    {
        return (Parts.Serialize(f_bwWrite));
    }

    /// <summary>
    /// Layout: header, version, active slot number, then the icon PNG length and bytes (length 0
    /// when there is no icon). Next come the card timestamp, the four colour floats in r, g, b, a
    /// order, and the voice pitch. After writing, FixThumCard turns the temporary card file into
    /// the saved card.
    /// </summary>
    public bool SerializeMisc(BinaryWriter f_bwWrite)
    {
        f_bwWrite.Write("CM3D2_MAID_MISC");
        f_bwWrite.Write(Misc.GAME_VERSION);
        f_bwWrite.Write(m_nActiveSlotNo);
        if (m_texIcon != null)
        {
			byte[] img=ImageConversion.EncodeToPNG(m_texIcon);
			f_bwWrite.Write(img.Length);
			f_bwWrite.Write(img);
        }
        else
        {
            f_bwWrite.Write(0);
        }
        f_bwWrite.Write(m_strThumCardTime);
        f_bwWrite.Write(m_colMan.r);
        f_bwWrite.Write(m_colMan.g);
        f_bwWrite.Write(m_colMan.b);
        f_bwWrite.Write(m_colMan.a);
        f_bwWrite.Write(m_nVoicePitch);

        FixThumCard();
        return (true);
    }

    public bool SerializeBody(BinaryWriter f_bwWrite)
    {
        f_bwWrite.Write("CM3D2_MAID_BODY");
        f_bwWrite.Write(Misc.GAME_VERSION);

        //パラメータなし

        return (true);
    }

    /// <summary>
    /// Reads SerializeProp output into the existing slots by name, so an unknown name in the stream
    /// throws. For version 135 or lower, an acckubi slot holding acckubi007_i_ is reset to its
    /// removal default. For version 110 or lower, EyeSclX and EyeSclY copy EyeScl. The method then
    /// arms the staged sequence, so loaded values reach the model over the following frames.
    /// </summary>
    public bool DeserializeProp(BinaryReader f_brRead)
    {
        string head = f_brRead.ReadString();
        NDebug.Assert(head == "CM3D2_MPROP_LIST", "メイドプロパティリストのヘッダーが不正です。");
        int ver = f_brRead.ReadInt32();

        int nCount = f_brRead.ReadInt32();
        for (int ii = 0; ii < nCount; ii++)
        {
            string key = f_brRead.ReadString();
            MaidProp mp = GetProp(key);
            mp.Deserialize(f_brRead);
            if (ver <= 135 && mp.idx == (int)MPN.acckubi && Path.GetFileNameWithoutExtension(mp.strFileName.ToLower()) == "acckubi007_i_")
            {
                mp.boDut = true;
                mp.strFileName = CM3.dicDelItem[MPN.acckubi];
                mp.nFileNameRID = mp.strFileName.ToLower().GetHashCode();
                mp.strTempFileName = string.Empty;
                mp.nTempFileNameRID = 0;
            }
        }
        if (ver <= 110)
        {
            MaidProp mps_EyeScl = GetProp(MPN.EyeScl);
            MaidProp mps_EyeSclX = GetProp(MPN.EyeSclX);
            mps_EyeSclX.value = mps_EyeScl.value;
            MaidProp mps_EyeSclY = GetProp(MPN.EyeSclY);
            mps_EyeSclY.value = mps_EyeScl.value;
        }
        AllProcPropSeqStart();
        return (true);
    }

    /// <summary>
    /// Reads the same block into new standalone MaidProp objects without touching this character.
    /// Version 4 and later carry a name before each slot, which is read and discarded. Version 110
    /// or lower gets EyeSclX and EyeSclY copies of EyeScl. Versions before 200 and before 210 get
    /// default entries appended for the sliders they lack.
    /// </summary>
    public static List<MaidProp> DeserializePropPre(BinaryReader f_brRead)
    {
        List<MaidProp> listMp = new List<MaidProp>();
        string head = f_brRead.ReadString();
        NDebug.Assert(head == "CM3D2_MPROP_LIST", "メイドプロパティリストのヘッダーが不正です。");
        int ver = f_brRead.ReadInt32();

        int nCount = f_brRead.ReadInt32();
        for (int ii = 0; ii < nCount; ii++)
        {
            if (4 <= ver)
            {
                string key = f_brRead.ReadString();
            }
            MaidProp mp = new MaidProp();
            mp.Deserialize(f_brRead);
            listMp.Add(mp);

            if (ver <= 110)
            {
                if (mp.idx == (int)MPN.EyeScl)
                {
                    //複製
                    MaidProp mps_EyeSclX = new MaidProp();
                    mps_EyeSclX.type = mp.type;
                    mps_EyeSclX.idx = (int)MPN.EyeSclX;
                    mps_EyeSclX.name = MPN.EyeSclX.ToString();
                    mps_EyeSclX.value = mp.value;
                    mps_EyeSclX.min = mp.min;
                    mps_EyeSclX.max = mp.max;
                    mps_EyeSclX.boDut = true;
                    listMp.Add(mps_EyeSclX);

                    MaidProp mps_EyeSclY = new MaidProp();
                    mps_EyeSclY.type = mp.type;
                    mps_EyeSclY.idx = (int)MPN.EyeSclY;
                    mps_EyeSclY.name = MPN.EyeSclY.ToString();
                    mps_EyeSclY.value = mp.value;
                    mps_EyeSclY.min = mp.min;
                    mps_EyeSclY.max = mp.max;
                    mps_EyeSclY.boDut = true;
                    listMp.Add(mps_EyeSclY);
                }
            }
        }
        if (ver < 200)
        {
            listMp.Add(CreateProp(0, 100, 0, MPN.EyeClose, 2));
            listMp.Add(CreateProp(0, 100, 0, MPN.FaceShape, 2));
            listMp.Add(CreateProp(0, 100, 50, MPN.MayuX, 2));
            listMp.Add(CreateProp(0, 100, 50, MPN.MayuY, 2));
        }
        if (ver < 210)
        {
            listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallPosX, 2));
            listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallPosY, 2));
            listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallSclX, 2));
            listMp.Add(CreateProp(0, 100, 50, MPN.EyeBallSclY, 2));
        }
        return (listMp);
    }

    /// <summary>
    /// Starts from the full default list and overwrites only the slots present in the stream, so
    /// missing slots keep their defaults. An index in the stream that has no default slot makes the
    /// dictionary lookup throw.
    /// </summary>
    public static List<MaidProp> DeserializePropLowCapacity(BinaryReader reader)
    {
        List<MaidProp> listMp = CreateInitMaidPropList();
        Dictionary<int, MaidProp> dicMp = new Dictionary<int, MaidProp>();
        for (int i = 0; i < listMp.Count; ++i)
        {
            dicMp.Add(listMp[i].idx, listMp[i]);
        }
        int propCnt = reader.ReadChar();
        for (int i = 0; i < propCnt; ++i)
        {
            int mpnIdx = reader.ReadChar();
            MaidProp mp = dicMp[mpnIdx];
            mp.DeserializeLowCapacity(reader);
        }

        return (listMp);
    }

    public static MaidParts.PartsColor[] DeserializeMultiColorPre(BinaryReader f_brRead)
    {
        return (MaidParts.DeserializePre(f_brRead));
    }

    /// <summary>
    /// The colour at position i is assigned to the PARTS_COLOR with value i, so the stored order
    /// must match that enum's order.
    /// </summary>
    public bool DeserializeMultiColor(BinaryReader f_brRead)
    {
        MaidParts.PartsColor[] pr = MaidParts.DeserializePre(f_brRead);
        for(int i=0;i<pr.Length;i++)
        {
            Parts.SetPartsColor((MaidParts.PARTS_COLOR)i, pr[i]);
        }
        return (true);
    }

    /// <summary>
    /// Reads SerializeMisc output. The icon is replaced only when the stored length is nonzero, and
    /// the previous texture is destroyed first. The card timestamp exists only from version 8 and
    /// the voice pitch only from version 202; older data keeps the current values. Pitch goes
    /// straight into the field, so body0 is not told here.
    /// </summary>
    public bool DeserializeMisc(BinaryReader f_brRead)
    {
        string head = f_brRead.ReadString();
        NDebug.Assert(head == "CM3D2_MAID_MISC", "メイドその他のヘッダーが不正です。");
        int ver = f_brRead.ReadInt32();
        m_nActiveSlotNo = f_brRead.ReadInt32();
        int nSize = f_brRead.ReadInt32();
        if (nSize != 0)
		{
			byte[] bytes=f_brRead.ReadBytes(nSize);
            UnityEngine.Object.Destroy(m_texIcon);
			// The 1x1 size is only a starting point; LoadImage resizes the texture to the PNG's
			// dimensions.
			m_texIcon=new Texture2D(1,1,TextureFormat.ARGB32,false);
			ImageConversion.LoadImage(m_texIcon,bytes);
        }
        if (8 <= ver)
        {
            m_strThumCardTime = f_brRead.ReadString();
        }
		m_colMan.r=f_brRead.ReadSingle();
		m_colMan.g=f_brRead.ReadSingle();
		m_colMan.b=f_brRead.ReadSingle();
		m_colMan.a=f_brRead.ReadSingle();

        if (202 <= ver)
        {
            m_nVoicePitch = f_brRead.ReadInt32();
        }
        CheckOldThumCard();
        return (true);
    }

    public static bool DeserializeBodyPre(BinaryReader f_brRead)
    {
        return DeserializeBodyRead(f_brRead);
    }

    public bool DeserializeBody(BinaryReader f_brRead)
    {
        return DeserializeBodyRead(f_brRead);
    }

    /// <summary>
    /// The body block holds only a header and a version, which are read and checked; it carries no
    /// other data.
    /// </summary>
    public static bool DeserializeBodyRead(BinaryReader f_brRead)
    {
        string head = f_brRead.ReadString();
        NDebug.Assert(head == "CM3D2_MAID_BODY", "メイドBodyヘッダーが不正です。");
        int ver = f_brRead.ReadInt32();

        //パラメータなし;
        return (true);
    }

    /// <summary>
    /// Saves a per-slot bone adjustment stamped with the slot's current resource id.
    /// GetTBodySkinPos returns it only while that id still matches, so after a different file is
    /// chosen the older adjustment is ignored without being deleted.
    /// </summary>
    public void SetTBodySkinPos(MPN m_mpn, TBody.SlotID f_slot, Vector3 f_vPosLocal, Quaternion f_qRotLocal, Vector3 f_vScaleRate, bool f_bEnable)
    {
        MaidProp mp = GetProp(m_mpn);
        BoneAttachPos bap = new BoneAttachPos();
        bap.bEnable = f_bEnable;
        bap.pss.position = f_vPosLocal;
        bap.pss.rotation = f_qRotLocal;
        bap.pss.scale = f_vScaleRate;
        mp.m_dicTBodySkinPos[f_slot] = new KeyValuePair<int, BoneAttachPos>(mp.nFileNameRID, bap);
    }

    public BoneAttachPos GetTBodySkinPos(MPN m_mpn, TBody.SlotID f_slot)
    {
        BoneAttachPos bAP = null;
        MaidProp mp = GetProp(m_mpn);
        KeyValuePair<int, BoneAttachPos> kv;
        if (mp.m_dicTBodySkinPos.TryGetValue(f_slot, out kv))
        {
            if (kv.Key == mp.nFileNameRID)
            {
                bAP = kv.Value;
            }
        }
        return (bAP);
    }

    public void ClearTBodySkinPos(MPN m_mpn, TBody.SlotID f_slot)
    {
        MaidProp mp = GetProp(m_mpn);
        mp.m_dicTBodySkinPos.Remove(f_slot);
    }

    /// <summary>
    /// Attach-point offsets are kept per slot and per attach-point name. Each is stamped with the
    /// current resource id and the vertex count of the mesh it was made for.
    /// </summary>
    public void SetAttachPointPos(MPN m_mpn, TBody.SlotID f_slot, int f_vtxcount, string f_apname, int f_vidx, Vector3 f_vPosLocal, Quaternion f_qRotLocal, Vector3 f_vScaleRate, bool f_bEnable)
    {
        MaidProp mp = GetProp(m_mpn);
        Dictionary<string, KeyValuePair<int, VtxAttachPos>> dic;
        if (!mp.m_dicTBodyAttachPos.TryGetValue(f_slot, out dic))
        {
            mp.m_dicTBodyAttachPos[f_slot] = dic = new Dictionary<string, KeyValuePair<int, VtxAttachPos>>();
        }
        VtxAttachPos vAP = new VtxAttachPos();
        vAP.vtxcount = f_vtxcount;
        vAP.vidx = f_vidx;
        vAP.prs.position = f_vPosLocal;
        vAP.prs.rotation = f_qRotLocal;
        vAP.prs.scale = f_vScaleRate;
        vAP.bEnable = f_bEnable;

        dic[f_apname] = new KeyValuePair<int, VtxAttachPos>(mp.nFileNameRID, vAP);
    }

    public VtxAttachPos GetAttachPointPos(MPN m_mpn, TBody.SlotID f_slot, int f_vtxcount, string f_apname)
    {
        VtxAttachPos vAP = null;

        MaidProp mp = GetProp(m_mpn);
        Dictionary<string, KeyValuePair<int, VtxAttachPos>> dic;
        KeyValuePair<int, VtxAttachPos> kv;
        if (mp.m_dicTBodyAttachPos.TryGetValue(f_slot, out dic)
            && dic.TryGetValue(f_apname, out kv)
            )
        {
            // Both the resource id and the vertex count must match; otherwise null is returned.
            if (kv.Key == mp.nFileNameRID
                && kv.Value.vtxcount == f_vtxcount
                )
            {
                vAP = kv.Value;
            }
        }
        return (vAP);
    }

    public void ClearAttachPointPos(MPN m_mpn, TBody.SlotID f_slot, string f_apname)
    {
        MaidProp mp = GetProp(m_mpn);
        Dictionary<string, KeyValuePair<int, VtxAttachPos>> dic;
        if (mp.m_dicTBodyAttachPos.TryGetValue(f_slot, out dic))
        {
            dic.Remove(f_apname);
        }
    }

    /// <summary>
    /// Only one material override is kept per slot, so a second call for the same slot replaces the
    /// first, whatever material number it names.
    /// </summary>
    public void SetMaterialProperty(MPN m_mpn, TBody.SlotID f_slot, int f_nMatNo, string f_strPropName, string f_strTypeName, string f_strValue)
    {
        MaidProp mp = GetProp(m_mpn);
        mp.m_dicMaterialProp[f_slot] = new KeyValuePair<int, MatPropSave>(mp.nFileNameRID, new MatPropSave(f_nMatNo, f_strPropName, f_strTypeName, f_strValue));
    }

    public MatPropSave GetMaterialProperty(MPN m_mpn, TBody.SlotID f_slot)
    {
        MaidProp mp = GetProp(m_mpn);
        KeyValuePair<int, MatPropSave> kv;
        if (mp.m_dicMaterialProp.TryGetValue(f_slot, out kv))
        {
            if (kv.Key == mp.nFileNameRID)
            {
                return (kv.Value);
            }
        }
        return (null);
    }

    /// <summary>
    /// An existing entry for the slot is reused as it is and keeps the resource id it was created
    /// with. Only its inner dictionary is written, which works because the dictionary inside the
    /// KeyValuePair is a reference.
    /// </summary>
    public void SetHairLengthSaveToMP(MPN f_mpn, TBody.SlotID f_slot, string f_strName, float f_fValue)
    {
        MaidProp mp = GetProp(f_mpn);
        KeyValuePair<int, Dictionary<string, float>> kv;
        if (!mp.m_dicBoneLength.TryGetValue(f_slot, out kv))
        {
            mp.m_dicBoneLength[f_slot] = kv = new KeyValuePair<int, Dictionary<string, float>>(mp.nFileNameRID, new Dictionary<string, float>());
        }
        kv.Value[f_strName] = f_fValue;
    }

    /// <summary>
    /// On any miss, including an entry saved for another resource id, the out value is 0.5 and
    /// false is returned.
    /// </summary>
    public bool GetHairLengthFromMP(MPN f_mpn, TBody.SlotID f_slot, string f_strName, out float f_fOutValue)
    {
        MaidProp mp = GetProp(f_mpn);
        KeyValuePair<int, Dictionary<string, float>> kv;
        if (mp.m_dicBoneLength.TryGetValue(f_slot, out kv)
            && kv.Key == mp.nFileNameRID
            && kv.Value.TryGetValue(f_strName, out f_fOutValue)
            )
        {
            return (true);
        }
        f_fOutValue = 0.5f;
        return (false);
    }

    public void ClearHairLengthMP(MPN f_mpn, TBody.SlotID f_slot)
    {
        MaidProp mp = GetProp(f_mpn);
        if (mp.m_dicBoneLength != null && mp.m_dicBoneLength.ContainsKey(f_slot))
        {
            mp.m_dicBoneLength.Remove(f_slot);
        }
    }

    /// <summary>
    /// Removes the slot's bone lengths only when they were saved for a different resource id, and
    /// reports whether it removed them.
    /// </summary>
    public bool NotExistThenClearHairLengthMP(MPN f_mpn, TBody.SlotID f_slot)
    {
        MaidProp mp = GetProp(f_mpn);
        KeyValuePair<int, Dictionary<string, float>> kv;
        if (mp.m_dicBoneLength.TryGetValue(f_slot, out kv)
            && kv.Key != mp.nFileNameRID)
        {
            mp.m_dicBoneLength.Remove(f_slot);
            return (true);
        }
        return (false);
    }

	public void ThumShotCamMove()
	{   
		GameMain.Instance.ThumCamera.GetComponent<ThumShot>().MoveTargetCard(this);
		GameMain.Instance.ThumCamera.GetComponent<ThumShot>().MoveTargetThum(this);
	}

	/// <summary>
	/// The old icon texture is destroyed before the new one replaces it. The card texture goes to
	/// SetThumCard, which saves it as the temporary card and destroys it.
	/// </summary>
	public void ThumShot()
    {
        Destroy(m_texIcon);

        m_texIcon = GameMain.Instance.ThumCamera.GetComponent<ThumShot>().ShotThumIcon(this);

       
        SetThumCard(GameMain.Instance.ThumCamera.GetComponent<ThumShot>().ShotThumCard(this));
    }

    /// <summary>
    /// カスタムGUID作成用
    /// </summary>
    /// <param name="saveFileName"></param>
    /// <param name="adjustmentCameraTransform"></param>
    public void ThumShotCustom(string saveFileName, bool adjustmentCameraTransform)
     {
         // The card is either framed on this character or taken from the camera as it stands. It
         // is then written under Thumb with the caller's file name and the texture is destroyed.
         ThumShot thum = GameMain.Instance.ThumCamera.GetComponent<ThumShot>();
         Texture2D tex = null;
         if (adjustmentCameraTransform)
         {
             tex = thum.ShotThumCard(this);
         }
         else
         {
             tex = thum.ShotThumCardOriginal();
         }

        //-------------------------------------------
        //Thumbディレクトリにとりあえず保存。
        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            Directory.CreateDirectory(strThumCardPath);
        }
        strThumCardPath = strThumCardPath + "/" + saveFileName;
        UTY.SaveImage(tex, strThumCardPath);
        Destroy(tex);
     }

    /// <summary>
    /// Writes the card to _tmp_thum_guid.png rather than guid.png, so GetThumCard shows it while
    /// the saved card stays as it is until SerializeMisc calls FixThumCard. It also stamps the
    /// current time in yyyyMMddHHmmssfff form and saves the current icon next to the card.
    /// </summary>
    public void SetThumCard(Texture2D tex)
    {
        //-------------------------------------------
        //Thumbディレクトリにとりあえず保存。
        //テンポラリに保存(フェードしながら変化を見せるため。)
        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            Directory.CreateDirectory(strThumCardPath);
        }
        string strTmp = string.Empty;
        m_strThumCardTime = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
        strTmp = strThumCardPath + "/_tmp_thum_guid.png";
        UTY.SaveImage(tex, strTmp);
        // The card texture is destroyed here, so callers must not use it after this call.
        Destroy(tex);

        Texture2D texIcon = GetThumIcon();
        strTmp = strThumCardPath + "/icon_thum_guid.png";
        UTY.SaveImage(texIcon, strTmp);
    }

    public void SetThumIcon(Texture2D icon_tex)
    {
        m_texIcon = icon_tex;
    }

    /// <summary>
    /// セーブ/ロードリスト用関数
    /// </summary>
    /// <returns></returns>
    public Texture2D GetThumIcon()
    {
        return (m_texIcon);
    }
    /// <summary>
    /// Prefers the temporary card, then the saved guid.png, and returns null when neither exists; a
    /// missing Thumb folder is created on the way.
    /// </summary>
    public Texture2D GetThumCard()
    {
        Texture2D tex = null;

        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            Directory.CreateDirectory(strThumCardPath);
        }
        string strCardFile = strThumCardPath + "/_tmp_thum_guid.png";
        if (File.Exists(strCardFile))
        {
            tex = UTY.LoadTexture(strCardFile);
        }
        else
        {
            strCardFile = strThumCardPath + "/guid.png";
            if (File.Exists(strCardFile))
            {
                tex = UTY.LoadTexture(strCardFile);
            }
        }
        return (tex);
    }

    public static void DeletedTmpThumCards()
    {
        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            return;
        }
        // Works in two passes: the first blanks every path that is not a temporary card, the
        // second deletes the rest and ignores delete errors.
        string[] fileFullPathArray = Directory.GetFiles(strThumCardPath, "*", SearchOption.TopDirectoryOnly);
        for (int ii = 0; ii < fileFullPathArray.Length; ii++)
        {
            // Only files whose full path starts with the folder plus the separator are considered.
            // Of these, only names starting with "_tmp_thum_" and containing ".png" are deleted.
            string searchWord = strThumCardPath + Path.DirectorySeparatorChar;
            int idx = fileFullPathArray[ii].IndexOf(searchWord);
            if (idx != 0)
            {
                fileFullPathArray[ii] = string.Empty;
                continue;
            }

            string rightfoldername = string.Empty;
            try
            {
                rightfoldername = fileFullPathArray[ii].Substring(searchWord.Length, fileFullPathArray[ii].Length - searchWord.Length);
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(rightfoldername))
            {
                fileFullPathArray[ii] = string.Empty;
                continue;
            }
            if ((0 > rightfoldername.IndexOf(".png"))
                || (rightfoldername.IndexOf("_tmp_thum_") != 0)
                )
            {
                fileFullPathArray[ii] = string.Empty;
                continue;
            }
        }
        for (int ii = 0; ii < fileFullPathArray.Length; ii++)
        {
            if (string.IsNullOrEmpty(fileFullPathArray[ii]))
            {
                continue;
            }
            try
            {
                File.Delete(fileFullPathArray[ii]);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Promotes the temporary card to guid.png. A missing folder or temp file leaves everything
    /// unchanged, and file errors are swallowed, so on failure the temporary card stays where it
    /// is.
    /// </summary>
    private void FixThumCard()
    {
        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            return;
        }
        string tmpcard = strThumCardPath + "/_tmp_thum_guid.png";
        if (!File.Exists(tmpcard))
        {
            return;
        }
        string thumcard = strThumCardPath + "/guid.png";
        try
        {
            if (File.Exists(thumcard))
            {
                File.Delete(thumcard);
            }
            File.Move(tmpcard, thumcard);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Looks for a card named guid plus the loaded timestamp plus .png and, if found, makes it the
    /// current guid.png. Unlike FixThumCard, file errors here are not caught.
    /// </summary>
    private void CheckOldThumCard()
    {
        string strPath = Application.persistentDataPath;
        string strThumCardPath = Path.Combine(strPath, "Thumb");
        if (!Directory.Exists(strThumCardPath))
        {
            return;
        }
        string oldcard = strThumCardPath + "/guid" + m_strThumCardTime + ".png";
        if (!File.Exists(oldcard))
        {
            return;
        }
        // As in FixThumCard, an existing guid.png is deleted first because File.Move does not
        // overwrite.
        string thumcard = strThumCardPath + "/guid.png";
        if (File.Exists(thumcard))
        {
            File.Delete(thumcard);
        }
        File.Move(oldcard, thumcard);
    }

    /// <summary>
    /// Sets boBallGAG and boNoseFook from user parameters of the accHa and accHana slots; a value
    /// above 0 turns the flag on. Update passes both flags to the face morph each frame.
    /// </summary>
    public void ProcSSParam()
    {
        boBallGAG = body0.GetSlotUserParam("accHa", "口枷") > 0;
        boNoseFook = body0.GetSlotUserParam("accHana", "鼻フック") > 0;
    }

    public void StopAnime(string fn = "")
    {
        body0.StopAnime(fn);
    }

	/// <summary>
	/// Plays an animation file through the body, using GameUty.FileSystem when no file system is
	/// given, and returns whatever TBody.CrossFade returns.
	/// </summary>
	public string CrossFade(string fn,bool additive=false,bool loop=false,bool boAddQue=false,float val=0.5f,float weight=1f)
	{
		return (CrossFade(fn,GameUty.FileSystem,additive,loop,boAddQue,val,weight));
	}
	public string CrossFade(string fn,AFileSystemBase fileSystem,bool additive=false,bool loop=false,bool boAddQue=false,float val=0.5f,float weight=1f)
	{
		return (body0.CrossFade(fn,fileSystem,additive,loop,boAddQue,val,weight));
	}
	public string CrossFadeAbsolute(string fn,bool additive=false,bool loop=false,bool boAddQue=false,float val=0.5f,float weight=1f)
	{
		return (CrossFadeAbsolute(fn,GameUty.FileSystem,additive,loop,boAddQue,val,weight));
	}
	public string CrossFadeAbsolute(string fn,AFileSystemBase fileSystem,bool additive=false,bool loop=false,bool boAddQue=false,float val=0.5f,float weight=1f)
	{
		return (body0.CrossFadeAbsolute(fn,fileSystem,additive,loop,boAddQue,val,weight));
	}
    public Animation GetAnimation()
    {
        return (body0.GetAnimation());
    }

	void Start()
	{
	}

	/// <summary>
	/// Returns the character to a neutral state without reloading: the 通常 face at once, no extra
	/// blend, mouth closed, gaze reset, prefabs removed and temp previews on the listed slots
	/// dropped. With a loaded body it also removes overlay layers 10 to 20 and rebuilds the
	/// composites. It then resets the hair mode and calls MuneYureL and MuneYureR with 1. Finally
	/// it binds the 左手 and 右手 IK chains to 無し.
	/// </summary>
	public void ResetAll()
	{
        FaceAnime("通常", 0.0f);
		FaceBlend("無し");
        OpenMouth(false);
        EyeToReset();
		DelPrefabAll();
        string[] aryDefZero = {
            MPN.handitem.ToString(),
            MPN.kousoku_upper.ToString(),
            MPN.kousoku_lower.ToString(),
            MPN.eye_hi.ToString(),
            MPN.skirt.ToString(),
            MPN.panz.ToString(),
            MPN.mizugi.ToString(),
            MPN.onepiece.ToString(),
            MPN.accanl.ToString(),
            MPN.accvag.ToString(),
            MPN.KubiScl.ToString(),
            MPN.UdeScl.ToString(),
            MPN.DouPer.ToString(),
            MPN.sintyou.ToString(),
            MPN.kata.ToString(),
            MPN.seieki_naka.ToString(),
        };
        // ResetProp only acts on slots whose temp file or temp value differs, so slots without a
        // preview are untouched.
        foreach (string mpn in aryDefZero)
        {
            ResetProp(mpn);
        }
		if((body0!=null) && body0.isLoadedBody)
		{
            body0.SetMaskMode(TBody.MaskMode.None);
            for(int ii=10;ii<=20;ii++)
			{
                body0.MulTexRemove("body", 0, "_MainTex", ii);
                body0.MulTexRemove("body", 0, "_ShadowTex", ii);
                body0.MulTexRemove("head", 5, "_MainTex", ii);
                body0.MulTexRemove("head", 5, "_ShadowTex", ii);
			}
            body0.MulTexProc("body");
            body0.MulTexProc("head");
            SetModeHairR(TBody.ModeHirR.Normal);
			if(body0.isLoadedBody)
			{
				body0.MuneYureL(1.0f);
				body0.MuneYureR(1.0f);
                IKTargetToBone("左手", null, "無し", Vector3.zero, IKMgrData.IKAttachType.Point, false);
                IKTargetToBone("右手", null, "無し", Vector3.zero, IKMgrData.IKAttachType.Point, false);
			}
		}
	}

    /// <summary>
    /// Turns the synthetic mouth motion in Update on or off; it only runs while lipSyncEnabled is
    /// also true.
    /// </summary>
    public void Lipsync(bool f_bEnable)
    {
        boLipsync = f_bEnable;
    }
    /// <summary>
    /// Master switch checked together with boLipsync in Update. While it is false the request is
    /// kept, and the lip-sync weights are zeroed each frame.
    /// </summary>
    private bool lipSyncEnabled = true;
    public void LipSyncEnabled(bool enabled)
    {
        lipSyncEnabled = enabled;
    }
    [Header("音声入力用コンポーネント")]
    public LipSyncComp MicLipData = new LipSyncComp();

    public AudioSource audioVoice
    {
        get {
            return body0 ? body0.audioVoice : null;
        }
    }

    public bool MicLipSync
    {
        get { return m_MicLipSync; }
    }
    /// <summary>
    /// Starting adds Salsa3D, CM_MicInput and SalsaMorph to the voice source's GameObject if they
    /// are missing, then initializes them. Stopping stops the microphone, clears the voice clip and
    /// destroys all three. The face morph's lip-sync flag follows is_start. Without a voice
    /// AudioSource an error is logged and nothing changes.
    /// </summary>
    public void SetMicLipSync(bool is_start)
    {
        if (!audioVoice)
        {
            Debug.LogError("audioVoiceが見つかりません");
            return;
        }
        m_MicLipSync = is_start;
        body0.Face.morph.boLipSync = is_start;
        m_bFoceKuchipakuSelfUpdateTime = is_start;
        if (is_start)
        {
            if (!MicLipData.salsa3D)
                MicLipData.salsa3D = audioVoice.gameObject.AddComponent<Salsa3D>();
            if (!MicLipData.MicInput)
                MicLipData.MicInput = audioVoice.gameObject.AddComponent<CM_MicInput>();
            if (!MicLipData.salsaMorph)
                MicLipData.salsaMorph = audioVoice.gameObject.AddComponent<SalsaMorph>();

            MicLipData.salsaMorph.Init(this);
            MicLipData.MicInput.Init();
        }
        else
        {
            if (MicLipData.MicInput)
                MicLipData.MicInput.StopMicrophone();
            audioVoice.clip = null;
            GameObject.Destroy(MicLipData.MicInput);
            GameObject.Destroy(MicLipData.salsaMorph);
            GameObject.Destroy(MicLipData.salsa3D);
        }
    }

    /// <summary>
    /// 強制口パクパターン群
    /// </summary>
    private float m_fKuchipakuPatternOffsetTime = 0.0f;
    /// <summary>
    /// Decoded pattern bytes; while null, FoceKuchipakuUpdate leaves the lip-sync state alone.
    /// </summary>
    public byte[] m_baKuchipakuPattern = null;
    private bool m_bFoceKuchipakuSelfUpdateTime = false;

    /// <summary>
    /// The pattern is Base64 text that decodes to three bytes per step, one each for LipSync1 to
    /// LipSync3, at 30 steps per second. The offset is added to the time passed to
    /// FoceKuchipakuUpdate.
    /// </summary>
    public void StartKuchipakuPattern(float f_fOffsetTime, string f_strPattern, bool f_bSelfUpdateTime = false)
    {
        m_fKuchipakuPatternOffsetTime = f_fOffsetTime;
        m_baKuchipakuPattern = System.Convert.FromBase64String(f_strPattern);
        m_bFoceKuchipakuSelfUpdateTime = f_bSelfUpdateTime;
    }
    public void StopKuchipakuPattern()
    {
        m_fKuchipakuPatternOffsetTime = 0f;
        m_baKuchipakuPattern = null;
        m_bFoceKuchipakuSelfUpdateTime = false;
    }

    /// <summary>
    /// Pulls an angle beyond ±360 back by one turn, so 400 becomes 40 and -400 becomes -40. Values
    /// within ±360 pass unchanged, and only one turn is removed per call.
    /// </summary>
    float AngleRimmit(float orijin_angle)
    {
        if (Mathf.Abs(orijin_angle) > 360f)
        {
            if (orijin_angle < 0)
            {
                orijin_angle += 360f;
            }
            else 
            {
                orijin_angle -= 360f;
            }
        }

        return orijin_angle;
    }

    /// <summary>
    /// Binds one IK chain of this character to a named attach point on a slot of another character.
    /// The parameter for the requested type is switched to it, and nothing changes if it does not
    /// take that type. Point attachment uses the offset as a position and can take an axis bone;
    /// other types treat it as angles passed through AngleRimmit.
    /// </summary>
    public void IKTargetToAttachPoint(string strMyHand,Maid f_maidTarget,string f_strTargetSlotName,string f_strTargetAttachPointName,Vector3 f_vecOffset,IKMgrData.IKAttachType attach_type = IKMgrData.IKAttachType.Point,string axisbone = "")
    {
        IKMgrData.IKParam ikParam = body0.StrIKDataPair[strMyHand].GetIKParam(attach_type);
        ikParam.ChangePointType(attach_type);
        if (ikParam.MyType != attach_type)
        {
            return;
        }
        ikParam.TgtMaid = f_maidTarget;
        ikParam.Tgt_AttachSlot = body0.GetSlotNo(f_strTargetSlotName);
        ikParam.Tgt_AttachName = f_strTargetAttachPointName;
        ikParam.Target = null;
        ikParam.AxisTgt = null;
        if (ikParam.IsPointAttach)
        {
            ikParam.TgtOffset = f_vecOffset;
            if (!string.IsNullOrEmpty(axisbone))
            {
                ikParam.AxisTgt = CMT.SearchObjName(f_maidTarget.body0.m_trBones, axisbone, true);
            }
        }
        else
        {
            ikParam.TgtOffset.x = AngleRimmit(f_vecOffset.x);
            ikParam.TgtOffset.y = AngleRimmit(f_vecOffset.y);
            ikParam.TgtOffset.z = AngleRimmit(f_vecOffset.z);
        }
    }

    /// <summary>
    /// Binds an IK chain to a bone of another character, searched in m_trBones or, with search_sm,
    /// in SmBody. The name 無し means no bone: the target becomes null, and for the Point type the
    /// Rotate parameter is cleared first by a recursive call. That call does not recurse again
    /// because its type is not Point.
    /// </summary>
    public void IKTargetToBone(string strMyHand,Maid f_maidTarget,string f_strTargetBoneName,Vector3 f_vecOffset,IKMgrData.IKAttachType attach_type = IKMgrData.IKAttachType.Point,bool search_sm = false)
    {
        Transform boneIKTarget = null;
        if (f_strTargetBoneName != "無し")
        {
            if (!search_sm)
            {
                boneIKTarget = CMT.SearchObjName(f_maidTarget.body0.m_trBones, f_strTargetBoneName, true);
            }
            else 
            {
                boneIKTarget = CMT.SearchObjName(f_maidTarget.body0.SmBody, f_strTargetBoneName, false);
            }
        }
        else if (attach_type == IKMgrData.IKAttachType.Point)
        {
            IKTargetToBone(strMyHand, f_maidTarget, f_strTargetBoneName, f_vecOffset, IKMgrData.IKAttachType.Rotate, false);
        }
        IKMgrData.IKParam ikParam = body0.StrIKDataPair[strMyHand].GetIKParam(attach_type);
        ikParam.ChangePointType(attach_type);
        if (ikParam.MyType != attach_type)
        {
            return;
        }
        ikParam.TgtMaid = f_maidTarget;
        ikParam.Tgt_AttachSlot = -1;
        ikParam.Tgt_AttachName = string.Empty;
        ikParam.Target = boneIKTarget;
        if (ikParam.IsPointAttach)
        {
            ikParam.TgtOffset = f_vecOffset;
        }
        else
        {
            ikParam.TgtOffset.x = AngleRimmit(f_vecOffset.x);
            ikParam.TgtOffset.y = AngleRimmit(f_vecOffset.y);
            ikParam.TgtOffset.z = AngleRimmit(f_vecOffset.z);
        }
	}

    /// <summary>
    /// Binds an IK chain to an object of the current background prefab. That is the prefab root
    /// when tgt_name is empty or the root has no children, otherwise the direct child with that
    /// name; grandchildren are not searched. Missing objects are logged and leave the target null,
    /// and the chain is not tied to any character.
    /// </summary>
    public void IKTargetToOdogu(string strMyHand, string odogu_name, string tgt_name, Vector3 f_vecOffset, IKMgrData.IKAttachType attach_type = IKMgrData.IKAttachType.Point)
    {
        Transform search_target = null;
        if (tgt_name != "無し")
        {
            GameObject Odo = GameMain.Instance.BgMgr.GetPrefabFromBg(odogu_name);
            if (!Odo) 
            {
                Debug.LogErrorFormat("現在の背景に大道具「{0}」は存在しません", odogu_name);
            }
            else if (Odo.transform.childCount == 0 || string.IsNullOrEmpty(tgt_name))
            {
                search_target = Odo.transform;
            }
            else
            {
                for (int i = 0; i < Odo.transform.childCount; i++)
                {
                    Transform obj = Odo.transform.GetChild(i);
                    if (!obj)
                    {
                        continue;
                    }

                    if (obj.name == tgt_name)
                    {
                        search_target = Odo.transform.GetChild(i);
                        break;
                    }
                }
                if (!search_target)
                {
                    Debug.LogErrorFormat("大道具「{0}」にターゲット「{1}」は存在しません", odogu_name, tgt_name);
                }
            }
        }
        IKMgrData.IKParam ikParam = body0.StrIKDataPair[strMyHand].GetIKParam(attach_type);
        ikParam.ChangePointType(attach_type);
        if (ikParam.MyType != attach_type)
        {
            return;
        }
        ikParam.TgtMaid = null;
        ikParam.Tgt_AttachSlot = -1;
        ikParam.Tgt_AttachName = string.Empty;
        ikParam.Target = search_target;
        if (ikParam.IsPointAttach)
        {
            ikParam.TgtOffset = f_vecOffset;
        }
        else
        {
            ikParam.TgtOffset.x = AngleRimmit(f_vecOffset.x);
            ikParam.TgtOffset.y = AngleRimmit(f_vecOffset.y);
            ikParam.TgtOffset.z = AngleRimmit(f_vecOffset.z);
        }
    }
    /// <summary>
    /// Extra local offset that Update adds to m_goOffset; it is set by SetPosOffset and the
    /// SetPosOffsetFromUdeScl methods.
    /// </summary>
    Vector3 m_vOffsetPostion = Vector3.zero;
    

	public void	OpenMouth(bool f_bOpen)
	{
		boMouthOpen=f_bOpen;
	}

    public void OpenMouthLookTooth(bool f_bOpen)
    {
        boLookTooth = f_bOpen;
    }

    /// <summary>
    /// Makes head and eyes follow a fixed point. A fade time of 0 or less becomes 0.001 s, a fade
    /// speed of 1000; 0.5 s gives a speed of 2.
    /// </summary>
    public void EyeToPosition(Vector3 f_vecTargetPos
        , float f_fFadeTime = 0.0f
        )
    {
        if (f_fFadeTime <= 0f)
        {
            f_fFadeTime = 0.001f;
        }
        body0.HeadToCamFadeSpeed = 1f / f_fFadeTime;

        body0.trsLookTarget = null;
		body0.offsetLookTarget=f_vecTargetPos;
        body0.boHeadToCam=true;
        body0.boEyeToCam = true;
        body0.boEyeSorashi = false;
    }

    /// <summary>
    /// With a null transform the look target falls back to the offset (0, 1, 0); head and eyes both
    /// follow.
    /// </summary>
    public void EyeToTargetObject(Transform target_trans
        , float f_fFadeTime = 0.0f
        )
    {
        body0.trsLookTarget = target_trans;
        if (body0.trsLookTarget == null)
        {
            body0.offsetLookTarget = new Vector3(0.0f, 1.0f, 0.0f);
        }

        if (f_fFadeTime <= 0f)
        {
            f_fFadeTime = 0.001f;
        }
        body0.HeadToCamFadeSpeed = 1f / f_fFadeTime;

        body0.boHeadToCam = true;
        body0.boEyeToCam = true;
        body0.boEyeSorashi = false;
    }


	/// <summary>
	/// Looks at a bone of another character, by default the one named Bip01 Head; when the bone is
	/// not found, the target falls back to the offset (0, 1, 0).
	/// </summary>
	public void	EyeToTarget(Maid f_maidTarget
        , float f_fFadeTime = 0.0f
        , string f_strBoneName = "Bip01 Head"
        )
	{
    	Transform searchtrans=CMT.SearchObjName(f_maidTarget.body0.m_trBones,f_strBoneName,true);
    	body0.trsLookTarget=searchtrans;
    	if(searchtrans==null)
    	{
    		body0.offsetLookTarget=new Vector3(0.0f,1.0f,0.0f);
    	}

        if (f_fFadeTime <= 0f)
        {
            f_fFadeTime = 0.001f;
        }
        body0.HeadToCamFadeSpeed = 1f / f_fFadeTime;

        body0.boHeadToCam=true;
        body0.boEyeToCam = true;
        body0.boEyeSorashi = false;
	}

	/// <summary>
	/// First sets eyes-only tracking aimed at the main camera, then the chosen mode overrides the
	/// flags. The first two modes turn eye tracking off. The two modes that set boEyeSorashi also
	/// drop the look target.
	/// </summary>
	public void	EyeToCamera(EyeMoveType f_eType
        , float f_fFadeTime = 0.0f
        )
	{
		body0.boHeadToCam=false;
		body0.boEyeToCam=true;
		body0.boEyeSorashi=false;
        if (f_fFadeTime <= 0f)
        {
            f_fFadeTime = 0.001f;
        }
        body0.HeadToCamFadeSpeed = 1f / f_fFadeTime;

        // In VR IK mode, or without a main camera, the previous look target is kept.
        if (!OvrMobileIK.IsModeVRIK && GameMain.Instance.MainCamera != null)
        {
            body0.trsLookTarget = GameMain.Instance.MainCamera.transform;
        }
		if(f_eType==EyeMoveType.無し)
		{
			body0.boEyeToCam=false;
		}
		if(f_eType==EyeMoveType.無視する)
		{
			body0.boEyeToCam=false;
		}
		if(f_eType==EyeMoveType.顔を向ける)
		{
			body0.boHeadToCam=true;
		}
		if(f_eType==EyeMoveType.顔だけ動かす)
		{
			body0.boHeadToCam=true;
			body0.boEyeToCam=false;
		}
		if(f_eType==EyeMoveType.顔をそらす)
		{
			body0.trsLookTarget=null;
			body0.boEyeSorashi=true;
			body0.boEyeToCam=true;
			body0.boHeadToCam=true;
		}
		if(f_eType==EyeMoveType.目と顔を向ける)
		{
			body0.boHeadToCam=true;
			body0.boEyeToCam=true;
		}
		if(f_eType==EyeMoveType.目だけ向ける)
		{
			body0.boHeadToCam=false;
			body0.boEyeToCam=true;
		}
		if(f_eType==EyeMoveType.目だけそらす)
		{
			body0.trsLookTarget=null;
			body0.boEyeSorashi=true;
			body0.boEyeToCam=true;
			body0.boHeadToCam=false;
		}
	}

	public void	EyeToReset(float f_fFadeTime = 0.0f)
	{
		EyeToCamera(EyeMoveType.無し, f_fFadeTime);
	}

    public void LockHeadAndEye(bool toLock)
    {
        body0.boLockHeadAndEye = toLock;
    }
    public bool GetLockHeadAndEye()
    {
        return body0.boLockHeadAndEye;
    }

    public void SetModeHairR(TBody.ModeHirR f_eMode)
    {
        body0.Mode_HairR = f_eMode;
    }

    public void SetAutoTwist(AutoTwist f_eType, bool f_bEnable)
    {
        switch (f_eType)
        {
            case AutoTwist.ShoulderL: body0.boAutoTwistShoulderL = f_bEnable; break;
            case AutoTwist.ShoulderR: body0.boAutoTwistShoulderR = f_bEnable; break;
            case AutoTwist.WristL: body0.boAutoTwistWristL = f_bEnable; break;
            case AutoTwist.WristR: body0.boAutoTwistWristR = f_bEnable; break;
            case AutoTwist.ThighL: body0.boAutoTwistThighL = f_bEnable; break;
            case AutoTwist.ThighR: body0.boAutoTwistThighR = f_bEnable; break;
        }
    }

    public void SetAutoTwistAll(bool f_bEnable)
    {
        body0.boAutoTwistShoulderL = f_bEnable;
        body0.boAutoTwistShoulderR = f_bEnable;
        body0.boAutoTwistWristL = f_bEnable;
        body0.boAutoTwistWristR = f_bEnable;
        body0.boAutoTwistThighL = f_bEnable;
        body0.boAutoTwistThighR = f_bEnable;
    }

    /// <summary>
    /// FaceName is the settled expression, FaceName2 the one fading in, and FaceName3 an extra
    /// blend added on top. FaceAnime and Update move FaceName2 into FaceName when a fade completes.
    /// </summary>
    private string FaceName = string.Empty;
    private string FaceName2 = string.Empty;
    public string FaceName3 = string.Empty;
    public string ActiveFace = string.Empty;

    /// <summary>
    /// NextMabatakiTime is when the next blink may start; MabatakiVal runs from 1 downward at 2 per
    /// second during a blink.
    /// </summary>
    private float NextMabatakiTime;
    private float MabatakiVal;

    /// <summary>
    /// 表情アニメ
    /// </summary>
    /// <param name="tag">表情の名前</param>
    /// <param name="t">アニメ時間</param>
    public void FaceAnime(string tag, float t = 1f, int chkcode = 0)
    {
		// A tag that has a 〓通常 variant in the face's blend set is replaced by that variant. t of 0
		// switches at once. Otherwise a running fade is completed instantly, an empty base becomes
		// デフォ, and the new tag fades in at 1/t per second, one 60-fps frame in. Example: t 0.5
		// gives FacePlus 2 and a first FaceTime of 0.0333, so the fade ends after about 0.48 s.
		FaceAnimeChkCode=chkcode;
        ActiveFace = tag;
        if ((body0 != null)
            && (body0.Face != null)
            && (body0.Face.morph != null)
            && (body0.Face.morph.dicBlendSet != null)
            && body0.Face.morph.dicBlendSet.ContainsKey(tag + "〓通常"))
        {
            tag = tag + "〓通常";
        }
        if (t == 0)
        {
            boFaceAnime = false;
            FaceName = tag;
            FaceName2 = string.Empty;
        }
        else
        {
            boFaceAnime = true;
            if (FaceName2 != string.Empty)
            {
                FaceName = FaceName2;
                FaceName2 = string.Empty;
            }
            if(FaceName==string.Empty)
            {
                FaceName="デフォ";
            }
            FaceName2 = tag;
            FacePlus = 1.0f / t;
            FaceTime = FacePlus * 0.016666668f;
        }
    }

    /// <summary>
    /// 無し clears the extra blend; any other tag is added on top of the face by Update each frame.
    /// Before the body exists the call logs an error and is ignored.
    /// </summary>
    public void FaceBlend(string tag)
    {
        if (body0 == null)
        {
            Debug.LogError("Bodyが読み込まれる前に、表情ブレンドが呼ばれました。" + tag);
            return;
        }
        if (tag == "無し")
        {
            tag = string.Empty;
        }
        FaceName3 = tag;
    }

    private float FaceTime;
    private float FacePlus;
	public int FaceAnimeChkCode;
    public bool boFaceAnime;
    public int OldFaceAtr;

    public bool boShitakaraNozoku;
    public bool boVisibleBottom;

    /// <summary>
    /// Cleared by LateUpdate once the default stand animation has been started.
    /// </summary>
    private bool m_MotionLoad = true;

    /// <summary>
    /// Changing the mode resets AutoFaceLV_old and Hazukashi to 0; passing the same mode keeps
    /// them.
    /// </summary>
    public void ChangeAutoFace(bool bo)
    {
        if (boAutoFace != bo)
        {
            AutoFaceLV_old = 0;
            Hazukashi = 0;
        }
        boAutoFace = bo;
    }

    public int AutoFaceLV_old = 0;
    public float Hazukashi = 0;
    public bool boChkEye_old = false;

    public GameObject m_goTestAnim=null;

	/// <summary>
	/// Attaches an instance of Resources Prefab/f_strPrefab under a bone of the loaded body, marked
	/// with AttachPrefab so DelPrefab, DelPrefabAll and GetPrefab can find it. Any attached prefab
	/// with the same final name is destroyed first. That happens before the new one is parented, so
	/// it is not found and destroyed itself.
	/// </summary>
	public void AddPrefab(string f_strPrefab,string f_strName,string f_strDestBone,Vector3 f_vOffsetLocalPos,Vector3 f_vOffsetLocalRot)
	{
		UnityEngine.Object oPrefab = Resources.Load("Prefab/"+f_strPrefab);
		if( oPrefab != null )
		{
			Transform trDestBon=null;
			if( (body0!=null) && body0.isLoadedBody)
			{
				trDestBon=CMT.SearchObjName(body0.m_trBones,f_strDestBone,true);
			}
			if( trDestBon != null )
			{
				GameObject goItem=Instantiate( oPrefab ) as GameObject;
				goItem.AddComponent<AttachPrefab>();
				// The instance is named after the prefab without the (Clone) suffix unless a name
				// is given; this name is what DelPrefab and GetPrefab match.
				goItem.name=goItem.name.Replace("(Clone)",string.Empty);
				if(!string.IsNullOrEmpty(f_strName))
				{
					goItem.name=f_strName;
				}

				AttachPrefab[] aryAP=body0.m_Bones.GetComponentsInChildren<AttachPrefab>(true);
				AttachPrefab[] aryDel=(from a in aryAP where a.name==goItem.name select a).ToArray();
				for(int ii=0;ii<aryDel.Length;ii++)
				{
					DestroyImmediate(aryDel[ii].gameObject);
				}
				goItem.transform.SetParent(trDestBon,false);
				goItem.transform.localPosition = f_vOffsetLocalPos;
				goItem.transform.localRotation = Quaternion.Euler(f_vOffsetLocalRot);
			}
			else
			{
				Debug.LogError("人物にプレハブ追加で、ボーン名が見つかりません。"+f_strDestBone);
			}
		}
		else
		{
			Debug.LogError("人物にプレハブ追加で、プレハブが見つかりません。Prefab/"+f_strPrefab);
		}
	}
	/// <summary>
	/// Removes every attached prefab with the given name, inactive ones included; does nothing
	/// without a loaded body.
	/// </summary>
	public void DelPrefab(string f_strName)
	{
		if( (body0 == null) || !body0.isLoadedBody )
		{
			return;
		}
		{
			AttachPrefab[] aryAP=body0.m_Bones.GetComponentsInChildren<AttachPrefab>(true);
			AttachPrefab[] aryDel=(from a in aryAP where a.name==f_strName select a).ToArray();
			for(int ii=0;ii<aryDel.Length;ii++)
			{
				DestroyImmediate(aryDel[ii].gameObject);
			}
		}
	}
	public void DelPrefabAll()
	{
		if( (body0 == null) || !body0.isLoadedBody )
		{
			return;
		}
		{
			AttachPrefab[] aryAP=body0.m_Bones.GetComponentsInChildren<AttachPrefab>(true);
			for(int ii=0;ii<aryAP.Length;ii++)
			{
				DestroyImmediate(aryAP[ii].gameObject);
			}
		}
	}
	/// <summary>
	/// Returns the first attached prefab with the given name, or null when there is none or the
	/// body is not loaded.
	/// </summary>
	public GameObject GetPrefab(string f_strName)
	{
		if( (body0 == null) || !body0.isLoadedBody )
		{
			return (null);
		}
		AttachPrefab[] aryAP=body0.m_Bones.GetComponentsInChildren<AttachPrefab>(true);
		AttachPrefab[] aryDel=(from a in aryAP where a.name==f_strName select a).ToArray();
		return (0<aryDel.Length ? aryDel[0].gameObject : null);
	}

	/// <summary>
	/// Plays a clip on an object found by name under the body's bones, adding an Animation
	/// component when it has none. The clip becomes the default and loops or plays once. It starts
	/// at once only when f_bNowPlay is true, and the object is kept in m_goTestAnim.
	/// </summary>
	public void AnimationObject(string f_strName,string f_strAnimName,bool f_bNowPlay,bool f_bLoop)
	{
		Transform trSearch = null;
		if( (trSearch=CMT.SearchObjName(body0.m_trBones,f_strName,false)) != null )
		{
			Animation anim=trSearch.gameObject.GetComponent<Animation>();
			if( anim == null )
			{
				anim=trSearch.gameObject.AddComponent<Animation>();
			}
			AnimationClip ac = ImportCM.LoadAniClip(f_strAnimName,true,true,true);
			if( ac == null )
			{
				NDebug.Assert("アニメーション "+f_strAnimName+" が見つかりません。",false);
			}
			anim.AddClip(ac, f_strAnimName);
            anim.clip = ac;
			anim.playAutomatically = true;
			anim.wrapMode = (f_bLoop ? WrapMode.Loop : WrapMode.Once);
			if( f_bNowPlay == true )
			{
				anim.PlayQueued(f_strAnimName, QueueMode.PlayNow);
			}
			m_goTestAnim=trSearch.gameObject;
		}
		else
		{
			NDebug.Assert("人物に追加した "+f_strName +" は見つかりませんでした。",false);
		}
	}

	public void SetPos(Vector3 f_vecLocalPos)
	{
		base.gameObject.transform.localPosition = f_vecLocalPos;
	}
	public void SetRot(Vector3 f_vecLocalRot)
	{
		base.gameObject.transform.localRotation = Quaternion.Euler(f_vecLocalRot);
	}

	public Vector3 GetPos()
	{
		return (base.gameObject.transform.localPosition);
	}
	public Vector3 GetRot()
	{
		return (base.gameObject.transform.localRotation.eulerAngles);
	}
    public Vector3 GetWorldRot()
    {
        return (base.gameObject.transform.rotation.eulerAngles);
    }
	
	public void SetPosOffset(Vector3 f_vecLocalPos)
	{
		m_vOffsetPostion=f_vecLocalPos;
		
	}
    /// <summary>
    /// Offset from a slider: (value - 50) * val / 50. Value 80 with val 0.1 gives 0.06, and value
    /// 50 gives 0 whatever val is.
    /// </summary>
    public void SetPosOffsetFromUdeSclX(string category, float val)
    {
        m_vOffsetPostion.x = ( GetProp(category).value - 50 ) * (val/50f);
    }
    public void SetPosOffsetFromUdeSclY(string category, float val)
    {
        m_vOffsetPostion.y = ( GetProp(category).value - 50 ) * (val / 50f);
    }
    public void SetPosOffsetFromUdeSclZ(string category, float val)
    {
        m_vOffsetPostion.z = ( GetProp(category).value - 50 ) * (val / 50f);
    }

    /// <summary>
    /// Exports only when the slot has a file; otherwise a message box is shown and nothing is
    /// exported.
    /// </summary>
    public void ExportModBaseMenu(MPN f_mpn)
    {
        MaidProp mp = GetProp(f_mpn);
        if (string.IsNullOrEmpty(mp.strFileName))
        {
            NUty.WinMessageBox(NUty.GetWindowHandle(), "現在このスロットにはパーツが設定されていません。", "MOD Export Error", 0);
            return;
        }
        Menu.ExportModScript(this, mp.strFileName, false);
    }
    public void ExportModBaseMqo(MPN f_mpn, string f_strOutFileName)
    {
        MaidProp mp = GetProp(f_mpn);
        if (string.IsNullOrEmpty(mp.strFileName))
        {
            NUty.WinMessageBox(NUty.GetWindowHandle(), "現在このスロットにはパーツが設定されていません。", "MQO Export Error", 0);
            return;
        }
    }

    /// <summary>
    /// 口パクの更新
    /// </summary>
    /// <param name="f_fNowTime">現在のBGMの再生時間</param>
    public void FoceKuchipakuUpdate(float f_fNowTime)
    {
        // Step index = (offset + f_fNowTime) * 30, truncated; offset 0.5 and time 1.2 give step
        // 51, read from bytes 153 to 155. Each weight becomes old * 0.15 + byte / 255 * 2.55, so a
        // run of 255 bytes settles at 3.0. Step 0 and steps past the pattern turn lip sync off.
        if (m_baKuchipakuPattern != null)
        {
            int nTime = (int)((m_fKuchipakuPatternOffsetTime + f_fNowTime) * 30f);
            int nCount = m_baKuchipakuPattern.Length / 3;
            if (0 < nTime && nTime < nCount)
            {
                body0.Face.morph.boLipSync = true;
                body0.Face.morph.LipSync1 = body0.Face.morph.LipSync1 * 0.15f + (m_baKuchipakuPattern[nTime * 3 + 0] / 255.0f) * 0.85f * 3f;
                body0.Face.morph.LipSync2 = body0.Face.morph.LipSync2 * 0.15f + (m_baKuchipakuPattern[nTime * 3 + 1] / 255.0f) * 0.85f * 3f;
                body0.Face.morph.LipSync3 = body0.Face.morph.LipSync3 * 0.15f + (m_baKuchipakuPattern[nTime * 3 + 2] / 255.0f) * 0.85f * 3f;
            }
            else
            {
                body0.Face.morph.boLipSync = false;
            }
        }
    }

	// Update is called once per frame
	void Update()
	{
        // While a staged pass runs, nothing else happens this frame. A male character only applies
        // the position offset. Other characters with a loaded body also get height correction,
        // mouth flags, lip sync, expressions and blinking.
        if (boAllProcPropBUSY)
        {
            AllProcPropSeq();
            return;
        }
		if(boMAN)
		{
			m_goOffset.transform.localPosition=m_vOffsetPostion;
			return;
		}

		if(!body0.isLoadedBody)
		{
			return;
		}

		// The offset moves the model vertically by fJishin * (SnityouOutScale - 1), where fJishin
		// is the pelvis height above the centre bone. With fJishin 0.1 and a scale of 1.1 it rises
		// by 0.01, and the slider offset is added on top.
		if(boOffsetY)
		{
			float fY=body0.ToeL.position.y;
			if(body0.ToeR.position.y<fY)
			{
				fY=body0.ToeR.position.y;
			}
			fY=body0.CenterBone.position.y;
			fY=fY*0.8f;
			float fJishin=(body0.Pelvis.position.y-body0.CenterBone.position.y);
			m_goOffset.transform.localPosition= new Vector3(0f, -fJishin + fJishin * body0.bonemorph.SnityouOutScale, 0f) + m_vOffsetPostion;
		}

        body0.Face.morph.boLookTooth = boLookTooth;
		// The gag flag from the slot parameters and an open-mouth request both drive the same face
		// flag.
		body0.Face.morph.boBallGAG = boBallGAG | boMouthOpen;

        body0.Face.morph.boNoseFook = boNoseFook;

        if (boLipsync && lipSyncEnabled)
        {
            body0.Face.morph.boLipSync = true;
            // The phases drift by different amounts each frame. LipsyncV1 ranges from 0.1 to 1.08,
            // and the three weights split half of it. LipSync1 plus LipSync3 equals V1 * V1b *
            // 0.5, and LipSync2 takes V1 * (1 - V1b) * 0.5, so the three always sum to V1 * 0.5.
            LipsyncT1 += Mathf.Sin(Time.time * 10.0f) * 0.5f + Mathf.Cos(Time.time * 5.55f) * 0.1f * 0.2f;
            LipsyncT2 += Mathf.Sin(Time.time * 5.0f) * 0.1f + Mathf.Cos(Time.time * 5.55f) * 0.1f * 0.2f;
            float LipsyncV1 = (1f + Mathf.Sin(Time.time * 4f + LipsyncT1)) * 0.5f * 0.98f + 0.1f;
            float LipsyncV1a = (Mathf.Sin(LipsyncT1) + 1f) * 0.5f;
			float LipsyncV1b = (Mathf.Sin(LipsyncT2) + 1f) * 0.5f;
            body0.Face.morph.LipSync1 = LipsyncV1 * LipsyncV1a * LipsyncV1b * 0.5f;
            body0.Face.morph.LipSync3 = LipsyncV1 * (1 - LipsyncV1a) * LipsyncV1b * 0.5f;
            body0.Face.morph.LipSync2 = LipsyncV1 * (1 - LipsyncV1b) * 0.5f;
        }
        else if (boLipsync_old)
        {
            body0.Face.morph.LipSync1 = 0f;
            body0.Face.morph.LipSync3 = 0f;
            body0.Face.morph.LipSync2 = 0f;
        }
		boLipsync_old = boLipsync;

		if(boMabataki)
		{
            // Blend weights are rebuilt from scratch each frame. The settled face is applied at
            // full weight, the fading face at UTY.COSS2 of FaceTime to the power 0.4, and the
            // extra blend is added last.
            body0.Face.morph.ClearBlendValues();

            if (FaceName != string.Empty)
            {
                body0.Face.morph.MulBlendValues(FaceName, 1.0f);
            }
            if (FaceName2 != string.Empty)
            {
                body0.Face.morph.MulBlendValues(FaceName2, UTY.COSS2(Mathf.Pow(FaceTime, 0.4f), 4));
                FaceTime += Time.deltaTime * FacePlus;
                if (FaceTime >= 1f)
                {
                    boFaceAnime = false;
                    FaceName = FaceName2;
                    FaceName2 = string.Empty;
                }
            }
            if (FaceName3 != string.Empty)
            {
                body0.Face.morph.AddBlendValues(FaceName3, 1.0f);
            }

            if (MabatakiVal > 0f)
			{
				// Blink weight is sin(MabatakiVal² · π). It is 0 at the start (1), 1 at about
				// 0.707 and 0 again at 0, so with the 2-per-second countdown a blink lasts half a
				// second.
				float fTa=MabatakiVal*MabatakiVal;
				fTa=Mathf.Sin(fTa*Mathf.PI);
				body0.Face.morph.EyeMabataki = fTa;
			}
			else
			{
				body0.Face.morph.EyeMabataki = 0f;
			}
            if (!MabatakiUpdateStop)
            {
                MabatakiVal -= Time.deltaTime * 2f;
            }
            body0.Face.morph.FixBlendValues_Face();

			if(!boFaceAnime)
			{
				// New blinks are scheduled only when no expression fade is running; the gap is 0.5
				// s plus a tenth of UTY.GetRnd(80).
				if(NextMabatakiTime<Time.time && !MabatakiUpdateStop)
				{
					float fCycle=0.5f+(UTY.GetRnd(80)*0.1f);
					NextMabatakiTime=Time.time+fCycle;
					MabatakiVal=1f;
				}
			}
        }
        else if (FaceName2 != string.Empty)
        {
            // With blinking off, a running fade still advances. MabatakiVal is held at 0, so a
            // blink does not resume part-way when boMabataki is turned back on.
            body0.Face.morph.ClearBlendValues();
            if (FaceName != string.Empty)
            {
                body0.Face.morph.MulBlendValues(FaceName, 1.0f);
            }

            body0.Face.morph.MulBlendValues(FaceName2, UTY.COSS2(Mathf.Pow(FaceTime, 0.4f), 4));
            FaceTime += Time.deltaTime * FacePlus;
            if (FaceTime >= 1f)
            {
                boFaceAnime = false;
                FaceName = FaceName2;
                FaceName2 = string.Empty;
            }
            MabatakiVal = 0;
            body0.Face.morph.FixBlendValues_Face();
        }
	}
	/// <summary>
	/// Acts once, on the first frame with a loaded body and no pending pass. A non-male character
	/// starts looping maid_stand01.anm, fades to the 通常 face over 1 s and, outside VR mode, looks
	/// at the main camera.
	/// </summary>
	void LateUpdate()
	{
        if (boAllProcPropBUSY)
        {
            return;
        }
		if(!body0.isLoadedBody)
		{
			return;
		}

        if (m_MotionLoad == true)
        {
            m_MotionLoad = false;
            if (!boMAN)
            {
                CrossFade("maid_stand01.anm", false, true);
                FaceAnime("通常", 1f);

                if (!GameMain.Instance.VRMode && GameMain.Instance.MainCamera != null)
                {
                    body0.trsLookTarget = GameMain.Instance.MainCamera.transform;
                }
            }
        }
	}
    public static int changetest = 0;
}
