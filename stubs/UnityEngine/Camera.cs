// Stands in for the Unity engine's Camera (settings and the projection maths; Render draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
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
		private RenderTexture m_TargetTexture;
		[SerializeField]
		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		private float m_Aspect;
		private bool m_HasAspect;
		private Matrix4x4 m_ProjectionMatrix;
		private bool m_HasProjectionMatrix;
		private Matrix4x4 m_WorldToCameraMatrix;
		private bool m_HasWorldToCameraMatrix;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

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

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		// ---- the cameras in the scenes ----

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

		// Nothing is drawn.
		public void Render()
		{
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
}
