// Stands in for the Unity engine's SkinnedMeshRenderer (bones, blend shape weights and a CPU bake).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SkinQuality
	{
		Auto = 0,
		Bone1 = 1,
		Bone2 = 2,
		Bone4 = 4
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField]
		private Mesh m_Mesh;
		[SerializeField]
		private Transform[] m_Bones = new Transform[0];
		[SerializeField]
		private Transform m_RootBone;
		[SerializeField]
		private List<float> m_BlendShapeWeights = new List<float>();
		[SerializeField]
		private Bounds m_LocalBounds;
		private bool m_HasLocalBounds;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Transform[] bones
		{
			get { return (Transform[])m_Bones.Clone(); }
			set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		}

		public Transform rootBone
		{
			get { return m_RootBone; }
			set { m_RootBone = value; }
		}

		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public bool skinnedMotionVectors { get; set; }

		public Bounds localBounds
		{
			get { return m_HasLocalBounds || m_Mesh == null ? m_LocalBounds : m_Mesh.bounds; }
			set
			{
				m_LocalBounds = value;
				m_HasLocalBounds = true;
			}
		}

		internal override Bounds GetLocalBounds()
		{
			return localBounds;
		}

		public float GetBlendShapeWeight(int index)
		{
			return index >= 0 && index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0f;
		}

		public void SetBlendShapeWeight(int index, float value)
		{
			if (index < 0 || m_Mesh == null || index >= m_Mesh.blendShapeCount)
				return;
			while (m_BlendShapeWeights.Count <= index)
				m_BlendShapeWeights.Add(0f);
			m_BlendShapeWeights[index] = value;
		}

		// The current pose as a mesh in this renderer's space: blend shapes applied, then skinned by the bones.
		public void BakeMesh(Mesh mesh)
		{
			if (m_Mesh == null)
			{
				mesh.Clear();
				return;
			}
			Vector3[] vertices = m_Mesh.vertices;
			Vector3[] normals = m_Mesh.normals;
			int n = vertices.Length;
			for (int s = 0; s < m_Mesh.blendShapeCount; s++)
			{
				float w = GetBlendShapeWeight(s);
				if (w == 0f)
					continue;
				int frames = m_Mesh.GetBlendShapeFrameCount(s);
				Vector3[] dv = new Vector3[n];
				Vector3[] dn = new Vector3[n];
				// Between frames the deltas are interpolated; below the first frame it scales from zero.
				int f = 0;
				while (f < frames - 1 && m_Mesh.GetBlendShapeFrameWeight(s, f + 1) <= w)
					f++;
				float fw = m_Mesh.GetBlendShapeFrameWeight(s, f);
				m_Mesh.GetBlendShapeFrameVertices(s, f, dv, dn, null);
				float scale = fw != 0f ? w / fw : 0f;
				Vector3[] dv2 = null;
				Vector3[] dn2 = null;
				float t = 0f;
				if (w > fw && f < frames - 1)
				{
					float fw2 = m_Mesh.GetBlendShapeFrameWeight(s, f + 1);
					dv2 = new Vector3[n];
					dn2 = new Vector3[n];
					m_Mesh.GetBlendShapeFrameVertices(s, f + 1, dv2, dn2, null);
					t = (w - fw) / (fw2 - fw);
					scale = 1f;
				}
				for (int i = 0; i < n; i++)
				{
					Vector3 d = dv[i] * scale;
					Vector3 dnorm = dn[i] * scale;
					if (dv2 != null)
					{
						d = Vector3.LerpUnclamped(dv[i], dv2[i], t);
						dnorm = Vector3.LerpUnclamped(dn[i], dn2[i], t);
					}
					vertices[i] += d;
					if (i < normals.Length)
						normals[i] += dnorm;
				}
			}
			BoneWeight[] weights = m_Mesh.boneWeights;
			Matrix4x4[] bindposes = m_Mesh.bindposes;
			if (weights.Length == n && m_Bones.Length > 0 && bindposes.Length == m_Bones.Length)
			{
				Matrix4x4 toLocal = transform.worldToLocalMatrix;
				Matrix4x4[] skin = new Matrix4x4[m_Bones.Length];
				for (int b = 0; b < m_Bones.Length; b++)
					skin[b] = m_Bones[b] != null ? toLocal * m_Bones[b].localToWorldMatrix * bindposes[b] : Matrix4x4.identity;
				for (int i = 0; i < n; i++)
				{
					BoneWeight bw = weights[i];
					Vector3 v = vertices[i];
					Vector3 p = skin[bw.boneIndex0].MultiplyPoint3x4(v) * bw.weight0 + skin[bw.boneIndex1].MultiplyPoint3x4(v) * bw.weight1
						+ skin[bw.boneIndex2].MultiplyPoint3x4(v) * bw.weight2 + skin[bw.boneIndex3].MultiplyPoint3x4(v) * bw.weight3;
					vertices[i] = p;
					if (i < normals.Length)
					{
						Vector3 nv = normals[i];
						normals[i] = (skin[bw.boneIndex0].MultiplyVector(nv) * bw.weight0 + skin[bw.boneIndex1].MultiplyVector(nv) * bw.weight1
							+ skin[bw.boneIndex2].MultiplyVector(nv) * bw.weight2 + skin[bw.boneIndex3].MultiplyVector(nv) * bw.weight3).normalized;
					}
				}
			}
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.uv = m_Mesh.uv;
			mesh.subMeshCount = m_Mesh.subMeshCount;
			for (int s = 0; s < m_Mesh.subMeshCount; s++)
				mesh.SetIndices(m_Mesh.GetIndices(s), m_Mesh.GetTopology(s), s);
			mesh.RecalculateBounds();
		}
	}
}
