// Stands in for the Unity engine's Collider and BoxCollider (state only; no physics).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}
}
