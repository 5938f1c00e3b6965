// Stands in for the Unity engine's WebCamTexture (a device: the host lists cameras; frames stay blank).
namespace UnityEngine
{
	public struct WebCamDevice
	{
		public string name { get; set; }
		public bool isFrontFacing { get; set; }
	}

	public class WebCamTexture : Texture
	{
		private static readonly WebCamDevice[] s_DefaultDevices = new WebCamDevice[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true } };

		// The cameras the host offers; one front camera unless it sets others.
		public static WebCamDevice[] devices { get; set; } = s_DefaultDevices;

		internal static void ResetStatics()
		{
			devices = s_DefaultDevices;
		}

		private bool m_IsPlaying;
		private Color32[] m_Pixels;

		public WebCamTexture()
			: this("", 640, 480, 30)
		{
		}

		public WebCamTexture(string deviceName)
			: this(deviceName, 640, 480, 30)
		{
		}

		public WebCamTexture(int requestedWidth, int requestedHeight)
			: this("", requestedWidth, requestedHeight, 30)
		{
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
			: this(deviceName, requestedWidth, requestedHeight, 30)
		{
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			this.requestedWidth = requestedWidth;
			this.requestedHeight = requestedHeight;
			this.requestedFPS = requestedFPS;
			// Until it plays, the engine reports a 16x16 texture.
			m_Width = 16;
			m_Height = 16;
		}

		public string deviceName { get; set; }
		public int requestedWidth { get; set; }
		public int requestedHeight { get; set; }
		public float requestedFPS { get; set; }
		public bool isPlaying { get { return m_IsPlaying; } }
		public bool didUpdateThisFrame { get { return m_IsPlaying; } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }

		public void Play()
		{
			m_IsPlaying = true;
			m_Width = requestedWidth;
			m_Height = requestedHeight;
			m_Pixels = new Color32[m_Width * m_Height];
		}

		public void Pause()
		{
			m_IsPlaying = false;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}

		public Color32[] GetPixels32()
		{
			return GetPixels32(null);
		}

		public Color32[] GetPixels32(Color32[] colors)
		{
			int n = m_Width * m_Height;
			if (colors == null || colors.Length != n)
				colors = new Color32[n];
			for (int i = 0; i < n; i++)
				colors[i] = new Color32(0, 0, 0, 255);
			return colors;
		}

		public Color[] GetPixels()
		{
			Color[] result = new Color[m_Width * m_Height];
			for (int i = 0; i < result.Length; i++)
				result[i] = Color.black;
			return result;
		}
	}
}
