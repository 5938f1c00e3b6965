// Stands in for the Unity engine's Mesh (vertex data, sub-meshes, skin weights and blend shapes in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles = 0
	}

	[Serializable]
	public struct BoneWeight
	{
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
	}

	public sealed class Mesh : Object
	{
		private class BlendShapeFrame
		{
			public float weight;
			public Vector3[] deltaVertices;
			public Vector3[] deltaNormals;
			public Vector3[] deltaTangents;
		}

		private class BlendShape
		{
			public string name;
			public List<BlendShapeFrame> frames = new List<BlendShapeFrame>();
		}

		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector4[] m_Tangents = new Vector4[0];
		private Vector2[] m_UV = new Vector2[0];
		private Vector2[] m_UV2 = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private BoneWeight[] m_BoneWeights = new BoneWeight[0];
		private Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		private List<MeshTopology> m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
		private List<BlendShape> m_BlendShapes = new List<BlendShape>();

		public Mesh()
		{
		}

		private static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }

		public int vertexCount { get { return m_Vertices.Length; } }

		// All sub-meshes' triangles, one after another.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				for (int i = 0; i < m_SubMeshes.Count; i++)
				{
					if (m_Topologies[i] == MeshTopology.Triangles)
						all.AddRange(m_SubMeshes[i]);
				}
				return all.ToArray();
			}
			// The indices are not checked here, whereas Unity refuses triangles that reference
			// vertices at or beyond vertexCount and logs an error.
			set
			{
				m_SubMeshes = new List<int[]> { Copy(value) };
				m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
				RecalculateBounds();
			}
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value)
				{
					m_SubMeshes.Add(new int[0]);
					m_Topologies.Add(MeshTopology.Triangles);
				}
				if (value >= 0 && m_SubMeshes.Count > value)
				{
					m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
					m_Topologies.RemoveRange(value, m_Topologies.Count - value);
				}
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return m_Topologies[submesh] == MeshTopology.Triangles ? Copy(m_SubMeshes[submesh]) : new int[0];
		}

		/// <summary>
		/// This does nothing in this stub, which keeps no bounds at all, whereas Unity recomputes
		/// the mesh's bounding box from its vertices.
		/// </summary>
		public void RecalculateBounds()
		{
		}

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int s = 0; s < m_SubMeshes.Count; s++)
			{
				if (m_Topologies[s] != MeshTopology.Triangles)
					continue;
				int[] tri = m_SubMeshes[s];
				for (int i = 0; i + 2 < tri.Length; i += 3)
				{
					Vector3 a = m_Vertices[tri[i]];
					Vector3 b = m_Vertices[tri[i + 1]];
					Vector3 c = m_Vertices[tri[i + 2]];
					Vector3 face = Vector3.Cross(b - a, c - a);
					n[tri[i]] += face;
					n[tri[i + 1]] += face;
					n[tri[i + 2]] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
		}

		// ---- blend shapes ----

		public int blendShapeCount { get { return m_BlendShapes.Count; } }

		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			if (deltaVertices == null || deltaVertices.Length != m_Vertices.Length)
				throw new ArgumentException("Mesh.AddBlendShapeFrame: wrong length of deltaVertices array!");
			BlendShape shape = m_BlendShapes.Find(s => s.name == shapeName);
			if (shape == null)
			{
				shape = new BlendShape();
				shape.name = shapeName;
				m_BlendShapes.Add(shape);
			}
			else if (shape.frames.Count > 0 && frameWeight <= shape.frames[shape.frames.Count - 1].weight)
			{
				throw new ArgumentException("Mesh.AddBlendShapeFrame: frame weight must be greater than the previous one.");
			}
			BlendShapeFrame frame = new BlendShapeFrame();
			frame.weight = frameWeight;
			frame.deltaVertices = Copy(deltaVertices);
			frame.deltaNormals = deltaNormals == null ? new Vector3[m_Vertices.Length] : Copy(deltaNormals);
			frame.deltaTangents = deltaTangents == null ? new Vector3[m_Vertices.Length] : Copy(deltaTangents);
			shape.frames.Add(frame);
		}

		public string GetBlendShapeName(int shapeIndex)
		{
			return m_BlendShapes[shapeIndex].name;
		}

		public int GetBlendShapeFrameCount(int shapeIndex)
		{
			return m_BlendShapes[shapeIndex].frames.Count;
		}

		/// <summary>
		/// Arrays of any length are accepted here, and only the overlapping part is copied, whereas
		/// Unity throws when a non-null array's length differs from vertexCount.
		/// </summary>
		public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			BlendShapeFrame frame = m_BlendShapes[shapeIndex].frames[frameIndex];
			if (deltaVertices != null)
				Array.Copy(frame.deltaVertices, deltaVertices, Math.Min(deltaVertices.Length, frame.deltaVertices.Length));
			if (deltaNormals != null)
				Array.Copy(frame.deltaNormals, deltaNormals, Math.Min(deltaNormals.Length, frame.deltaNormals.Length));
			if (deltaTangents != null)
				Array.Copy(frame.deltaTangents, deltaTangents, Math.Min(deltaTangents.Length, frame.deltaTangents.Length));
		}

		internal override Object CloneObject()
		{
			Mesh copy = (Mesh)base.CloneObject();
			copy.m_Vertices = Copy(m_Vertices);
			copy.m_Normals = Copy(m_Normals);
			copy.m_Tangents = Copy(m_Tangents);
			copy.m_UV = Copy(m_UV);
			copy.m_UV2 = Copy(m_UV2);
			copy.m_Colors = Copy(m_Colors);
			copy.m_BoneWeights = Copy(m_BoneWeights);
			copy.m_Bindposes = Copy(m_Bindposes);
			copy.m_SubMeshes = new List<int[]>();
			foreach (int[] sub in m_SubMeshes)
				copy.m_SubMeshes.Add(Copy(sub));
			copy.m_Topologies = new List<MeshTopology>(m_Topologies);
			copy.m_BlendShapes = new List<BlendShape>();
			foreach (BlendShape shape in m_BlendShapes)
			{
				BlendShape s = new BlendShape();
				s.name = shape.name;
				s.frames.AddRange(shape.frames);
				copy.m_BlendShapes.Add(s);
			}
			return copy;
		}
	}
}
