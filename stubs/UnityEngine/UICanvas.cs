// Stands in for the Unity engine's Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility.
using System;

namespace UnityEngine
{
	public enum RenderMode
	{
		/// <summary>
		/// ScreenSpaceOverlay is the only member here; Unity's RenderMode also defines
		/// ScreenSpaceCamera and WorldSpace.
		/// </summary>
		ScreenSpaceOverlay = 0
	}

	public sealed class Canvas : Behaviour
	{
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		private Camera m_WorldCamera;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public Camera worldCamera
		{
			get { return m_WorldCamera; }
			set { m_WorldCamera = value; }
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float m_Alpha = 1.0f;
		private bool m_Interactable = true;
		private bool m_BlocksRaycasts = true;
		private bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Math.Max(0.0f, Math.Min(1.0f, value)); }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}

		public bool ignoreParentGroups
		{
			get { return m_IgnoreParentGroups; }
			set { m_IgnoreParentGroups = value; }
		}
	}

	public sealed class CanvasRenderer : Component
	{
		private Color m_Color = Color.white;

		public void SetColor(Color color)
		{
			m_Color = color;
		}

		public Color GetColor()
		{
			return m_Color;
		}

		public void SetAlpha(float alpha)
		{
			m_Color.a = alpha;
		}

		public float GetAlpha()
		{
			return m_Color.a;
		}
	}

	public sealed class RectTransformUtility
	{
		// A screen point becomes a ray from the camera, or for a screen-space overlay (no camera)
		// a ray straight into the screen; it is met with the rectangle's plane.
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			Vector3 origin;
			Vector3 direction;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				origin = ray.origin;
				direction = ray.direction;
			}
			else
			{
				origin = new Vector3(screenPoint.x, screenPoint.y, -100.0f);
				direction = Vector3.forward;
			}
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(direction, normal);
			if (Math.Abs(denom) < 1e-6f)
			{
				return false;
			}
			float distance = Vector3.Dot(rect.position - origin, normal) / denom;
			if (distance < 0.0f)
			{
				return false;
			}
			worldPoint = origin + direction * distance;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 worldPoint;
			if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
			{
				localPoint = rect.InverseTransformPoint(worldPoint);
				return true;
			}
			return false;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 localPoint;
			if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint))
			{
				return false;
			}
			return rect.rect.Contains(localPoint);
		}
	}
}
