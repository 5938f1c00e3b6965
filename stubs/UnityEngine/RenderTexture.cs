// Stands in for the Unity engine's RenderTexture (size and format only: nothing is rendered into it).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		Default = 7
	}

	public class RenderTexture : Texture
	{
		private static RenderTexture s_Active;

		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			antiAliasing = 1;
		}

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		public int antiAliasing { get; set; }
		public bool isPowerOfTwo { get; set; }

		internal static void ResetStatics()
		{
			s_Active = null;
		}
	}
}
