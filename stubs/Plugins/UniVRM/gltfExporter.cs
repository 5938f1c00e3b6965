// Stands in for UniGLTF's exporter (gltfExporter): node hierarchy, meshes, skins, morph targets and materials of a GameObject into a glTF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniGLTF
{
	public class gltfExporter : IDisposable
	{
		public struct Exported
		{
			public List<Transform> Nodes;
			public List<Mesh> Meshes;
			// The transform whose renderer holds each mesh, in mesh order.
			public List<Transform> MeshNodes;
			public List<Material> Materials;
		}

		public GameObject Copy { get; protected set; }
		public List<Transform> Nodes { get; private set; }
		public List<Transform> MeshNodes { get; private set; }
		public List<Material> Materials { get; private set; }

		/// <summary>
		/// The gltf argument is ignored in this stub, unlike UniGLTF's exporter, which keeps it as
		/// the glTF it fills.
		/// </summary>
		public gltfExporter(glTF gltf)
		{
		}

		/// <summary>
		/// Works on a copy of go placed at the origin, so the exported root has no offset.
		/// </summary>
		public virtual void Prepare(GameObject go)
		{
			Copy = UnityEngine.Object.Instantiate(go);
			Copy.name = go.name;
			Copy.transform.position = Vector3.zero;
			Copy.transform.rotation = Quaternion.identity;
		}

		public void SetExported(Exported exported)
		{
			Nodes = exported.Nodes;
			MeshNodes = exported.MeshNodes;
			Materials = exported.Materials;
		}

		public void Dispose()
		{
			if (Copy != null)
			{
				UnityEngine.Object.DestroyImmediate(Copy);
				Copy = null;
			}
		}

		// Unity is left-handed and glTF right-handed: Z is mirrored.
		static float[] ToArray(Vector3 v)
		{
			return new[] { v.x, v.y, -v.z };
		}

		static float[] ToArray(Quaternion q)
		{
			return new[] { -q.x, -q.y, q.z, q.w };
		}

		/// <summary>
		/// Column-major, with Z mirrored on both sides (S * m * S).
		/// </summary>
		static void AddMatrix(List<float> list, Matrix4x4 m)
		{
			list.AddRange(new[]
			{
				m.m00, m.m10, -m.m20, m.m30,
				m.m01, m.m11, -m.m21, m.m31,
				-m.m02, -m.m12, m.m22, -m.m32,
				m.m03, m.m13, -m.m23, m.m33,
			});
		}

		/// <summary>
		/// The names from below the topmost ancestor down to t.
		/// </summary>
		public static string PathOf(Transform t)
		{
			var path = t.name;
			for (var p = t.parent; p != null && p.parent != null; p = p.parent)
			{
				path = p.name + "/" + path;
			}
			return path;
		}

		static float[] Flatten(Vector3[] vs)
		{
			var list = new float[vs.Length * 3];
			for (int i = 0; i < vs.Length; i++)
			{
				list[i * 3] = vs[i].x;
				list[i * 3 + 1] = vs[i].y;
				list[i * 3 + 2] = -vs[i].z;
			}
			return list;
		}

		/// <summary>
		/// Fills gltf from go: every descendant of go becomes a node (go itself is the scene), and
		/// every renderer a mesh. Yields once per mesh.
		/// </summary>
		public static IEnumerator FromGameObject(glTF gltf, GameObject go, Action<Exported> callback, bool useSparseAccessorForMorphTarget)
		{
			var exported = new Exported
			{
				Nodes = go.transform.Traverse().Skip(1).ToList(),
				Meshes = new List<Mesh>(),
				MeshNodes = new List<Transform>(),
				Materials = new List<Material>(),
			};
			var nodeIndex = new Dictionary<Transform, int>();
			var pathIndex = new Dictionary<string, int>();
			for (int i = 0; i < exported.Nodes.Count; i++)
			{
				nodeIndex[exported.Nodes[i]] = i;
				pathIndex[PathOf(exported.Nodes[i])] = i;
			}
			// A bone may still point into the hierarchy the copy was made from: it is found by its path.
			Func<Transform, int> indexOf = x => x == null ? -1 : nodeIndex.ContainsKey(x) ? nodeIndex[x] : pathIndex.ContainsKey(PathOf(x)) ? pathIndex[PathOf(x)] : -1;

			foreach (var t in exported.Nodes)
			{
				var node = new glTFNode
				{
					name = t.name,
					translation = ToArray(t.localPosition),
					rotation = ToArray(t.localRotation),
					scale = new[] { t.localScale.x, t.localScale.y, t.localScale.z },
				};
				if (t.childCount > 0)
				{
					node.children = t.GetChildren().Select(x => nodeIndex[x]).ToList();
				}
				gltf.nodes.Add(node);
			}
			gltf.scenes.Add(new glTFScene { nodes = go.transform.GetChildren().Select(x => nodeIndex[x]).ToList() });
			gltf.scene = 0;
			yield return null;

			foreach (var t in exported.Nodes)
			{
				var skinned = t.GetComponent<SkinnedMeshRenderer>();
				var filter = t.GetComponent<MeshFilter>();
				Renderer renderer = skinned;
				Mesh mesh = null;
				if (skinned != null)
				{
					mesh = skinned.sharedMesh;
				}
				else if (filter != null)
				{
					mesh = filter.sharedMesh;
					renderer = t.GetComponent<MeshRenderer>();
				}
				if (mesh == null || renderer == null)
				{
					continue;
				}

				var gltfMesh = new glTFMesh { name = mesh.name };
				int position = gltf.AddAccessor(Flatten(mesh.vertices), "VEC3", true);
				var normals = mesh.normals;
				int normal = normals != null && normals.Length == mesh.vertexCount ? gltf.AddAccessor(Flatten(normals), "VEC3") : -1;
				var uv = mesh.uv;
				int texcoord = -1;
				if (uv != null && uv.Length == mesh.vertexCount)
				{
					// glTF's V runs downwards.
					texcoord = gltf.AddAccessor(uv.SelectMany(x => new[] { x.x, 1.0f - x.y }).ToArray(), "VEC2");
				}
				int joints = -1, weights = -1;
				var boneWeights = mesh.boneWeights;
				if (skinned != null && skinned.bones != null && skinned.bones.Length > 0 && boneWeights != null && boneWeights.Length == mesh.vertexCount)
				{
					joints = gltf.AddAccessor(boneWeights.SelectMany(x => new[] { x.boneIndex0, x.boneIndex1, x.boneIndex2, x.boneIndex3 }).ToArray(), "VEC4", false);
					weights = gltf.AddAccessor(boneWeights.SelectMany(x => new[] { x.weight0, x.weight1, x.weight2, x.weight3 }).ToArray(), "VEC4");
				}

				// Morph targets: the last frame of each blend shape, as offsets.
				var targets = new List<Dictionary<string, int>>();
				var names = new List<string>();
				// In this stub morph targets are always written as dense accessors and
				// useSparseAccessorForMorphTarget is ignored, unlike UniGLTF, which writes sparse
				// accessors when that flag is true.
				for (int b = 0; b < mesh.blendShapeCount; b++)
				{
					var dv = new Vector3[mesh.vertexCount];
					var dn = new Vector3[mesh.vertexCount];
					mesh.GetBlendShapeFrameVertices(b, mesh.GetBlendShapeFrameCount(b) - 1, dv, dn, null);
					targets.Add(new Dictionary<string, int>
					{
						{ "POSITION", gltf.AddAccessor(Flatten(dv), "VEC3", true) },
						{ "NORMAL", gltf.AddAccessor(Flatten(dn), "VEC3") },
					});
					names.Add(mesh.GetBlendShapeName(b));
				}
				if (names.Count > 0)
				{
					gltfMesh.extras = new Newtonsoft.Json.Linq.JObject { { "targetNames", new Newtonsoft.Json.Linq.JArray(names) } };
				}

				var materials = renderer.sharedMaterials;
				for (int s = 0; s < mesh.subMeshCount; s++)
				{
					// Winding is reversed together with the mirrored Z.
					var tris = mesh.GetTriangles(s);
					for (int i = 0; i + 2 < tris.Length; i += 3)
					{
						var tmp = tris[i + 1];
						tris[i + 1] = tris[i + 2];
						tris[i + 2] = tmp;
					}
					var primitive = new glTFPrimitive { indices = gltf.AddAccessor(tris, "SCALAR", true) };
					primitive.attributes.Add("POSITION", position);
					if (normal >= 0)
					{
						primitive.attributes.Add("NORMAL", normal);
					}
					if (texcoord >= 0)
					{
						primitive.attributes.Add("TEXCOORD_0", texcoord);
					}
					if (joints >= 0)
					{
						primitive.attributes.Add("JOINTS_0", joints);
						primitive.attributes.Add("WEIGHTS_0", weights);
					}
					if (targets.Count > 0)
					{
						primitive.targets = targets;
					}
					var material = materials != null && s < materials.Length ? materials[s] : null;
					if (material != null)
					{
						int m = exported.Materials.IndexOf(material);
						if (m < 0)
						{
							exported.Materials.Add(material);
							var c = material.HasProperty("_Color") ? material.color : Color.white;
							// In this stub materials carry only the base color, unlike UniGLTF,
							// which also exports their textures.
							gltf.materials.Add(new glTFMaterial { name = material.name, pbrMetallicRoughness = new glTFPbrMetallicRoughness { baseColorFactor = new[] { c.r, c.g, c.b, c.a } } });
							m = exported.Materials.Count - 1;
						}
						primitive.material = m;
					}
					gltfMesh.primitives.Add(primitive);
				}
				gltf.meshes.Add(gltfMesh);
				exported.Meshes.Add(mesh);
				exported.MeshNodes.Add(t);
				var gltfNode = gltf.nodes[nodeIndex[t]];
				gltfNode.mesh = gltf.meshes.Count - 1;

				if (joints >= 0)
				{
					var matrices = new List<float>();
					foreach (var bindpose in mesh.bindposes)
					{
						AddMatrix(matrices, bindpose);
					}
					gltf.skins.Add(new glTFSkin
					{
						inverseBindMatrices = gltf.AddAccessor(matrices.ToArray(), "MAT4", false, false),
						joints = skinned.bones.Select(x => Math.Max(indexOf(x), 0)).ToArray(),
						skeleton = indexOf(skinned.rootBone) >= 0 ? indexOf(skinned.rootBone) : (int?)null,
					});
					gltfNode.skin = gltf.skins.Count - 1;
				}
				yield return null;
			}

			callback(exported);
		}
	}
}
