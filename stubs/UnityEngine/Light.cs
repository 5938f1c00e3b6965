// Stands in for the Unity engine's Light (settings only; nothing is lit).
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2
	}

	public sealed class Light : Behaviour
	{
		[SerializeField]
		private LightType m_Type = LightType.Point;
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private float m_Intensity = 1f;
		[SerializeField]
		private float m_Range = 10f;
		[SerializeField]
		private float m_SpotAngle = 30f;
		[SerializeField]
		private LightShadows m_Shadows = LightShadows.None;
		[SerializeField]
		private float m_ShadowStrength = 1f;
		[SerializeField]
		private float m_ShadowBias = 0.05f;
		[SerializeField]
		private float m_ShadowNormalBias = 0.4f;
		[SerializeField]
		private int m_CullingMask = -1;

		public LightType type { get { return m_Type; } set { m_Type = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
		public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
		public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
		public float shadowBias { get { return m_ShadowBias; } set { m_ShadowBias = value; } }
		public float shadowNormalBias { get { return m_ShadowNormalBias; } set { m_ShadowNormalBias = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float bounceIntensity { get; set; } = 1f;
		public LightRenderMode renderMode { get; set; }
	}
}
