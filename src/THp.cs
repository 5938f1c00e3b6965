/*
 * Two plain data classes with public fields and no methods. THp instances can chain through
 * PrevSeg, and sk2to3Vec starts at (1, 1, 1) for each instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class THp
{
    public Vector3 v;
    public Vector3 vTGT;
    public Vector3 v_old;
    public Vector3 g;
    public float len;
    public float lenxlen;
    public Transform t;
    public Transform t_oya;
    public Quaternion defQ;
    public Quaternion invQ;
    public Vector3 vec_up; // 上方向ベクトル
    public Vector3 defLclPos_child;
    public bool Secchi;
    public bool boUmari;
    public float rotRev;
    public float SegLength;
    public Vector3 vone;
    public float mae; // 前胸前
    public float MST;
    public float PairLength;
    public THp PrevSeg; //DkMttrなどで縦方向と横方向の整合性を見る時に、前側の球体データを格納
    public float WideCircleLen;//貫通時の円周長
    public float SoftTgtG;
    public float SoftPer;
    public Vector3 sk2to3Vec = new Vector3(1, 1, 1);

    /// <summary>
    /// Static, so one string is shared by all code that reads or writes it, starting from a fixed
    /// text.
    /// </summary>
    public static string check_BONE = "無し";
}
public class THitSphere
{
    public int SKRT;
    public int RL; // 左右対応用
    public Vector3 wv;
    public Vector3 wv_old;
    public float len;
    public float len_;
    public float lenxlen;
    public float lenxlen_;
    public Transform t;
    public int type;
    public Vector3 vs;
    public string name;
    public string pname;
    public Transform tPtr; // ボーンラインでHitするボーンへのポインター
}
