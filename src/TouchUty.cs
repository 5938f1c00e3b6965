/*
 * Wraps Unity touch input by index. It returns the phase, the screen or world position, and the
 * finger id, with fallbacks when fewer touches exist.
 */
using UnityEngine;

static public class TouchUty
{
    /// <summary>
    /// Began through Canceled take the values 0 to 4, the same order as TouchPhase, so the cast
    /// below holds. None uses 99 to mean there is no touch.
    /// </summary>
    public enum TouchInfo : int
    {
        None = 99,
        Began = 0,
        Moved,
        Stationary,
        Ended,
        Canceled,
    };

    /// <summary>
    /// A shared buffer that is reused on each call; its z stays 0.
    /// </summary>
    static Vector3 TouchPosition = Vector3.zero;

    static public TouchInfo GetTouch(int index = 0)
    {
        if (Input.touchCount > index)
        {
            var phase = (TouchInfo)Input.GetTouch(index).phase;

            //タッチ座標の移動を書けると、Stationaryになっちゃう(タップ検知する時はムーブを弾いてあげるために
            //これ取り出しているけど、移動しなかった場合はStationaryを指定してあげる
            if (phase == TouchInfo.Moved && Mathf.Abs(Input.GetAxis("Mouse X")) < 0.05f && Mathf.Abs(Input.GetAxis("Mouse Y")) < 0.05f)
            {
                // A move where both mouse axes are under 0.05 is reported as Stationary, so small
                // jitter still counts as a tap.
                phase = TouchInfo.Stationary;
            }
            return phase;
        }
        return TouchInfo.None;
    }

    static public Vector3 GetTouchPosition(int index = 0)
    {
        if (Input.touchCount > index)
        {
            var touch = Input.GetTouch(index);
            TouchPosition.x = touch.position.x;
            TouchPosition.y = touch.position.y;
            return TouchPosition;
        }
        // With no touch at that index, the result is the origin.
        return Vector3.zero;
    }

    static public Vector3 GetTouchWorldPosition(Camera camera)
    {
        // This uses touch 0 with z = 0, so the point lies at zero distance from the camera.
        return camera.ScreenToWorldPoint(GetTouchPosition());
    }

    static public int GetFingerID(int index = 0)
    {
        if (Input.touchCount > index)
        {
            return Input.GetTouch(index).fingerId;
        }
        // -1 means there is no touch at that index.
        return -1;
    }
    static public int TouchCount()
    {
        return Input.touchCount;
    }
}
