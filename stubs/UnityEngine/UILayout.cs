// Stands in for the Unity engine's UnityEngine.UI layout groups (and RectOffset, their padding).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		/// <summary>
		/// Only left and right exist here, as plain fields; Unity's RectOffset also has top and
		/// bottom and exposes all four as properties.
		/// </summary>
		public int left;
		public int right;

	}
}

namespace UnityEngine.UI
{
	// Settings only: children are not moved, since nothing is drawn.
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Axis
		{
			Horizontal = 0
		}

		[SerializeField]
		protected Axis m_StartAxis = Axis.Horizontal;

		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100, 100);

		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;

		[SerializeField]
		protected int m_ConstraintCount = 2;

		public Axis startAxis
		{
			get { return m_StartAxis; }
			set { m_StartAxis = value; }
		}

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Math.Max(1, value); }
		}
	}
}
