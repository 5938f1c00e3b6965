/*
 * Turns device gyro rotation into camera rotation for the target passed to Init. Each frame,
 * unless sensors are off or the rate is below GYRO_ROT_BORDER, it combines the base rotation from
 * Init with the sensor's vertical rotation. The main camera's head is then driven through orbit
 * angles, and any other target gets the rotation directly with roll removed.
 */
using UnityEngine;

public class GyroCamMove : MonoBehaviour {
    const float GYRO_ROT_BORDER = 0.0175f; //(1 / 57)程度に調整

    Transform m_TgtCamera = null;
    Quaternion m_BaseRot;
    bool m_DoInit = false;
    bool m_IsMainCam = false;

    public Transform tgtCamera { get { return m_TgtCamera; } }
    public Quaternion baseRot { get { return m_BaseRot; } }

    /// <summary>
    /// Update does nothing until this runs; later device rotation is applied relative to the
    /// target's rotation at this call.
    /// </summary>
    public void Init(Transform target) {
        m_DoInit = true;
        m_TgtCamera = target;
        m_IsMainCam = (target == GameMain.Instance.MainCamera.GetRealHeadTransform());
        m_BaseRot = m_TgtCamera.rotation;
    }

    void Update() {
        if(m_TgtCamera == null
            || !m_DoInit
            || !MobileConfigData.config.useSensor)
            return;

        //一定の角度以下の量の変化は無かったことに
        if(MobileSensor.RotationRateUnbiased().magnitude < GYRO_ROT_BORDER)
            return;

        var tgtRot = m_TgtCamera.eulerAngles;

        //端末角度に合わせて回転
        var bRot = m_BaseRot
            * MobileSensor.VerticalGyroRot();

        if(m_IsMainCam) {
            CameraMain mainCam = GameMain.Instance.MainCamera;
            //view対象を中心に回転じゃないと
            //注視可能範囲になる度に外した方向が中心になっちゃう
            Vector3 newVec = bRot * Vector3.back;
            // For identity rotation, newVec is (0, 0, -1), giving a view angle of -90 and a pitch
            // of 0; pitch is clamped to 0..45 degrees.
            float viewAngle = Mathf.Atan2(newVec.z, newVec.x) * Mathf.Rad2Deg;
            float pitchAngle = Mathf.Clamp(Mathf.Atan2(newVec.y,
                                                Mathf.Abs(newVec.z)) * Mathf.Rad2Deg,
                                                0f,
                                                45f);
            mainCam.SetAroundAngle(new Vector2(viewAngle, pitchAngle));
        } else {
            Vector3 rot = bRot.eulerAngles;
            rot.z = 0;
            bRot.eulerAngles = rot;
            m_TgtCamera.rotation = bRot;

            //上方向への限界突破防止
            if(m_TgtCamera.forward.y > Mathf.Sin(10f * Mathf.Deg2Rad)) {
                tgtRot.y = m_TgtCamera.eulerAngles.y;
                tgtRot.z = m_TgtCamera.eulerAngles.z;
                m_TgtCamera.eulerAngles = tgtRot;
            }
        }
    }
}
