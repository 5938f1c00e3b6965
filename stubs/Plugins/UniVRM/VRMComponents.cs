// Stands in for UniVRM's model components (VRM namespace): meta, blend shapes, spring bones, first person, look-at, humanoid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VRM
{
	public enum BlendShapePreset
	{
		Unknown,
		Neutral,
		A,
		I,
		U,
		E,
		O,
		Blink,
		Joy,
		Angry,
		Sorrow,
		Fun,
		LookUp,
		LookDown,
		LookLeft,
		LookRight,
		Blink_L,
		Blink_R,
	}

	[Serializable]
	public struct BlendShapeBinding
	{
		public string RelativePath;
		public int Index;
		public float Weight;
	}

	public class BlendShapeClip : ScriptableObject
	{
		public GameObject Prefab;
		public string BlendShapeName = "";
		public BlendShapePreset Preset;
		public BlendShapeBinding[] Values = new BlendShapeBinding[] { };
	}

	public class BlendShapeAvatar : ScriptableObject
	{
		public List<BlendShapeClip> Clips = new List<BlendShapeClip>();

		/// <summary>
		/// One clip per preset except Unknown, in the preset order, for presets not yet in Clips.
		/// </summary>
		public void CreateDefaultPreset()
		{
			foreach (BlendShapePreset preset in Enum.GetValues(typeof(BlendShapePreset)))
			{
				if (preset == BlendShapePreset.Unknown || Clips.Any(x => x.Preset == preset))
				{
					continue;
				}
				var clip = ScriptableObject.CreateInstance<BlendShapeClip>();
				clip.name = preset.ToString();
				clip.BlendShapeName = preset.ToString();
				clip.Preset = preset;
				Clips.Add(clip);
			}
		}
	}

	public class VRMBlendShapeProxy : MonoBehaviour
	{
		public BlendShapeAvatar BlendShapeAvatar;
	}

	public class VRMMetaObject : ScriptableObject
	{
		public string Version;
		public string Author;
		public string ContactInformation;
		public string Reference;
		public Texture2D Thumbnail;
		public string Title;
	}

	public class VRMMeta : MonoBehaviour
	{
		public VRMMetaObject Meta;
	}

	/// <summary>
	/// The older per-model meta component; only copying is used.
	/// </summary>
	public class VRMMetaInformation : MonoBehaviour
	{
		public void CopyTo(GameObject dst)
		{
			dst.AddComponent<VRMMetaInformation>();
		}
	}

	public class VRMSpringBoneColliderGroup : MonoBehaviour
	{
		[Serializable]
		public class SphereCollider
		{
			public Vector3 Offset;
			public float Radius;
		}

		public SphereCollider[] Colliders = new SphereCollider[] { new SphereCollider { Radius = 0.1f } };
	}

	public class VRMSpringBone : MonoBehaviour
	{
		public string m_comment;
		public float m_stiffnessForce = 1.0f;
		public float m_dragForce = 0.4f;
		public List<Transform> RootBones = new List<Transform>();
		public float m_hitRadius = 0.02f;
		public VRMSpringBoneColliderGroup[] ColliderGroups;
	}

	public enum FirstPersonFlag
	{
		ThirdPersonOnly,
		Both,
	}

	public class VRMFirstPerson : MonoBehaviour
	{
		[Serializable]
		public struct RendererFirstPersonFlags
		{
			public Renderer Renderer;
			public FirstPersonFlag FirstPersonFlag;
		}

		public Transform FirstPersonBone;
		public Vector3 FirstPersonOffset;
		public List<RendererFirstPersonFlags> Renderers = new List<RendererFirstPersonFlags>();

		/// <summary>
		/// Adds a copy to dst with the bone and the renderers' transforms mapped through map.
		/// </summary>
		public void CopyTo(GameObject dst, Dictionary<Transform, Transform> map)
		{
			var fp = dst.AddComponent<VRMFirstPerson>();
			fp.FirstPersonOffset = FirstPersonOffset;
			fp.FirstPersonBone = FirstPersonBone != null && map.ContainsKey(FirstPersonBone) ? map[FirstPersonBone] : null;
			foreach (var x in Renderers)
			{
				if (x.Renderer == null || !map.ContainsKey(x.Renderer.transform))
				{
					continue;
				}
				fp.Renderers.Add(new RendererFirstPersonFlags { Renderer = map[x.Renderer.transform].GetComponent<Renderer>(), FirstPersonFlag = x.FirstPersonFlag });
			}
		}
	}

	[Serializable]
	public struct OffsetOnTransform
	{
		public Transform Transform;
		public Quaternion OffsetRotation;
	}

	/// <summary>
	/// The input angle range (X) and the eye's output angle range (Y) of a look-at curve.
	/// </summary>
	[Serializable]
	public class CurveMapper
	{
		public float CurveXRangeDegree;
		public float CurveYRangeDegree;

		public CurveMapper() : this(90.0f, 10.0f)
		{
		}

		public CurveMapper(float xRange, float yRange)
		{
			CurveXRangeDegree = xRange;
			CurveYRangeDegree = yRange;
		}
	}

	public enum UpdateType
	{
		LateUpdate,
	}

	public class VRMLookAtHead : MonoBehaviour
	{
		public UpdateType UpdateType = UpdateType.LateUpdate;
		public OffsetOnTransform Head;
		public Transform Target;

		/// <summary>
		/// A square shot of the face. The engine stand-in draws nothing, so the picture is blank.
		/// </summary>
		public Texture2D CreateThumbnail()
		{
			return new Texture2D(256, 256, TextureFormat.ARGB32, false);
		}
	}

	public class VRMLookAtBoneApplyer : MonoBehaviour
	{
		public OffsetOnTransform LeftEye;
		public OffsetOnTransform RightEye;
		public CurveMapper HorizontalOuter = new CurveMapper(90.0f, 10.0f);
		public CurveMapper HorizontalInner = new CurveMapper(90.0f, 10.0f);
		public CurveMapper VerticalDown = new CurveMapper(90.0f, 10.0f);
		public CurveMapper VerticalUp = new CurveMapper(90.0f, 10.0f);
	}

	/// <summary>
	/// The older look-at component; only copying is used.
	/// </summary>
	public class VRMLookAt : MonoBehaviour
	{
		public void CopyTo(GameObject dst, Dictionary<Transform, Transform> map)
		{
			dst.AddComponent<VRMLookAt>();
		}
	}

	public class AvatarDescription : ScriptableObject
	{
	}

	public class VRMHumanoidDescription : MonoBehaviour
	{
		public Avatar Avatar;
		public AvatarDescription Description;
	}
}
