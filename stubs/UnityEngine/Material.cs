// Stands in for the Unity engine's Material (a shader and a dictionary of named properties).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		private List<string> m_Keywords = new List<string>();

		public Material(Shader shader)
		{
			m_Shader = shader;
			if (shader != null)
				name = shader.name;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyFrom(source);
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// -1 means the shader's queue, as in the engine.
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		/// <summary>
		/// This is true only for names already set on this material, whereas Unity's HasProperty
		/// answers from the shader's declared properties, so a fresh material here reports none.
		/// </summary>
		public bool HasProperty(string name)
		{
			return m_Properties.ContainsKey(name);
		}

		private T Get<T>(string name)
		{
			object value;
			if (name != null && m_Properties.TryGetValue(name, out value) && value is T)
				return (T)value;
			return default(T);
		}

		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetColor(string name, Color value) { m_Properties[name] = value; }

		public void SetFloat(string name, float value) { m_Properties[name] = value; }

		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public void SetTexture(string name, Texture value) { m_Properties[name] = value; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Properties = new Dictionary<string, object>(mat.m_Properties);
			m_Keywords = new List<string>(mat.m_Keywords);
		}

		private void CopyFrom(Material source)
		{
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			CopyPropertiesFromMaterial(source);
		}

		internal override Object CloneObject()
		{
			Material copy = (Material)base.CloneObject();
			copy.m_Properties = new Dictionary<string, object>(m_Properties);
			copy.m_Keywords = new List<string>(m_Keywords);
			return copy;
		}
	}
}
