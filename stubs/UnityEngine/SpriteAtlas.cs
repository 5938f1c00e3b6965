// Stands in for the Unity engine's UnityEngine.U2D.SpriteAtlas (a named set of sprites).
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		private readonly List<Sprite> m_Sprites = new List<Sprite>();

		public SpriteAtlas()
		{
		}

		// The host (an asset loader or a test) packs the sprites in.
		public SpriteAtlas(IEnumerable<Sprite> sprites)
		{
			m_Sprites.AddRange(sprites);
		}

		public int spriteCount { get { return m_Sprites.Count; } }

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

		public int GetSprites(Sprite[] sprites)
		{
			int n = 0;
			for (; n < sprites.Length && n < m_Sprites.Count; n++)
				sprites[n] = Instantiate(m_Sprites[n]);
			return n;
		}
	}
}
