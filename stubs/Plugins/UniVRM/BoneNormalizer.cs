// Stands in for the exporter add-on's bone normalizer (VRMCOM3D2.BoneNormalizer, after UniVRM's BoneNormalizer).
using System.Collections.Generic;
using System.Linq;
using UniGLTF;
using UnityEngine;

namespace VRMCOM3D2
{
	public static class BoneNormalizer
	{
		public struct NormalizedResult
		{
			public GameObject Root;
			public Dictionary<Transform, Transform> BoneMap;
		}

		/// <summary>
		/// Copies the hierarchy of go into a new root whose transforms keep their world positions but
		/// have no rotation and unit scale, and rebinds the meshes so they look the same on it.
		/// The character keeps the pose it is in (forceTPose has no humanoid muscle space to use here).
		/// </summary>
		public static NormalizedResult Execute(GameObject go, bool forceTPose)
		{
			var map = new Dictionary<Transform, Transform>();
			var root = new GameObject(go.name);
			root.transform.position = go.transform.position;
			map[go.transform] = root.transform;
			CopyNormalized(go.transform, root.transform, map);

			foreach (var src in go.transform.Traverse())
			{
				var dst = map[src];
				var skinned = src.GetComponent<SkinnedMeshRenderer>();
				if (skinned != null)
				{
					var renderer = dst.gameObject.AddComponent<SkinnedMeshRenderer>();
					renderer.sharedMaterials = skinned.sharedMaterials;
					renderer.bones = skinned.bones.Select(x => x != null && map.ContainsKey(x) ? map[x] : x).ToArray();
					renderer.rootBone = skinned.rootBone != null && map.ContainsKey(skinned.rootBone) ? map[skinned.rootBone] : skinned.rootBone;
					if (skinned.sharedMesh != null)
					{
						var mesh = Object.Instantiate(skinned.sharedMesh);
						mesh.name = skinned.sharedMesh.name;
						// Each bone's new bind pose gives the vertex the same world position through the
						// new bone: dstBone.localToWorld * newBindpose == srcBone.localToWorld * bindpose.
						var bindposes = skinned.sharedMesh.bindposes;
						for (int i = 0; i < bindposes.Length && i < skinned.bones.Length; i++)
						{
							if (skinned.bones[i] != null)
							{
								bindposes[i] = renderer.bones[i].worldToLocalMatrix * skinned.bones[i].localToWorldMatrix * bindposes[i];
							}
						}
						mesh.bindposes = bindposes;
						renderer.sharedMesh = mesh;
					}
					continue;
				}
				var filter = src.GetComponent<MeshFilter>();
				var meshRenderer = src.GetComponent<MeshRenderer>();
				if (filter != null && meshRenderer != null && filter.sharedMesh != null)
				{
					// A static mesh is moved into the new transform's space.
					var toDst = dst.worldToLocalMatrix * src.localToWorldMatrix;
					var mesh = Object.Instantiate(filter.sharedMesh);
					mesh.name = filter.sharedMesh.name;
					mesh.vertices = filter.sharedMesh.vertices.Select(x => toDst.MultiplyPoint(x)).ToArray();
					mesh.normals = filter.sharedMesh.normals.Select(x => toDst.MultiplyVector(x).normalized).ToArray();
					dst.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
					dst.gameObject.AddComponent<MeshRenderer>().sharedMaterials = meshRenderer.sharedMaterials;
				}
			}

			var animator = go.GetComponent<Animator>();
			if (animator != null && animator.avatar != null)
			{
				// The same bone names on the new hierarchy, with the new local poses.
				var description = animator.avatar.humanDescription;
				description.skeleton = root.transform.Traverse().Select(x => new SkeletonBone { name = x.name, position = x.localPosition, rotation = x.localRotation, scale = x.localScale }).ToArray();
				root.AddComponent<Animator>().avatar = AvatarBuilder.BuildHumanAvatar(root, description);
			}

			return new NormalizedResult { Root = root, BoneMap = map };
		}

		static void CopyNormalized(Transform src, Transform dst, Dictionary<Transform, Transform> map)
		{
			for (int i = 0; i < src.childCount; i++)
			{
				var child = src.GetChild(i);
				var copy = new GameObject(child.name);
				copy.SetActive(child.gameObject.activeSelf);
				copy.transform.SetParent(dst, false);
				copy.transform.position = child.position;
				map[child] = copy.transform;
				CopyNormalized(child, copy.transform, map);
			}
		}
	}
}
