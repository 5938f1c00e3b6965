// Stands in for the Unity engine's Texture (size, name and sampling settings; no GPU side).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Clamp = 1
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }

		public TextureWrapMode wrapMode { get; set; }
	}
}
