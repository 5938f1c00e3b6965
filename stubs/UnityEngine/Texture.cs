// Stands in for the Unity engine's Texture (size, name and sampling settings; no GPU side).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }

		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }

		public Vector2 texelSize
		{
			get { return new Vector2(1f / width, 1f / height); }
		}
	}
}
