/*
 * Each frame, moves this object along one axis so it sits on the chosen screen edge. It uses the
 * camera under the UIRoot and keeps the other axis as it was.
 */
using UnityEngine;

public class WFScreenAnchor : MonoBehaviour
{
    public enum Tracking
    {
        Right,
        Left,
        Top,
        Bottom,
    }

    public UIRoot root;

    [SerializeField]
    private Tracking Tracking_;

    Camera camera_ = null;

    void Awake()
    {
        NDebug.Assert(root != null, "UIRootがnullです");
        // Found once in Awake; root must be set in the inspector.
        camera_ = root.transform.GetComponentInChildren<Camera>();
    }

    void Update()
    {
        var screen_pos = Vector3.zero;
        if (tracking == Tracking.Right)
        {
            // Only one coordinate is set, and the others stay 0; for example Right on a 1280-wide
            // screen gives (1280, 0, 0).
            screen_pos.x = Screen.width;
        }
        else if (tracking == Tracking.Left)
        {
            screen_pos.x = 0.0f;
        }
        else if (tracking == Tracking.Top)
        {
            screen_pos.y = Screen.height;
        }
        else if (tracking == Tracking.Bottom)
        {
            screen_pos.y = 0.0f;
        }
		var world_pos = camera_.ScreenToWorldPoint(screen_pos);
        // The point is turned into parent space, because localPosition is set next.
        var screen_local_pos = transform.parent.InverseTransformPoint(world_pos);
        if (tracking == Tracking.Right || tracking == Tracking.Left)
        {
            // Only x follows the edge; y is kept and z is forced to 0.
            transform.localPosition = new Vector3(screen_local_pos.x, transform.localPosition.y, 0.0f);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, screen_local_pos.y, 0.0f);
        }
    }

    public Tracking tracking
    {
        get { return Tracking_; }
    }
}
