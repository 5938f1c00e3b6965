/*
 * Keeps colour settings for each part of one maid, plus a 256-entry colour lookup texture per
 * part. Initialize must run first: it stores the maid and allocates the textures and byte buffers.
 * SetPartsColor then stores a setting, rebuilds that part's table through UTY and tells the body
 * to refresh that part. Serialize writes every setting after a header string and a version. The
 * static DeserializePre reads the same layout back into a plain array without touching any
 * instance.
 */
using UnityEngine;

// ********************************************************************************
//
/// MaidParts
/**
 \brief
 メイドパーツ情報保存
*/
//
// ********************************************************************************
public class MaidParts : MonoBehaviour
{
	/// <summary>
	/// カラー種類
	/// </summary>
	public enum PARTS_COLOR
	{
		/// <summary>
		/// NONE is -1 and MAX equals the number of real parts (nine), so only EYE_L through
		/// SKIN_OUTLINE are valid array indices.
		/// </summary>
		NONE = -1,
		EYE_L,		//左目
		EYE_R,		//右目
		HAIR,		//前髪
		EYE_BROW,	//眉
		UNDER_HAIR,	//後ろ髪（襟足まで含む）
		SKIN,		//肌
		NIPPLE,		//乳輪
		HAIR_OUTLINE,//前髪縁取り
		SKIN_OUTLINE,//メッシュ上部縁取り
		MAX
	}

	private GameObject m_objMaid = null;
	private Maid m_Maid = null;
	public struct PartsColor
	{//色
		public bool m_bUse;		//使うかどうか
		public int m_nMainHue;		//色相
		public int m_nMainChroma;		//彩度
		public int m_nMainBrightness;	//明度
		public int m_nMainContrast;	//コントラスト

		public int m_nShadowRate;		//元の色の残る率
		public int m_nShadowHue;		//色相
		public int m_nShadowChroma;	//彩度
		public int m_nShadowBrightness;//明度
		public int m_nShadowContrast;	//コントラスト
	}
	/// <summary>
	/// The defaults must stay in enum order, one per part. m_bUse and all shadow fields start as
	/// false or zero.
	/// </summary>
	private PartsColor[] m_aryPartsColor = new PartsColor[(int)PARTS_COLOR.MAX] {
			new PartsColor{m_nMainHue=6, m_nMainChroma=117, m_nMainBrightness=179, m_nMainContrast=94},//左目
			new PartsColor{m_nMainHue=6, m_nMainChroma=117, m_nMainBrightness=179, m_nMainContrast=94},//右目
			new PartsColor{m_nMainHue=69, m_nMainChroma=186, m_nMainBrightness=270, m_nMainContrast=94},//前髪
			new PartsColor{m_nMainHue=0, m_nMainChroma=0, m_nMainBrightness=183, m_nMainContrast=0},//眉
			new PartsColor{m_nMainHue=0, m_nMainChroma=0, m_nMainBrightness=0, m_nMainContrast=0},//後ろ髪（襟足まで含む）
			new PartsColor{m_nMainHue=18, m_nMainChroma=149, m_nMainBrightness=247, m_nMainContrast=100},//肌
			new PartsColor{m_nMainHue=18, m_nMainChroma=149, m_nMainBrightness=247, m_nMainContrast=100},//乳輪
			new PartsColor{m_nMainHue=69, m_nMainChroma=186, m_nMainBrightness=270, m_nMainContrast=94},//前髪縁取り
			new PartsColor{m_nMainHue=18, m_nMainChroma=149, m_nMainBrightness=247, m_nMainContrast=100}//メッシュ上部縁取り
		};

	private byte[][] m_byPartsColorTbl = new byte[(int)PARTS_COLOR.MAX][];		//カラー情報
	private Texture2D[] m_aryPartsColorTable = new Texture2D[(int)PARTS_COLOR.MAX];

	/// <summary>
	/// 初期化
	/// </summary>
	public bool Initialize(GameObject f_objMaid, Maid f_Maid)
	{
		m_objMaid = f_objMaid;
		m_Maid = f_Maid;
		for (int i = 0; i < (int)PARTS_COLOR.MAX; i++)
		{
			// Each table is a single row of 256 texels. Its byte buffer holds 3 bytes per entry,
			// 768 in total.
			m_aryPartsColorTable[i] = new Texture2D(256, 1, TextureFormat.RGBA32, false);
			m_byPartsColorTbl[i] = new byte[256 * 3];
		}

		return true;
	}

