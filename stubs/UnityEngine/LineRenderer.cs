// Stands in for the Unity engine's LineRenderer (points and widths; nothing is drawn).
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		[SerializeField]
		private Vector3[] m_Positions = new Vector3[0];

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { System.Array.Resize(ref m_Positions, value); }
		}

		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}

		public void SetPositions(Vector3[] positions)
		{
			m_Positions = (Vector3[])positions.Clone();
		}

		public int GetPositions(Vector3[] positions)
		{
			int n = System.Math.Min(positions.Length, m_Positions.Length);
			System.Array.Copy(m_Positions, positions, n);
			return n;
		}
	}
}
