// Stands in for the Unity engine's MeshFilter.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;
		private bool m_Instanced;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				m_Instanced = false;
			}
		}

		// This filter's own copy of the mesh, made on first use, as the engine does.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
					m_Instanced = true;
				}
				else if (!m_Instanced)
				{
					Mesh copy = Instantiate(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Instanced = true;
			}
		}
	}
}
