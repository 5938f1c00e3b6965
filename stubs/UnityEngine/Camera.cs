// Stands in for the Unity engine's Camera (settings and the projection maths; Render draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum StereoTargetEyeMask
	{
		None = 0,
		Left = 1,
		Right = 2,
		Both = 3
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField]
		private float m_FieldOfView = 60f;
		[SerializeField]
		private bool m_Orthographic;
		[SerializeField]
		private float m_OrthographicSize = 5f;
		[SerializeField]
		private float m_NearClipPlane = 0.3f;
		[SerializeField]
		private float m_FarClipPlane = 1000f;
		[SerializeField]
		private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField]
		private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField]
		private int m_CullingMask = -1;
		[SerializeField]
		private float m_Depth;
		[SerializeField]
		private RenderTexture m_TargetTexture;
		[SerializeField]
		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		private float m_Aspect;
		private bool m_HasAspect;
		private Matrix4x4 m_ProjectionMatrix;
		private bool m_HasProjectionMatrix;
		private Matrix4x4 m_WorldToCameraMatrix;
		private bool m_HasWorldToCameraMatrix;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public int eventMask { get; set; } = -1;
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; } = true;
		public bool useOcclusionCulling { get; set; } = true;
		public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
		public DepthTextureMode depthTextureMode { get; set; }

		// Normalised viewport rectangle, each side clamped to 0..1 as the engine does.
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float xMin = Mathf.Clamp01(value.xMin);
				float yMin = Mathf.Clamp01(value.yMin);
				m_Rect = Rect.MinMaxRect(xMin, yMin, Mathf.Clamp(value.xMax, xMin, 1f), Mathf.Clamp(value.yMax, yMin, 1f));
			}
		}

		private float TargetWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		private float TargetHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * TargetWidth, m_Rect.y * TargetHeight, m_Rect.width * TargetWidth, m_Rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
		public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }

		public float aspect
		{
			get
			{
				if (m_HasAspect)
					return m_Aspect;
				Rect pr = pixelRect;
				return pr.height > 0f ? pr.width / pr.height : 1f;
			}
			set
			{
				m_Aspect = value;
				m_HasAspect = true;
			}
		}

		public void ResetAspect()
		{
			m_HasAspect = false;
		}

		// OpenGL-style projection from the settings unless one has been set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_HasProjectionMatrix)
					return m_ProjectionMatrix;
				if (m_Orthographic)
				{
					float h = m_OrthographicSize;
					float w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
			set
			{
				m_ProjectionMatrix = value;
				m_HasProjectionMatrix = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			m_HasProjectionMatrix = false;
		}

		// Camera space looks down -Z (OpenGL), so the transform's Z is flipped; its scale is ignored.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (m_HasWorldToCameraMatrix)
					return m_WorldToCameraMatrix;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
			set
			{
				m_WorldToCameraMatrix = value;
				m_HasWorldToCameraMatrix = true;
			}
		}

		public void ResetWorldToCameraMatrix()
		{
			m_HasWorldToCameraMatrix = false;
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 velocity { get { return Vector3.zero; } }

		// ---- the cameras in the scenes ----

		public static Camera current { get; private set; }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in allCameras)
				{
					if (cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (Camera cam in FindObjectsOfType<Camera>())
				{
					if (cam.enabled)
						result.Add(cam);
				}
				return result.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		public static int GetAllCameras(Camera[] cameras)
		{
			Camera[] all = allCameras;
			int n = Math.Min(all.Length, cameras.Length);
			Array.Copy(all, cameras, n);
			return n;
		}

		// Nothing is drawn; the camera is current while it "renders".
		public void Render()
		{
			current = this;
			current = null;
		}

		public void CopyFrom(Camera other)
		{
			m_FieldOfView = other.m_FieldOfView;
			m_Orthographic = other.m_Orthographic;
			m_OrthographicSize = other.m_OrthographicSize;
			m_NearClipPlane = other.m_NearClipPlane;
			m_FarClipPlane = other.m_FarClipPlane;
			m_ClearFlags = other.m_ClearFlags;
			m_BackgroundColor = other.m_BackgroundColor;
			m_CullingMask = other.m_CullingMask;
			m_Depth = other.m_Depth;
			m_TargetTexture = other.m_TargetTexture;
			m_Rect = other.m_Rect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		// ---- conversions between world, viewport and screen ----

		// Viewport (0..1, z = distance in front of the camera) of a world point.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(eye.x, eye.y, eye.z, 1f);
			float w = clip.w != 0f ? clip.w : 1f;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -eye.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 invProj = projectionMatrix.inverse;
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Vector3 near = invProj.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 far = invProj.MultiplyPoint(new Vector3(nx, ny, 1f));
			// The point on the line through near and far whose depth is position.z.
			float t = (far.z - near.z) != 0f ? (-position.z - near.z) / (far.z - near.z) : 0f;
			Vector3 eye = near + (far - near) * t;
			return cameraToWorldMatrix.MultiplyPoint3x4(eye);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
		}

		// A ray from the near plane through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 end = ViewportToWorldPoint(new Vector3(position.x, position.y, m_FarClipPlane));
			return new Ray(origin, end - origin);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4
	}
}
