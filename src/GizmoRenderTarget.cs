#if !UNITY_4_3
using UnityEngine.Rendering;
#endif
using UnityEngine;
using RootMotion.FinalIK;

public class GizmoRenderTarget : GizmoRender {
    public Transform target_trans;
    private Transform backup_trans_;
    private RotationLimit rotate_limit_;

    public GizmoRenderTarget()
    {
    }

    public void OnEnable() {
        if(this.backup_trans_ == null){
            return;
        }
        this.rotate_limit_ = null;
        if(this.target_trans != null){
            this.rotate_limit_ = GetLimitComponent();
        }
    }
    private RotationLimit GetLimitComponent()
    {
        if(target_trans == null){
            return null;
        }
        return target_trans.gameObject.GetComponent<RotationLimit>();
    }

    public void Update() {
        if(this.backup_trans_ != this.target_trans){
            this.backup_trans_ = this.target_trans;
            this.rotate_limit_ = null;
            if(this.target_trans != null){
                this.rotate_limit_ = GetLimitComponent();
            }
        }

        if(target_trans != null) {
            transform.position = target_trans.position;
            transform.rotation = target_trans.rotation;
        }
    }

    public override void OnDragEnd() {
        
    }

    public override void OnRenderObject() {
        var backup = transform.rotation;
        // 現在値反映.
        base.OnRenderObject();

        if (target_trans != null && backup != transform.rotation) {
            if(this.rotate_limit_ != null){
                 bool applied;
                // The dragged rotation is put on the bone first, so the limit checks the new one.
                target_trans.rotation = transform.rotation;
                backup = rotate_limit_.GetLimitedLocalRotation(target_trans.localRotation, out applied);
                if(applied){
                    target_trans.localRotation = backup;
                    transform.rotation = target_trans.rotation;
                }else{
                    target_trans.rotation = transform.rotation;
                }
            }else{
                target_trans.rotation = transform.rotation;
            }

        }
    }

}
