/*
 * Keeps an orthographic camera fitted to a mesh. On start and on each late update it compares the
 * mesh's X and Z scale with the cached size, and when they differ it resets the camera's
 * half-height.
 */
using UnityEngine;

public class PixelPerfect : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer TargetMesh;

    private Camera my_camera_;
    private Vector2 render_size_;

    private void Awake()
    {
        my_camera_ = GetComponent<Camera>();
        NDebug.AssertNull(TargetMesh != null && my_camera_ != null);
    }

    private void Start()
    {
        // カメラを正矩形にする
        my_camera_.orthographic = true;

        UpdateTargetSize();
    }

    private void LateUpdate()
    {
        UpdateTargetSize();
    }

    /// <summary>
    /// 映すオブジェクトのサイズが変わったか確認する
    /// サイズが変更されていた場合は、渡されたレンダリングするやつのサイズを変更する
    /// </summary>
    private void UpdateTargetSize()
    {
        var mesh_scale = TargetMesh.transform.localScale;
        if (render_size_.x != mesh_scale.x ||
           render_size_.y != mesh_scale.z)
        {
            render_size_.x = mesh_scale.x;
            render_size_.y = mesh_scale.z;
            // Orthographic size is half the view height, so a mesh Z scale of 4 gives a size of 2.
            my_camera_.orthographicSize = render_size_.y / 2.0f;
        }
    }
}
