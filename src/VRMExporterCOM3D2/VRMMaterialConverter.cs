using UnityEngine;

namespace VRMExporterCOM3D2
{
	/// <summary>
	/// Makes the VRM material for a game material: the toon shaders become VRM/MToon and
	/// Unlit/Texture becomes VRM/UnlitTexture, keeping the textures and the colour.
	/// </summary>
	public static class VRMMaterialConverter
	{
		/// <summary>
		/// Null when the material's shader has no VRM counterpart.
		/// </summary>
		public static Material Execute(Material src)
		{
			if (src == null || src.shader == null)
			{
				return null;
			}
			string shaderName = null;
			if (src.shader.name == "Unlit/Texture")
			{
				shaderName = "VRM/UnlitTexture";
			}
			else if (src.shader.name.StartsWith("CM3D2/"))
			{
				shaderName = "VRM/MToon";
			}
			var shader = shaderName != null ? Shader.Find(shaderName) : null;
			if (shader == null)
			{
				return null;
			}
			var dst = new Material(shader);
			if (src.HasProperty("_MainTex"))
			{
				dst.SetTexture("_MainTex", src.GetTexture("_MainTex"));
			}
			if (src.HasProperty("_ShadowTex"))
			{
				dst.SetTexture("_ShadeTexture", src.GetTexture("_ShadowTex"));
			}
			if (src.HasProperty("_Color"))
			{
				dst.color = src.color;
			}
			return dst;
		}
	}
}
