// Stands in for the Unity engine's Sprite (a rectangle of a texture with a pivot).
namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}

	public sealed class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_Pivot;
		private float m_PixelsPerUnit;
		private Vector4 m_Border;

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		}

		// pivot is given relative to the rect (0..1); Sprite.pivot answers it in pixels, as the engine does.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.m_PixelsPerUnit = pixelsPerUnit;
			sprite.m_Border = border;
			if (texture != null)
				sprite.name = texture.name;
			return sprite;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		public Vector4 border { get { return m_Border; } }

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
				Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
