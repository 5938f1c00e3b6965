/*
 * On Awake, gives each listed MeshRenderer's material the render queue stored beside it, skipping
 * null entries, renderers or materials; a null or empty list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RenderData
{
	public MeshRenderer Mesh;
	public int RenderQueue;
}

public class BGRenderSetting : MonoBehaviour
{
	public List<RenderData> RenderDataList;

	public void Awake()
	{
		if (RenderDataList == null || RenderDataList.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < RenderDataList.Count; i++)
		{
			RenderData targetData = RenderDataList[i];

			if (targetData == null || targetData.Mesh == null || targetData.Mesh.material == null)
			{
				continue;
			}
			// Reading Renderer.material gives this renderer its own material copy, so other
			// renderers sharing the asset keep their queue.
			targetData.Mesh.material.renderQueue = targetData.RenderQueue;
		}
	}
}
