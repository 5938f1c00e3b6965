// Stands in for the Unity engine's Light (settings only; nothing is lit).
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private float m_Intensity = 1f;
		[SerializeField]
		private float m_ShadowStrength = 1f;
		[SerializeField]
		private float m_ShadowBias = 0.05f;

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
		public float shadowBias { get { return m_ShadowBias; } set { m_ShadowBias = value; } }
	}
}
