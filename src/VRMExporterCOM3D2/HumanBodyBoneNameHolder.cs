/*
 * Maps Unity humanoid bones to the character's transform names through a serialized list, which
 * callers query one bone at a time. The list starts with the default pairs below. Because it is a
 * serialized field, values saved on a component or prefab replace these defaults when Unity loads
 * it. A lookup is a linear search that stops at the first matching entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMExporterCOM3D2
{
	/// <summary>
	/// The character's bone name for each humanoid bone of the exported avatar.
	/// </summary>
	public class HumanBodyBoneNameHolder : MonoBehaviour
	{
		/// <summary>
		/// One bone-to-name pair, marked Serializable so that Unity can save the list entries and
		/// show them in the Inspector.
		/// </summary>
		[Serializable]
		public class Data
		{
			public HumanBodyBones bone;
			public string name;
		}

		/// <summary>
		/// Fingers, the jaw and any other humanoid bone with no entry here make GetBoneName return
		/// null.
		/// </summary>
		[SerializeField]
		private List<Data> m_listData = new List<Data>
		{
			new Data { bone = HumanBodyBones.Hips, name = "Bip01 Pelvis" },
			new Data { bone = HumanBodyBones.Spine, name = "Bip01 Spine" },
			new Data { bone = HumanBodyBones.Chest, name = "Bip01 Spine1" },
			new Data { bone = HumanBodyBones.UpperChest, name = "Bip01 Spine1a" },
			new Data { bone = HumanBodyBones.Neck, name = "Bip01 Neck" },
			new Data { bone = HumanBodyBones.Head, name = "Bip01 Head" },
			new Data { bone = HumanBodyBones.LeftEye, name = "Eye_L" },
			new Data { bone = HumanBodyBones.RightEye, name = "Eye_R" },
			new Data { bone = HumanBodyBones.LeftShoulder, name = "Bip01 L Clavicle" },
			new Data { bone = HumanBodyBones.LeftUpperArm, name = "Bip01 L UpperArm" },
			new Data { bone = HumanBodyBones.LeftLowerArm, name = "Bip01 L Forearm" },
			new Data { bone = HumanBodyBones.LeftHand, name = "Bip01 L Hand" },
			new Data { bone = HumanBodyBones.RightShoulder, name = "Bip01 R Clavicle" },
			new Data { bone = HumanBodyBones.RightUpperArm, name = "Bip01 R UpperArm" },
			new Data { bone = HumanBodyBones.RightLowerArm, name = "Bip01 R Forearm" },
			new Data { bone = HumanBodyBones.RightHand, name = "Bip01 R Hand" },
			new Data { bone = HumanBodyBones.LeftUpperLeg, name = "Bip01 L Thigh" },
			new Data { bone = HumanBodyBones.LeftLowerLeg, name = "Bip01 L Calf" },
			new Data { bone = HumanBodyBones.LeftFoot, name = "Bip01 L Foot" },
			new Data { bone = HumanBodyBones.LeftToes, name = "Bip01 L Toe0" },
			new Data { bone = HumanBodyBones.RightUpperLeg, name = "Bip01 R Thigh" },
			new Data { bone = HumanBodyBones.RightLowerLeg, name = "Bip01 R Calf" },
			new Data { bone = HumanBodyBones.RightFoot, name = "Bip01 R Foot" },
			new Data { bone = HumanBodyBones.RightToes, name = "Bip01 R Toe0" },
		};

		/// <summary>
		/// Null for a humanoid bone the character has no bone for.
		/// </summary>
		public string GetBoneName(HumanBodyBones bone)
		{
			// Find returns the first entry whose bone matches, so a later duplicate of the same
			// bone is never used. With no match, Find gives null and that null is returned.
			var data = m_listData.Find(x => x.bone == bone);
			return data != null ? data.name : null;
		}
	}
}
