/*
 * At start, puts this object's MeshRenderer material into the configured render queue, and skips
 * objects without a MeshRenderer.
 */
using UnityEngine;

public class RenderQueueChange : MonoBehaviour
{
    public int m_RenderQueue = 4000;

    private void Start()
    {
        // 開始時に一回だけ描画順を変える
        MeshRenderer mesh_render = GetComponent<MeshRenderer>();
        if (mesh_render != null)
        {
            mesh_render.material.renderQueue = m_RenderQueue;
        }
    }
}
