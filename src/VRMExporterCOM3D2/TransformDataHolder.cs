using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMExporterCOM3D2
{
	/// <summary>
	/// Local rotations kept by bone name in the work data and put back onto the exported skeleton.
	/// </summary>
	public class TransformDataHolder : MonoBehaviour
	{
		[Serializable]
		public class Data
		{
			public string name;
			public Quaternion localRotation;
		}

		[SerializeField]
		private List<Data> m_listData = new List<Data>();

		/// <summary>
		/// Replaces the entry with the same name, or adds one.
		/// </summary>
		public void SetData(Data data)
		{
			int index = m_listData.FindIndex(x => x.name == data.name);
			if (index < 0)
			{
				m_listData.Add(data);
			}
			else
			{
				m_listData[index] = data;
			}
		}

		/// <summary>
		/// Sets each kept rotation on the bone of that name under root; a missing bone is skipped.
		/// </summary>
		public void ApplyData(Transform root)
		{
			foreach (var data in m_listData)
			{
				var bone = ExportManager.FindGameObject(root.gameObject, data.name);
				if (bone != null)
				{
					bone.transform.localRotation = data.localRotation;
				}
			}
		}
	}
}
