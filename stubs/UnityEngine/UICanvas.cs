// Stands in for the Unity engine's Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility.
using System;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		private Camera m_WorldCamera;
		private int m_SortingOrder;
		private bool m_OverrideSorting;
		private float m_ScaleFactor = 1.0f;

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

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public bool overrideSorting
		{
			get { return m_OverrideSorting; }
			set { m_OverrideSorting = value; }
		}

		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = value; }
		}

		// Nothing is laid out or drawn here, so there is nothing to bring up to date.
		public static void ForceUpdateCanvases()
		{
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
		private bool m_Cull;

		public bool cull
		{
			get { return m_Cull; }
			set { m_Cull = value; }
		}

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

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			return cam.WorldToScreenPoint(worldPoint);
		}
	}
}
