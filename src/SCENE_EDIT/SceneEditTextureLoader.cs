using System.Collections.Generic;
using UnityEngine;

namespace SCENE_EDIT
{
	/// <summary>
	/// Loads the edit scene's icons from the game data once each and keeps them while the scene
	/// lives.
	/// </summary>
	public class SceneEditTextureLoader : MonoBehaviour
	{
		private Dictionary<string, Texture2D> m_textureDic = new Dictionary<string, Texture2D>();

		/// <summary>Null when the name is empty or the file cannot be read.</summary>
		public Texture2D LoadTexture(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}

			Texture2D texture;
			if (!m_textureDic.TryGetValue(fileName, out texture))
			{
				texture = rentara.KhUtility.LoadTexture(fileName);
				m_textureDic.Add(fileName, texture);
			}
			return texture;
		}

		private void OnDestroy()
		{
			foreach (Texture2D texture in m_textureDic.Values)
			{
				if (texture != null)
				{
					Object.Destroy(texture);
				}
			}
			m_textureDic.Clear();
		}
	}
}
