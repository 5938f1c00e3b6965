// Stands in for the Unity engine's RectTransform (anchors, pivot, size and the rect they give; no layout pass).

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { Vector2 p = anchoredPosition; m_Pivot = value; anchoredPosition = p; }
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
