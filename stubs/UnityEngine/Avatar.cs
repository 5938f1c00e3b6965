// Stands in for the Unity engine's humanoid avatar types (HumanBodyBones, HumanTrait, HumanDescription, AvatarBuilder, Avatar).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips = 0,
		LeftUpperLeg = 1,
		RightUpperLeg = 2,
		LeftLowerLeg = 3,
		RightLowerLeg = 4,
		LeftFoot = 5,
		RightFoot = 6,
		Spine = 7,
		Chest = 8,
		Neck = 9,
		Head = 10,
		LeftShoulder = 11,
		RightShoulder = 12,
		LeftUpperArm = 13,
		RightUpperArm = 14,
		LeftLowerArm = 15,
		RightLowerArm = 16,
		LeftHand = 17,
		RightHand = 18,
		LeftToes = 19,
		RightToes = 20,
		LeftEye = 21,
		RightEye = 22,
		Jaw = 23,
		LeftThumbProximal = 24,
		LeftThumbIntermediate = 25,
		LeftThumbDistal = 26,
		LeftIndexProximal = 27,
		LeftIndexIntermediate = 28,
		LeftIndexDistal = 29,
		LeftMiddleProximal = 30,
		LeftMiddleIntermediate = 31,
		LeftMiddleDistal = 32,
		LeftRingProximal = 33,
		LeftRingIntermediate = 34,
		LeftRingDistal = 35,
		LeftLittleProximal = 36,
		LeftLittleIntermediate = 37,
		LeftLittleDistal = 38,
		RightThumbProximal = 39,
		RightThumbIntermediate = 40,
		RightThumbDistal = 41,
		RightIndexProximal = 42,
		RightIndexIntermediate = 43,
		RightIndexDistal = 44,
		RightMiddleProximal = 45,
		RightMiddleIntermediate = 46,
		RightMiddleDistal = 47,
		RightRingProximal = 48,
		RightRingIntermediate = 49,
		RightRingDistal = 50,
		RightLittleProximal = 51,
		RightLittleIntermediate = 52,
		RightLittleDistal = 53,
		UpperChest = 54,
		LastBone = 55
	}

	public static class HumanTrait
	{
		private static string[] s_BoneName;

		// One name per HumanBodyBones value; finger names are spaced ("Left Thumb Proximal"), as in the engine.
		public static string[] BoneName
		{
			get
			{
				if (s_BoneName == null)
				{
					string[] names = new string[(int)HumanBodyBones.LastBone];
					for (int i = 0; i < names.Length; i++)
					{
						string n = ((HumanBodyBones)i).ToString();
						if (i >= (int)HumanBodyBones.LeftThumbProximal && i <= (int)HumanBodyBones.RightLittleDistal)
						{
							System.Text.StringBuilder sb = new System.Text.StringBuilder();
							foreach (char c in n)
							{
								if (char.IsUpper(c) && sb.Length > 0)
									sb.Append(' ');
								sb.Append(c);
							}
							n = sb.ToString();
						}
						names[i] = n;
					}
					s_BoneName = names;
				}
				return (string[])s_BoneName.Clone();
			}
		}

		private static readonly HumanBodyBones[] s_Required = new HumanBodyBones[]
		{
			HumanBodyBones.Hips, HumanBodyBones.LeftUpperLeg, HumanBodyBones.RightUpperLeg, HumanBodyBones.LeftLowerLeg, HumanBodyBones.RightLowerLeg,
			HumanBodyBones.LeftFoot, HumanBodyBones.RightFoot, HumanBodyBones.Spine, HumanBodyBones.Head, HumanBodyBones.LeftUpperArm,
			HumanBodyBones.RightUpperArm, HumanBodyBones.LeftLowerArm, HumanBodyBones.RightLowerArm, HumanBodyBones.LeftHand, HumanBodyBones.RightHand
		};

		public static bool RequiredBone(int i)
		{
			return Array.IndexOf(s_Required, (HumanBodyBones)i) >= 0;
		}
	}

	[Serializable]
	public struct HumanLimit
	{
		public bool useDefaultValues;
	}

	[Serializable]
	public struct HumanBone
	{
		public string humanName;
		public string boneName;
		public HumanLimit limit;
	}

	[Serializable]
	public struct SkeletonBone
	{
		public string name;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}

	[Serializable]
	public struct HumanDescription
	{
		public HumanBone[] human;
		public SkeletonBone[] skeleton;
		public float upperArmTwist;
		public float lowerArmTwist;
		public float upperLegTwist;
		public float lowerLegTwist;
		public float armStretch;
		public float legStretch;
		public float feetSpacing;
		public bool hasTranslationDoF;
	}

	public class Avatar : Object
	{
		internal Avatar()
		{
		}

		public bool isValid { get; internal set; }
		public bool isHuman { get; internal set; }
		public HumanDescription humanDescription { get; internal set; }
	}

	public static class AvatarBuilder
	{
		// Valid when every required human bone is mapped to a transform found under go.
		public static Avatar BuildHumanAvatar(GameObject go, HumanDescription humanDescription)
		{
			Avatar avatar = new Avatar();
			avatar.name = go.name;
			// The skeleton poses and the twist, stretch, spacing and translation settings are
			// stored but never checked or used; Unity's builder also reads the skeleton.
			avatar.humanDescription = humanDescription;
			HashSet<string> names = new HashSet<string>();
			Collect(go.transform, names);
			bool valid = humanDescription.human != null && humanDescription.human.Length > 0;
			string[] boneNames = HumanTrait.BoneName;
			for (int i = 0; valid && i < boneNames.Length; i++)
			{
				if (!HumanTrait.RequiredBone(i))
					continue;
				string mapped = null;
				foreach (HumanBone hb in humanDescription.human)
				{
					if (hb.humanName == boneNames[i])
						mapped = hb.boneName;
				}
				if (mapped == null || !names.Contains(mapped))
				{
					Debug.LogError("Required human bone '" + boneNames[i] + "' not found");
					valid = false;
				}
			}
			avatar.isValid = valid;
			avatar.isHuman = valid;
			return avatar;
		}

		private static void Collect(Transform t, HashSet<string> names)
		{
			names.Add(t.name);
			foreach (Transform child in t)
				Collect(child, names);
		}
	}
}
