/*
 * Plain data holders for maid part settings. They cover a material property kept as text with its
 * material index, a mask-texture sub-property, and attachment records tied to a bone or to a
 * vertex. The copy constructors give each copy its own PosRotScale instead of sharing the source's
 * reference.
 */
using UnityEngine;

// ********************************************************************************
//
/// MatPropSave
/**
 \brief
 マテリアルのプロパティ保存
*/
//
// ********************************************************************************
public class MatPropSave
{
	public int nMatNo;			//マテリアル要素番号
	public string strPropName;	//プロパティ名
	public string strTypeName;	//データタイプ名
	/// <summary>
	/// The value is kept as a string next to the name of its data type.
	/// </summary>
	public string   strValue;		//データ

	public MatPropSave() { }
	// プロパティの生成
	public MatPropSave(int f_nMatNo, string f_strPropName, string f_strTypeName, string f_strValue)
	{
		nMatNo = f_nMatNo;
		strPropName = f_strPropName;
		strTypeName = f_strTypeName;
		strValue = f_strValue;
	}

	// プロパティのコピー
	public MatPropSave(MatPropSave mps)
	{
		// C# strings are immutable, so copying the references is enough for the copy to be
		// independent.
		nMatNo = mps.nMatNo;
		strPropName = mps.strPropName;
		strTypeName = mps.strTypeName;
		strValue = mps.strValue;
	}
}

// ********************************************************************************
//
/// SubProp
//
// ********************************************************************************
public class SubProp
{
	public bool		bDut;
	public int		nFileNameRID;	//一時マスクリソース
	/// <summary>
	/// The strings start empty rather than null. fTexMulAlpha starts at 1, which leaves alpha
	/// unchanged when multiplied.
	/// </summary>
	public string	strFileName = string.Empty;	//マスクファイル名
	public float	fTexMulAlpha = 1f;		//アルファ
	public string	strSlotName = string.Empty;  //カスタムテクスチャで使うスロット名
}
// ********************************************************************************
// 各パーツのデフォーム情報
// ********************************************************************************
public class BoneAttachPos
{
	public bool bEnable;					// データ有効
	public PosRotScale pss = new PosRotScale();

	public BoneAttachPos() { }
	public BoneAttachPos(BoneAttachPos bap)
	{
		bEnable = bap.bEnable;
		// Builds a new PosRotScale from the source's, so later changes to the copy's pss object
		// leave the source's object untouched.
		pss = new PosRotScale(bap.pss);
	}
}

public class VtxAttachPos
{
	public bool bEnable;					// データ有効
	public int vtxcount;					// 頂点数
	public int vidx;						// 頂点インデックス
	public PosRotScale prs = new PosRotScale();

	public VtxAttachPos() { }
	public VtxAttachPos(VtxAttachPos vap)
	{
		bEnable = vap.bEnable;
		vtxcount = vap.vtxcount;
		vidx = vap.vidx;
		// Same as in BoneAttachPos: prs is a new instance, while the vertex count and index are
		// plain value copies.
		prs = new PosRotScale(vap.prs);
	}
}
