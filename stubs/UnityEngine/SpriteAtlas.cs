// Stands in for the Unity engine's UnityEngine.U2D.SpriteAtlas (a named set of sprites).
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		private readonly List<Sprite> m_Sprites = new List<Sprite>();

		// As in the engine: a copy of the sprite of that name, or null.
		public Sprite GetSprite(string name)
		{
			foreach (Sprite sprite in m_Sprites)
			{
				if (sprite != null && sprite.name == name)
					return Instantiate(sprite);
			}
			return null;
		}
	}
}
