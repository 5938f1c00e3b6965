// Stands in for the Unity engine's SkinnedMeshRenderer (bones, blend shape weights and a CPU bake).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField]
		private Mesh m_Mesh;
		[SerializeField]
		private Transform[] m_Bones = new Transform[0];
		[SerializeField]
		private Transform m_RootBone;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Transform[] bones
		{
			get { return (Transform[])m_Bones.Clone(); }
			set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		}

		public Transform rootBone
		{
			get { return m_RootBone; }
			set { m_RootBone = value; }
		}
	}
}
