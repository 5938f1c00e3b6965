// Stands in for UniVRM's exporter (VRMExporter): the glTF of the model plus the "VRM" extension built from its VRM components.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UniGLTF;
using UnityEngine;

namespace VRM
{
	public class VRMExporter : gltfExporter
	{
		public VRMExporter(glTF gltf) : base(gltf)
		{
		}

		static JObject ToJson(Vector3 v)
		{
			return new JObject { { "x", v.x }, { "y", v.y }, { "z", -v.z } };
		}

		static JObject ToJson(CurveMapper c)
		{
			// The curve here is always the same linear 0-to-1 mapping, unlike UniVRM, which writes
			// the CurveMapper's own curve.
			return new JObject { { "curve", new JArray(0f, 0f, 0f, 1f, 1f, 1f, 1f, 0f) }, { "xRange", c.CurveXRangeDegree }, { "yRange", c.CurveYRangeDegree } };
		}

		/// <summary>
		/// Adds the "VRM" extension to gltf. The components are read from go, which has the same
		/// hierarchy as the exported copy, so transforms are matched by their path.
		/// </summary>
		public static IEnumerator _Export(glTF gltf, VRMExporter exporter, GameObject go)
		{
			var nodePaths = exporter.Nodes.Select(x => PathOf(x)).ToList();
			var meshPaths = exporter.MeshNodes.Select(x => PathOf(x)).ToList();
			System.Func<Transform, int> node = t => t == null ? -1 : nodePaths.IndexOf(PathOf(t));
			System.Func<Transform, int> mesh = t => t == null ? -1 : meshPaths.IndexOf(PathOf(t));

			var vrm = new JObject { { "exporterVersion", "UniVRM-0.53.0" }, { "specVersion", "0.0" } };

			var meta = go.GetComponent<VRMMeta>();
			if (meta != null && meta.Meta != null)
			{
				// In this stub the thumbnail texture is always -1 and only these meta fields are
				// written, while UniVRM also writes the thumbnail and the license fields.
				vrm["meta"] = new JObject
				{
					{ "title", meta.Meta.Title }, { "version", meta.Meta.Version }, { "author", meta.Meta.Author },
					{ "contactInformation", meta.Meta.ContactInformation }, { "reference", meta.Meta.Reference }, { "texture", -1 },
				};
			}

			var humanoid = go.GetComponent<VRMHumanoidDescription>();
			var animator = go.GetComponent<Animator>();
			var avatar = humanoid != null && humanoid.Avatar != null ? humanoid.Avatar : animator != null ? animator.avatar : null;
			var humanBones = new JArray();
			if (avatar != null)
			{
				var transforms = go.transform.Traverse().ToList();
				foreach (var human in avatar.humanDescription.human)
				{
					var bone = human.humanName.Replace(" ", "");
					var t = transforms.FirstOrDefault(x => x.name == human.boneName);
					if (t == null || bone.Length == 0)
					{
						continue;
					}
					humanBones.Add(new JObject { { "bone", char.ToLowerInvariant(bone[0]) + bone.Substring(1) }, { "node", node(t) }, { "useDefaultValues", true } });
				}
			}
			vrm["humanoid"] = new JObject { { "humanBones", humanBones } };

			var firstPerson = go.GetComponent<VRMFirstPerson>();
			var lookAt = go.GetComponent<VRMLookAtBoneApplyer>();
			if (firstPerson != null)
			{
				var fp = new JObject
				{
					{ "firstPersonBone", node(firstPerson.FirstPersonBone) },
					{ "firstPersonBoneOffset", ToJson(firstPerson.FirstPersonOffset) },
					{ "meshAnnotations", new JArray(firstPerson.Renderers.Where(x => x.Renderer != null && mesh(x.Renderer.transform) >= 0)
						.Select(x => new JObject { { "mesh", mesh(x.Renderer.transform) }, { "firstPersonFlag", x.FirstPersonFlag.ToString() } })) },
				};
				if (lookAt != null)
				{
					fp["lookAtTypeName"] = "Bone";
					fp["lookAtHorizontalInner"] = ToJson(lookAt.HorizontalInner);
					fp["lookAtHorizontalOuter"] = ToJson(lookAt.HorizontalOuter);
					fp["lookAtVerticalDown"] = ToJson(lookAt.VerticalDown);
					fp["lookAtVerticalUp"] = ToJson(lookAt.VerticalUp);
				}
				vrm["firstPerson"] = fp;
			}

			var proxy = go.GetComponent<VRMBlendShapeProxy>();
			var groups = new JArray();
			if (proxy != null && proxy.BlendShapeAvatar != null)
			{
				foreach (var clip in proxy.BlendShapeAvatar.Clips)
				{
					var binds = new JArray();
					foreach (var value in clip.Values)
					{
						var target = go.transform.Find(value.RelativePath);
						if (target == null && value.RelativePath.Contains("/"))
						{
							// A path that starts with the root's own name.
							target = go.transform.Find(value.RelativePath.Substring(value.RelativePath.IndexOf('/') + 1));
						}
						if (mesh(target) >= 0)
						{
							binds.Add(new JObject { { "mesh", mesh(target) }, { "index", value.Index }, { "weight", value.Weight } });
						}
					}
					// In this stub materialValues is always empty, unlike UniVRM, which writes
					// each clip's material value bindings.
					groups.Add(new JObject { { "name", clip.BlendShapeName }, { "presetName", clip.Preset.ToString().ToLowerInvariant() }, { "binds", binds }, { "materialValues", new JArray() } });
				}
			}
			vrm["blendShapeMaster"] = new JObject { { "blendShapeGroups", groups } };

			var colliderGroups = go.transform.Traverse().SelectMany(x => x.GetComponents<VRMSpringBoneColliderGroup>()).ToList();
			var springs = go.transform.Traverse().SelectMany(x => x.GetComponents<VRMSpringBone>()).ToList();
			// In this stub gravityPower is always 0, gravityDir always points straight down and
			// center is always -1, unlike UniVRM, which writes each spring bone's own gravity
			// settings and center node.
			vrm["secondaryAnimation"] = new JObject
			{
				{ "boneGroups", new JArray(springs.Select(x => new JObject
					{
						{ "comment", x.m_comment }, { "stiffiness", x.m_stiffnessForce }, { "gravityPower", 0f },
						{ "gravityDir", ToJson(new Vector3(0, -1, 0)) }, { "dragForce", x.m_dragForce }, { "center", -1 },
						{ "hitRadius", x.m_hitRadius }, { "bones", new JArray(x.RootBones.Select(y => node(y))) },
						{ "colliderGroups", new JArray((x.ColliderGroups ?? new VRMSpringBoneColliderGroup[0]).Select(y => colliderGroups.IndexOf(y)).Where(y => y >= 0)) },
					})) },
				{ "colliderGroups", new JArray(colliderGroups.Select(x => new JObject
					{
						{ "node", node(x.transform) },
						{ "colliders", new JArray(x.Colliders.Select(y => new JObject { { "offset", ToJson(y.Offset) }, { "radius", y.Radius } })) },
					})) },
			};

			vrm["materialProperties"] = new JArray(exporter.Materials.Select(x => new JObject
			{
				{ "name", x.name }, { "shader", x.shader != null ? x.shader.name : "VRM_USE_GLTFSHADER" },
			}));

			gltf.extensionsUsed.Add("VRM");
			gltf.extensions["VRM"] = vrm;
			yield return null;
		}
	}
}
