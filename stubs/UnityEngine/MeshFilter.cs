// Stands in for the Unity engine's MeshFilter.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
			}
		}
	}
}
