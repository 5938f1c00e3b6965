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

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		// -1 means the shader's queue, as in the engine.
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		public int passCount { get { return 1; } }

		public string[] shaderKeywords
		{
			get { return m_Keywords.ToArray(); }
			set { m_Keywords = new List<string>(value ?? new string[0]); }
		}

		public void EnableKeyword(string keyword)
		{
			if (!m_Keywords.Contains(keyword))
				m_Keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			m_Keywords.Remove(keyword);
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return m_Keywords.Contains(keyword);
		}

		// Nothing is drawn; the pass always exists.
		public bool SetPass(int pass)
		{
			return true;
		}

		public bool HasProperty(string name)
		{
			return m_Properties.ContainsKey(name);
		}

		public bool HasProperty(int nameID)
		{
			return HasProperty(Shader.IDToProperty(nameID) ?? "");
		}

		private T Get<T>(string name)
		{
			object value;
			if (name != null && m_Properties.TryGetValue(name, out value) && value is T)
				return (T)value;
			return default(T);
		}

		public Color GetColor(string name) { return Get<Color>(name); }
		public Color GetColor(int nameID) { return GetColor(Shader.IDToProperty(nameID)); }
		public void SetColor(string name, Color value) { m_Properties[name] = value; }
		public void SetColor(int nameID, Color value) { SetColor(Shader.IDToProperty(nameID), value); }

		public float GetFloat(string name)
		{
			object value;
			if (name != null && m_Properties.TryGetValue(name, out value))
			{
				if (value is float)
					return (float)value;
				if (value is int)
					return (int)value;
			}
			return 0f;
		}

		public float GetFloat(int nameID) { return GetFloat(Shader.IDToProperty(nameID)); }
		public void SetFloat(string name, float value) { m_Properties[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToProperty(nameID), value); }

		// Ints are kept as floats, as the engine does.
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return GetInt(Shader.IDToProperty(nameID)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetInt(Shader.IDToProperty(nameID), value); }

		public Vector4 GetVector(string name)
		{
			object value;
			if (name != null && m_Properties.TryGetValue(name, out value))
			{
				if (value is Vector4)
					return (Vector4)value;
				if (value is Color)
					return (Color)value;
			}
			return Vector4.zero;
		}

		public Vector4 GetVector(int nameID) { return GetVector(Shader.IDToProperty(nameID)); }
		public void SetVector(string name, Vector4 value) { m_Properties[name] = value; }
		public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IDToProperty(nameID), value); }

		public Matrix4x4 GetMatrix(string name) { return Get<Matrix4x4>(name); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Properties[name] = value; }

		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public Texture GetTexture(int nameID) { return GetTexture(Shader.IDToProperty(nameID)); }
		public void SetTexture(string name, Texture value) { m_Properties[name] = value; }
		public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IDToProperty(nameID), value); }

		public Vector2 GetTextureOffset(string name)
		{
			object value;
			if (m_Properties.TryGetValue(name + "_ST", out value) && value is Vector4)
			{
				Vector4 st = (Vector4)value;
				return new Vector2(st.z, st.w);
			}
			return Vector2.zero;
		}

		public Vector2 GetTextureScale(string name)
		{
			object value;
			if (m_Properties.TryGetValue(name + "_ST", out value) && value is Vector4)
			{
				Vector4 st = (Vector4)value;
				return new Vector2(st.x, st.y);
			}
			return Vector2.one;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			Vector2 scale = GetTextureScale(name);
			m_Properties[name + "_ST"] = new Vector4(scale.x, scale.y, value.x, value.y);
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			Vector2 offset = GetTextureOffset(name);
			m_Properties[name + "_ST"] = new Vector4(value.x, value.y, offset.x, offset.y);
		}

		public string[] GetTexturePropertyNames()
		{
			List<string> names = new List<string>();
			foreach (KeyValuePair<string, object> kv in m_Properties)
			{
				if (kv.Value is Texture)
					names.Add(kv.Key);
			}
			return names.ToArray();
		}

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
