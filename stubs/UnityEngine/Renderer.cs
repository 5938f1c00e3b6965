// Stands in for the Unity engine's Renderer (materials and render settings; nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private Material[] m_Materials = new Material[0];
		[SerializeField]
		private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
		[SerializeField]
		private int m_SortingOrder;
		[SerializeField]
		private string m_SortingLayerName = "Default";

		// Which shared materials have been swapped for this renderer's own copies (Renderer.material).
		private bool[] m_Instanced = new bool[0];

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				SetInstanced(0, false);
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = new bool[m_Materials.Length];
			}
		}

		// The first material, copied for this renderer on first use, as the engine does.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0)
					return null;
				return Instance(0);
			}
			set
			{
				sharedMaterial = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++)
					result[i] = Instance(i);
				return result;
			}
			set
			{
				sharedMaterials = value;
			}
		}

		private Material Instance(int index)
		{
			if (m_Instanced.Length != m_Materials.Length)
				System.Array.Resize(ref m_Instanced, m_Materials.Length);
			Material shared = m_Materials[index];
			if (shared == null || m_Instanced[index])
				return shared;
			Material copy = new Material(shared);
			copy.name = shared.name + " (Instance)";
			m_Materials[index] = copy;
			m_Instanced[index] = true;
			return copy;
		}

		private void SetInstanced(int index, bool value)
		{
			if (m_Instanced.Length != m_Materials.Length)
				System.Array.Resize(ref m_Instanced, m_Materials.Length);
			m_Instanced[index] = value;
		}

		public ShadowCastingMode shadowCastingMode
		{
			get { return m_ShadowCastingMode; }
			set { m_ShadowCastingMode = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}
	}

	/// <summary>
	/// Adds nothing to Renderer in this stub, while Unity's MeshRenderer has members of its own,
	/// such as additionalVertexStreams.
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}
}
