/*
 * Bends a chain of bones so that its end follows a target each frame. SetKinematicTgt fills
 * m_KinematicList with the start bone at index 0 and its ancestors after it, and IkCmoInit must
 * then run before the Point type can use IKCmo. IKExec resolves PointIK and then RotateIK. Each
 * one takes its goal from a Transform target or from a named attach point on a maid's body slot,
 * and then either calls IKCmo.Porc, runs the rotation passes in TransratePoint, or sets the start
 * bone's rotation directly. An attach point object made by CreateAttachPointObj and moved by
 * SyncAttachPoint shifts the goal that TransratePoint aims for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// IKマネージャデータ
/// </summary>
[Serializable]
public class IKMgrData
{

    /// <summary>
    /// Number of passes TransratePoint makes over the whole chain per call. Each pass starts again
    /// from the same goal, so the chain can settle closer to it. The debug colour j/4f goes from 0
    /// on the first pass to 1 on the fifth.
    /// </summary>
    const int m_CorrectNum = 5;
    /// <summary>
    /// IKタイプ
    /// </summary>
    public enum IKAttachType
    {
        //追従
        Point,
        //回転制御
        Rotate,
        //新規追従
        NewPoint,
    }

    //IKをかけるボーンの始点
    [SerializeField] private Transform m_KinematicTgt;

    //IKをかけるボーンのリスト
    [SerializeField] private List<Transform> m_KinematicList = new List<Transform>();

    //アタッチポイントへの追従IK
    [SerializeField] private IKParam m_PointIK = new IKParam(IKAttachType.NewPoint);

    //アタッチポイントの回転を見るIK
    [SerializeField] private IKParam m_RotateIK = new IKParam(IKAttachType.Rotate);

    /// <summary>
    /// Not serialized, so it is built fresh per instance. IkCmoInit must give it the first three
    /// chain bones before Point-type IK calls Porc.
    /// </summary>
    private TBody.IKCMO m_IKCmo = new TBody.IKCMO();
    /// <summary>
    /// Null until CreateAttachPointObj runs. While it is set, TransratePoint moves the goal to
    /// allow for where this attach point sits off the start bone's axis.
    /// </summary>
    private AttachPointIKData m_AttachPointData;


    /// <summary>
    /// 始点になるIKをかけるボーン
    /// </summary>
    public Transform KinematicTgt { get { return m_KinematicTgt; } }

    /// <summary>
    /// 追従IKのパラメータ
    /// </summary>
    public IKParam PointIK { get { return m_PointIK; } }

    /// <summary>
    /// The Rotate pass sets the start bone's world rotation outright, and IKExec runs it after
    /// PointIK.
    /// </summary>
    public IKParam RotateIK { get { return m_RotateIK; } }

    public TBody.IKCMO IKCmo { get { return m_IKCmo; } }


    /// <summary>
    /// いずれかのIKが実行されているか
    /// </summary>
    public bool IsIkExec { get { return PointIK.IsIKExec || RotateIK.IsIKExec; } }
    /// <summary>
    /// IKCMO(独自IK計算)によるIK計算を行う
    /// </summary>
    /// <param name="tgt">IKのターゲット</param>
    /// <param name="vechand_offset">IKターゲットの角度</param>
    void IkCmoPorc(Vector3 tgt, Vector3 vechand_offset)
    {
        // Porc takes three bones, so a shorter chain is skipped without any message.
        if (m_KinematicList.Count < 3) { return; }
        // Porc is called three times in a row with the same arguments, passing entries 2, 1 and 0,
        // which run from the farthest ancestor down to the start bone.
        for (int i = 0; i < 3; i++)
        {
            IKCmo.Porc(m_KinematicList[2], m_KinematicList[1], m_KinematicList[0], tgt, vechand_offset);
        }
    }
    /// <summary>
    /// IKを使用し、コリジョンのアタッチポイントをターゲットの座標へ移動させる関数
    /// </summary>
    /// <param name="tgt_pos">ターゲットの座標</param>
    /// <param name="tgt_rot">ターゲットの角度</param>
    /// <param name="tgt_offset">座標オフセット値</param>
    void TransratePoint(Vector3 tgt_pos, Quaternion tgt_rot, Vector3 tgt_offset)
    {
        // The offset is in the target's local frame. For example, an offset of (0,0,0.1) on a
        // target turned 90° about Y puts the goal 0.1 along world +X from tgt_pos.
        var target_pos = tgt_pos + (tgt_rot * tgt_offset);
        Debug.DrawLine(tgt_pos, target_pos, Color.white);//アタッチ:終点
        // Each pass walks up from index 1. If bone i has a parent, it first works out where i's
        // child would land if i alone turned toward the goal. It then shifts i's position by the
        // gap left over, giving p_next_pos. The parent is turned toward p_next_pos, and only then
        // is bone i turned so its child points at the goal from its new place.
        for (int j = 0; j < m_CorrectNum; j++)
        {
            //目標座標
            var put_nextpos = target_pos;

            //アタッチ追従処理
            if (m_AttachPointData != null)
            {
                //元からある剛体のアタッチまでの法線
                Vector3 original_normal = (KinematicTgt.position - KinematicTgt.parent.position).normalized;

                //アタッチポイントの座標を元からある剛体の法線上へ平行移動させる
                float dot = Vector3.Dot(m_AttachPointData.AttachTrans.position - KinematicTgt.position, original_normal);
                // This adds the attach point's sideways offset from the start bone's axis,
                // reversed. If the attach point sits 0.1 to the right of that axis, the goal moves
                // 0.1 to the left.
                put_nextpos += KinematicTgt.position + original_normal * dot - m_AttachPointData.AttachTrans.position;
            }

            //弱いところから回す
            for (int i = 1; i < m_KinematicList.Count; i++)
            {
                // 次のボーンがいるか（親側がいるか）
                var is_next_joint = i + 1 < m_KinematicList.Count;

                //回転後の座標情報格納用（親側の関節座標）
                var p_next_pos = Vector3.zero;

                //自分の親がいれば挙動を変える
                if (is_next_joint)
                {
                    //親関節から前関節へ向かうベクトルを、前関節から目標座標へ向かうベクトルで回転させ、元の座標へ戻す(回転変換)
                    var p_to_rotate = Quaternion.FromToRotation(m_KinematicList[i - 1].position - m_KinematicList[i].position,
                        put_nextpos - m_KinematicList[i].position) * m_KinematicList[i].rotation;

                    //子のローカル座標を基本座標とした時の親の座標を逆変換で出す
                    var inv_local_pos = m_KinematicList[i].InverseTransformPoint(m_KinematicList[i - 1].position);

                    //回転処理直後の親関節座標
                    var p_baseofpos = m_KinematicList[i].position + p_to_rotate * inv_local_pos;

                    //回転処理で発生した差分をターゲット座標へ適用させる
                    p_next_pos = m_KinematicList[i].position + (put_nextpos - p_baseofpos);

                    //親関節の回転
                    m_KinematicList[i + 1].rotation = Quaternion.FromToRotation(m_KinematicList[i].position - m_KinematicList[i + 1].position,
                        p_next_pos - m_KinematicList[i + 1].position) * m_KinematicList[i + 1].rotation;

                }
                //現関節から前関節へ向かうベクトルを、現関節から目標座標へ向かうベクトルで回転させ、元の座標へ戻す(回転変換)
                m_KinematicList[i].rotation = Quaternion.FromToRotation(m_KinematicList[i - 1].position - m_KinematicList[i].position,
                    put_nextpos - m_KinematicList[i].position) * m_KinematicList[i].rotation;

                //親がいれば自身の座標を参照渡しー
                if (is_next_joint)
                {
                    // The next bone up aims for the spot bone i needs to reach so its child lands
                    // on the goal. In this way the correction passes up the chain one joint at a
                    // time.
                    put_nextpos = p_next_pos;
                }
            }
            // Draws the chain after every pass, red on the first and shading toward yellow by the
            // last.
            for (int i = m_KinematicList.Count - 1; i > 0; i--)//IK
            {
                Debug.DrawLine(m_KinematicList[i].position, m_KinematicList[i - 1].position, Color.Lerp(Color.red, Color.yellow, j / 4f));
            }
            //IKの大元と終点
            if (m_AttachPointData != null) { Debug.DrawLine(KinematicTgt.position, m_AttachPointData.AttachTrans.position, Color.Lerp(Color.red, Color.yellow, j / 4f)); }                                                                                                           //IKの大元と終点
        }
    }
    /// <summary>
    /// Uses the target's world position and rotation as the goal frame.
    /// </summary>
    void TransratePoint(Transform tgt, Vector3 tgt_offset)
    {
        TransratePoint(tgt.position, tgt.rotation, tgt_offset);
    }
    /// <summary>
    /// 指定したDirectionにIKをかける
    /// </summary>
    /// <param name="tgt_rot"></param>
    /// <param name="tgt_offset"></param>
    void ConstraintRot(Quaternion tgt_rot, Vector3 tgt_offset)
    {
        //回転情報適用
        KinematicTgt.rotation = tgt_rot * Quaternion.Euler(tgt_offset);
    }
    /// <summary>
    /// A Transform target wins over an attach name. A named attach point is read from the target
    /// maid's body, and with neither set the IK is switched off.
    /// </summary>
    void ApplyIKSetting(IKParam data, List<TBodySkin> goSlot)
    {
        // This stays true unless a branch below clears it. The early return for an empty slot
        // leaves it true.
        data.IsIKExec = true;//IKを実行する

        if (data.Target != null)
        {
            Vector3 original_pos = data.Target.position;//現在の座標情報取得
            Quaternion original_dir = data.Target.rotation;//現在の角度情報取得

            // TgtOffset means something different per type: Point passes it to Porc as its second
            // argument, NewPoint uses it as a local position offset, and Rotate uses it as Euler
            // angles in degrees.
            switch (data.MyType)
            {
                //追従
                case IKAttachType.Point:
                    Debug.DrawLine(original_pos, original_pos + original_dir * Vector3.forward * 0.2f, Color.cyan);//終点
                    // The target's rotation is only drawn here; Porc gets the position and the
                    // offset.
                    IkCmoPorc(original_pos, data.TgtOffset);
                    break;
                //移動と回転を含むIKを行う
                case IKAttachType.NewPoint:
                    TransratePoint(data.Target, data.TgtOffset);//値を適用する
                    break;
                //回転制御
                case IKAttachType.Rotate:
                    ConstraintRot(original_dir, data.TgtOffset);//回転座標を指定する
                    break;
            }
        }
        else if (data.Tgt_AttachName != string.Empty)
        {
            // The attach point is read from TgtMaid.body0.goSlot. Tgt_AttachSlot defaults to -1
            // and has to be set before an attach name is given, or the indexing fails.
            if (data.TgtMaid != null && data.TgtMaid.body0 != null)
            {
                // The target has no item in that slot: nothing to follow this frame.
                if (data.TgtMaid.body0.goSlot[data.Tgt_AttachSlot].morph == null) { return; }
                //ターゲットのアタッチポイントの値を参照
                Quaternion handRotation; Vector3 handPosition, handScale;
                // The scale value from the attach point is not used.
                data.TgtMaid.body0.goSlot[data.Tgt_AttachSlot].morph.GetAttachPoint(data.Tgt_AttachName, out handPosition, out handRotation, out handScale, false);

                switch (data.MyType)
                {
                    case IKAttachType.Point://追従
                        Debug.DrawLine(handPosition, handPosition + handRotation * Vector3.forward * 0.2f, Color.blue);//有効
                        IkCmoPorc(handPosition, data.TgtOffset); //マニピュ用ターゲット
                        break;
                    case IKAttachType.NewPoint:
                        // Unity's bool test treats a destroyed AxisTgt as absent. When it is
                        // present, the offset is turned by its rotation rather than by the attach
                        // point's.
                        if (data.AxisTgt)
                        {
                            handRotation = data.AxisTgt.rotation;
                        }
                        TransratePoint(handPosition, handRotation, data.TgtOffset);//値を適用する
                        break;
                    case IKAttachType.Rotate://回転制御
                        ConstraintRot(handRotation, data.TgtOffset);//回転座標を指定する
                        break;

                }
            }
            else
            {
                // Once the name is cleared, later calls fall to the final else and keep IK off
                // until a Target or a new name is set.
                data.IsIKExec = false;//IKを止める
                data.Tgt_AttachName = string.Empty;//ターゲットのアタッチ情報を消す
            }
        }
        else
        {
            data.IsIKExec = false;//ターゲットがなければIKを止める
        }
    }

    /// <summary>
    /// IKManager側にボーンの始点を追加する
    /// </summary>
    /// <param name="tgt">ボーンの始点</param>
    /// <param name="weight">IKをかけるボーンの長さ(デフォルトは3本)</param>
    public void SetKinematicTgt(Transform tgt, int weight = 3)
    {
        // Replaces any earlier chain completely.
        m_KinematicTgt = tgt;
        m_KinematicList.Clear();

        int oya_no = 0;//親のボーン数え上げ用レイヤー
        var obj = tgt;//次に追加する対象となるオブジェクト
        // With weight 3 on a hand whose parents are forearm, upper arm and shoulder, the list
        // becomes hand, forearm, upper arm. The warning also fires if the last added bone has no
        // parent, even when the list is full. A weight of 0 leaves the list empty.
        while (oya_no != weight)//チェック対象のレイヤーが指定の数字に到達するまで回る
        {
            m_KinematicList.Add(obj);//IKをかけるボーンのリストに追加する

            var hand_oya = obj.parent;//数字を追加する前に次のボーンへの参照を持っておく
            if (!hand_oya)
            {
                Debug.LogWarningFormat("IKのウェイトが大きすぎます：{0}", weight);
                break;
            }
            obj = hand_oya;//次のボーンへ入れ替え

            //ループのカウントを進める
            oya_no++;
        }
    }

    /// <summary>
    /// Call after SetKinematicTgt. It needs at least three bones and passes them farthest first, in
    /// the same order IkCmoPorc uses.
    /// </summary>
    public void IkCmoInit(TBody body)
    {
        if (m_KinematicList.Count < 3) { return; }
        IKCmo.Init(m_KinematicList[2], m_KinematicList[1], m_KinematicList[0], body);
    }

    /// <summary>
    /// Any type other than Rotate, Point and NewPoint alike, maps to PointIK.
    /// </summary>
    public IKParam GetIKParam(IKAttachType attach_type)
    {
        if (attach_type == IKAttachType.Rotate) { return RotateIK; }
        return PointIK;//追従
    }

    //--------------------外部公開パブリック関数------------------------

    /// <summary>
    /// IKマネージャの動作
    /// </summary>
    public void IKExec(List<TBodySkin> goSlot)
    {
        // The point pass runs first, so the Rotate pass has the final say on the start bone's
        // rotation in the same frame.
        ApplyIKSetting(PointIK, goSlot);

        ApplyIKSetting(RotateIK, goSlot);
        // Draws the chain in cyan only when the Rotate pass alone is running.
        if (IsIkExec && !PointIK.IsIKExec)
        {
            for (int i = m_KinematicList.Count - 1; i > 0; i--)//IK
            {
                Debug.DrawLine(m_KinematicList[i].position, m_KinematicList[i - 1].position, Color.cyan);
            }
            //IKの大元と終点
            if (m_AttachPointData != null) { Debug.DrawLine(KinematicTgt.position, m_AttachPointData.AttachTrans.position, Color.cyan); }                                                                                                           //IKの大元と終点
        }
    }

    /// <summary>
    /// 新規アタッチポイント
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public Transform CreateAttachPointObj(string obj_name, Transform parent, TBody body, string slot_name, string attach_name)
    {
        // Holds a single attach point. A later call returns the existing object and ignores its
        // arguments, unless that object was destroyed, in which case new data replaces it.
        if (m_AttachPointData != null && m_AttachPointData.AttachTrans) { return m_AttachPointData.AttachTrans; }
        GameObject result = new GameObject(obj_name);
        // Passing false keeps a zero local position and identity local rotation under the parent
        // until SyncAttachPoint moves the object.
        result.transform.SetParent(parent, false);
        m_AttachPointData = new AttachPointIKData();
        m_AttachPointData.AttachTrans = result.transform;
        m_AttachPointData.Tbody = body;
        m_AttachPointData.AttachName = attach_name;
        m_AttachPointData.SlotName = slot_name;
        return result.transform;
    }

    /// <summary>
    /// 作成したアタッチポイントを同期する
    /// </summary>
    public void SyncAttachPoint()
    {
        if (m_AttachPointData == null || !m_AttachPointData.AttachTrans) { return; }

        Quaternion rotation; Vector3 position, scale;
        // A slot name that GetSlotNo cannot resolve lands outside this range and only logs an
        // error.
        int slot_no = m_AttachPointData.Tbody.GetSlotNo(m_AttachPointData.SlotName);
        if (slot_no < 0 || slot_no >= m_AttachPointData.Tbody.goSlot.Count)
        {
            Debug.LogErrorFormat("スロット{0}は存在しません", m_AttachPointData.SlotName);
            return;
        }
        // Position and rotation go to world-space properties, while scale goes to localScale.
        m_AttachPointData.Tbody.goSlot[slot_no].morph.GetAttachPoint(m_AttachPointData.AttachName, out position, out rotation, out scale, false);
        m_AttachPointData.AttachTrans.position = position;
        m_AttachPointData.AttachTrans.rotation = rotation;
        m_AttachPointData.AttachTrans.localScale = scale;
    }

    /// <summary>
    /// Settings and run state for one pass; every field is public and serialized by Unity.
    /// </summary>
    [Serializable]
    public class IKParam
    {
        //ターゲット
        public Transform Target;

        //ターゲットからの座標オフセット
        public Vector3 TgtOffset;

        //アタッチポイント情報を持つメイド
        public Maid TgtMaid;

        //ターゲットにアタッチポイントの軸が設定されているか(Rotate専用)
        public bool IsTgtAxis;

        //IK実行状態か
        public bool IsIKExec;

        //ターゲットの方角を回転軸する場合に使う
        public Transform AxisTgt;

        //ターゲットのアタッチスロット番号(メイド)
        public int Tgt_AttachSlot = -1;

        //ターゲットのアタッチポイント(メイド)
        public string Tgt_AttachName = string.Empty;

        /// <summary>
        /// IK指定
        /// </summary>
        /// <param name="type"></param>
        public IKParam(IKAttachType type)
        {
            // The type is fixed here, and ChangePointType is the only member that alters it
            // afterwards.
            MyType = type;
        }

        /// <summary>
        /// 形勢するIKタイプ
        /// </summary>
        public IKAttachType MyType { get; private set; }

        /// <summary>
        /// アタッチポイントのタイプを変える(IKAttach.Point/NewPointのみ
        /// </summary>
        /// <param name="type"></param>
        public void ChangePointType(IKAttachType type)
        {
            // A parameter that is already Rotate ignores the call; any other parameter takes
            // whatever type is passed.
            if (MyType == IKAttachType.Rotate) { return; }
            MyType = type;
        }

        /// <summary>
        /// アタッチポイント系の挙動をしているか
        /// </summary>
        public bool IsPointAttach
        {
            // True for both Point and NewPoint.
            get { return MyType != IKAttachType.Rotate; }
        }

    }

    /// <summary>
    /// 作成するアタッチポイント
    /// </summary>
    class AttachPointIKData
    {
        /// <summary>
        /// AttachTrans is the object made by CreateAttachPointObj. Tbody, SlotName and AttachName
        /// name the body slot attach point that SyncAttachPoint copies onto it.
        /// </summary>
        public Transform AttachTrans;
        public TBody Tbody;
        public string SlotName = string.Empty;
        public string AttachName = string.Empty;
    }

}