	/// <summary>
	/// パーツ色の設定
	/// </summary>
	public void SetPartsColor(PARTS_COLOR f_eColorType, PartsColor f_cColor)
	{
		// Passing NONE or MAX indexes outside the arrays and throws IndexOutOfRangeException.
		// Called before Initialize, it fails on the null maid and the unallocated tables.
		m_aryPartsColor[(int)f_eColorType] = f_cColor;
		UTY.UpdateColorTableTexture(f_cColor, ref m_aryPartsColorTable[(int)f_eColorType], m_byPartsColorTbl[(int)f_eColorType]);
		m_Maid.body0.UpdateInfinityColor(f_eColorType);
	}

	/// <summary>
	/// パーツの色を戻す
	/// </summary>
	public PartsColor GetPartsColor(PARTS_COLOR f_eColorType)
	{
		return m_aryPartsColor[(int)f_eColorType];
	}

	/// <summary>
	/// パーツの色テーブルのテクスチャを戻す
	/// </summary>
	public Texture2D GetPartsColorTableTex(PARTS_COLOR f_eColorType)
	{
		return m_aryPartsColorTable[(int)f_eColorType];
	}

	/// <summary>
	/// 保存
	/// </summary>
	public bool Serialize(System.IO.BinaryWriter f_bwWrite)
	{
		f_bwWrite.Write("CM3D2_MULTI_COL");
		f_bwWrite.Write(Misc.GAME_VERSION);
		// The count lets the reader size its array. Each entry is one bool byte plus nine Int32
		// values, 37 bytes, so nine parts take 333 bytes.
		f_bwWrite.Write(m_aryPartsColor.Length);
		for (int i = 0; i < m_aryPartsColor.Length; i++)
		{
			PartsColor col = m_aryPartsColor[i];
			f_bwWrite.Write(col.m_bUse);
			f_bwWrite.Write(col.m_nMainHue);
			f_bwWrite.Write(col.m_nMainChroma);
			f_bwWrite.Write(col.m_nMainBrightness);
			f_bwWrite.Write(col.m_nMainContrast);
			f_bwWrite.Write(col.m_nShadowRate);
			f_bwWrite.Write(col.m_nShadowHue);
			f_bwWrite.Write(col.m_nShadowChroma);
			f_bwWrite.Write(col.m_nShadowBrightness);
			f_bwWrite.Write(col.m_nShadowContrast);
		}
		return true;
	}

	/// <summary>
	/// 読み込み: the colours in PARTS_COLOR order.
	/// </summary>
	public static PartsColor[] DeserializePre(System.IO.BinaryReader f_brRead)
	{
		// Reads the fields in exactly the order Serialize writes them. The header is checked
		// through NDebug.Assert, then the version and the count are read before the entries.
		string head = f_brRead.ReadString();
		NDebug.Assert(head == "CM3D2_MULTI_COL", "パーツカラーのヘッダーが不正です。");
		int ver = f_brRead.ReadInt32();
		int nCount = f_brRead.ReadInt32();
		// The array length comes from the stream, not from PARTS_COLOR.MAX.
		PartsColor[] ary = new PartsColor[nCount];
		for (int i = 0; i < nCount; i++)
		{
			ary[i].m_bUse = f_brRead.ReadBoolean();
			ary[i].m_nMainHue = f_brRead.ReadInt32();
			ary[i].m_nMainChroma = f_brRead.ReadInt32();
			ary[i].m_nMainBrightness = f_brRead.ReadInt32();
			ary[i].m_nMainContrast = f_brRead.ReadInt32();
			ary[i].m_nShadowRate = f_brRead.ReadInt32();
			ary[i].m_nShadowHue = f_brRead.ReadInt32();
			ary[i].m_nShadowChroma = f_brRead.ReadInt32();
			ary[i].m_nShadowBrightness = f_brRead.ReadInt32();
			ary[i].m_nShadowContrast = f_brRead.ReadInt32();
		}
		return ary;
	}



}
