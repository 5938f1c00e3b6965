/// <summary>
/// Reads device motion through Unity's Input API, turning the gyroscope on at first use wherever it
/// reads gyro data.
/// </summary>
public static class MobileSensor
{

    /// <summary>
    /// 垂直基準とした端末姿勢を返します。
    /// </summary>
    public static UnityEngine.Quaternion VerticalGyroRot()
    {
        if ( UnityEngine.Input.gyro.enabled == false )
            UnityEngine.Input.gyro.enabled = true;
        UnityEngine.Quaternion _gyroRot = UnityEngine.Input.gyro.attitude;
        // Rotating the gyro attitude by -90 degrees about X re-bases it so an upright device
        // serves as the reference.
        UnityEngine.Quaternion _rot = UnityEngine.Quaternion.AngleAxis( -90, UnityEngine.Vector3.right );
        return _rot * _gyroRot;
    }

    public static UnityEngine.Vector3 GyroAcceleration()
    {
        if ( UnityEngine.Input.gyro.enabled == false )
            UnityEngine.Input.gyro.enabled = true;
        return UnityEngine.Input.gyro.userAcceleration;
    }
    public static UnityEngine.Vector3 Acceleration()
    {
        return UnityEngine.Input.acceleration;
    }
    public static UnityEngine.Vector3 RotationRateUnbiased()
    {
        if ( UnityEngine.Input.gyro.enabled == false )
            UnityEngine.Input.gyro.enabled = true;

        var _rot = UnityEngine.Input.gyro.rotationRateUnbiased;
        // Components under 0.001 in magnitude are zeroed as noise; for example (0.0005, -0.002, 0)
        // becomes (0, -0.002, 0).
        _rot.x = ( 0.001f <= UnityEngine.Mathf.Abs( _rot.x ) ) ? _rot.x : 0f;
        _rot.y = ( 0.001f <= UnityEngine.Mathf.Abs( _rot.y ) ) ? _rot.y : 0f;
        _rot.z = ( 0.001f <= UnityEngine.Mathf.Abs( _rot.z ) ) ? _rot.z : 0f;
        return _rot;
    }
}
