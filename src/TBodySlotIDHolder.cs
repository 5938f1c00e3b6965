using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept on a copy of a body's bone root (the VRM export): the copied object of each slot's item.
/// </summary>
public class TBodySlotIDHolder : MonoBehaviour
{
	public Dictionary<TBody.SlotID, GameObject> slotIdDictionary = new Dictionary<TBody.SlotID, GameObject>();

	public GameObject GetObject(TBody.SlotID f_slot)
	{
		GameObject obj;
		slotIdDictionary.TryGetValue(f_slot, out obj);
		return obj;
	}

	/// <summary>
	/// Adds the holder to f_root, a copy of f_body's bone root, and finds each slot's item in it by
	/// the item's path under the bone root. Empty slots are listed with null.
	/// </summary>
	public static TBodySlotIDHolder AddComponents(GameObject f_root, TBody f_body)
	{
		TBodySlotIDHolder holder = f_root.AddComponent<TBodySlotIDHolder>();
		foreach (TBodySkin skin in f_body.goSlot)
		{
			GameObject obj = null;
			if (skin.obj != null)
			{
				string path = skin.obj_tr.name;
				for (Transform tr = skin.obj_tr.parent; tr != null && tr != f_body.m_trBones; tr = tr.parent)
				{
					path = tr.name + "/" + path;
				}
				Transform found = f_root.transform.Find(path);
				obj = found != null ? found.gameObject : null;
			}
			holder.slotIdDictionary[skin.SlotId] = obj;
		}
		return holder;
	}
}
