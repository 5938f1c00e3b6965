// Stands in for the Unity engine's RenderTexture (size and format only: nothing is rendered into it).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Shadowmap = 3,
		RGB565 = 4,
		ARGB4444 = 5,
		ARGB1555 = 6,
		Default = 7,
		ARGBFloat = 11,
		RHalf = 15,
		R8 = 16
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1,
		sRGB = 2
	}

	public class RenderTexture : Texture
	{
		private static RenderTexture s_Active;
		private static readonly List<RenderTexture> s_TemporaryFree = new List<RenderTexture>();

		private bool m_Created;

		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
			antiAliasing = 1;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
			: this(width, height, depth, format)
		{
		}

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; }

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public void Release()
		{
			m_Created = false;
		}

		public bool IsCreated()
		{
			return m_Created;
		}

		public void DiscardContents()
		{
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		// Reuses a released temporary of the same description, as the engine's pool does.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_TemporaryFree.Count; i++)
			{
				RenderTexture rt = s_TemporaryFree[i];
				if (rt != null && rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
				{
					s_TemporaryFree.RemoveAt(i);
					return rt;
				}
			}
			RenderTexture created = new RenderTexture(width, height, depthBuffer, format);
			created.Create();
			return created;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			return GetTemporary(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_TemporaryFree.Contains(temp))
				s_TemporaryFree.Add(temp);
		}

		internal static void ResetStatics()
		{
			s_Active = null;
			s_TemporaryFree.Clear();
		}
	}
}
