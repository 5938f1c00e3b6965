// Stands in for the Unity engine's Sprite (made from a texture; nothing is drawn).
namespace UnityEngine
{
	public enum SpriteMeshType
	{
		Tight = 1
	}

	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite sprite = new Sprite();
			if (texture != null)
				sprite.name = texture.name;
			return sprite;
		}
	}
}
