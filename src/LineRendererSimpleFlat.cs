using UnityEngine;

public class LineRendererSimpleFlat : MonoBehaviour
{
	private MeshFilter m_filter = null;
	private MeshRenderer m_render = null;
	
	private Vector3[] m_vVert = null;

	void Start()
	{
		m_filter = gameObject.AddComponent<MeshFilter>();
		m_render = gameObject.AddComponent<MeshRenderer>();
	}

	public void SetVertexCount(int f_nCount)
	{
		Mesh msh = new Mesh();

		// For f_nCount 4 this makes 10 vertices and 8 triangles (24 indices). Start must have run first,
		// or m_filter is still null.
		m_vVert = new Vector3[f_nCount*2+2];		
		msh.vertices = m_vVert;
		msh.uv = new Vector2[m_vVert.Length];
		msh.triangles = new int[f_nCount*2*3];

		msh.RecalculateNormals();
		msh.RecalculateBounds();
		m_filter.sharedMesh = msh;
	}

	void Update()
	{
	}
}
