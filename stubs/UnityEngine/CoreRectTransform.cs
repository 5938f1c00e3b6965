// Stands in for the Unity engine's RectTransform (anchors, pivot, size and the rect they give; no layout pass).
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		public enum Edge
		{
			Left = 0,
			Right = 1,
			Top = 2,
			Bottom = 3
		}

		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { Vector2 p = anchoredPosition; m_AnchorMin = value; anchoredPosition = p; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { Vector2 p = anchoredPosition; m_AnchorMax = value; anchoredPosition = p; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		private Rect ParentRect()
		{
			RectTransform p = m_Parent as RectTransform;
			return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
		}

		// Where the anchors put the pivot in the parent's space; anchoredPosition is the offset from it.
		private Vector2 AnchorReference()
		{
			Rect pr = ParentRect();
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 r = AnchorReference();
				return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y);
			}
			set
			{
				Vector2 r = AnchorReference();
				localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z); }
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect();
				float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
				float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x - m_SizeDelta.x * m_Pivot.x, p.y - m_SizeDelta.y * m_Pivot.y);
			}
			set
			{
				Vector2 old = offsetMin;
				Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
				Vector2 p = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
				anchoredPosition = new Vector2(p.x + d.x * (1f - m_Pivot.x), p.y + d.y * (1f - m_Pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x + m_SizeDelta.x * (1f - m_Pivot.x), p.y + m_SizeDelta.y * (1f - m_Pivot.y));
			}
			set
			{
				Vector2 old = offsetMax;
				Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
				Vector2 p = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
				anchoredPosition = new Vector2(p.x + d.x * m_Pivot.x, p.y + d.y * m_Pivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect pr = ParentRect();
			if (axis == Axis.Horizontal)
			{
				m_SizeDelta = new Vector2(size - pr.width * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
			}
			else
			{
				m_SizeDelta = new Vector2(m_SizeDelta.x, size - pr.height * (m_AnchorMax.y - m_AnchorMin.y));
			}
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

		internal override void CopyStateTo(Transform dst)
		{
			base.CopyStateTo(dst);
			RectTransform rt = dst as RectTransform;
			if (rt != null)
			{
				rt.m_AnchorMin = m_AnchorMin;
				rt.m_AnchorMax = m_AnchorMax;
				rt.m_SizeDelta = m_SizeDelta;
				rt.m_Pivot = m_Pivot;
			}
		}
	}
}
