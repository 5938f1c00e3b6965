// Stands in for the Unity engine's RectInt.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct RectInt
	{
		public int x;
		public int y;
		public int width;
		public int height;

		public RectInt(int xMin, int yMin, int width, int height)
		{
			x = xMin;
			y = yMin;
			this.width = width;
			this.height = height;
		}

		public int xMin { get { return Math.Min(x, x + width); } }
		public int yMin { get { return Math.Min(y, y + height); } }
		public int xMax { get { return Math.Max(x, x + width); } }
		public int yMax { get { return Math.Max(y, y + height); } }

		public bool Contains(Vector2Int position)
		{
			return position.x >= xMin && position.y >= yMin && position.x < xMax && position.y < yMax;
		}

		public override string ToString()
		{
			return string.Format("(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
		}
	}
}
