using UnityEngine;

namespace wf
{
	public static class Utility
	{
		/// <summary>
		/// Instantiates the prefab at Resources/path under parent (kept at its local placement) and
		/// sets it active or inactive. The copy keeps the engine's "(Clone)" name.
		/// </summary>
		public static GameObject CreatePrefab(GameObject parent, string path, bool active)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			NDebug.Assert(prefab != null, "プレハブ " + path + " が見つかりません。");
			GameObject obj = Object.Instantiate(prefab);
			if (parent != null)
			{
				obj.transform.SetParent(parent.transform, false);
			}
			obj.SetActive(active);
			return obj;
		}

		/// <summary>
		/// Shrinks the font so that a label wider than limitWidth fits in it.
		/// </summary>
		public static void ResizeUILabelFontSize(UILabel label, int limitWidth)
		{
			if (label.width <= limitWidth)
			{
				return;
			}
			label.fontSize = Mathf.Max(1, label.fontSize * limitWidth / label.width);
			label.width = limitWidth;
		}

		/// <summary>
		/// The path from root down to t, e.g. "Bip01/Bip01 Spine"; root itself is not part of it, so
		/// UTY.GetChildObject(root, path) finds t again.
		/// </summary>
		public static string GetHierarchyPath(Transform t, Transform root)
		{
			string path = string.Empty;
			while (t != null && t != root)
			{
				path = string.IsNullOrEmpty(path) ? t.name : t.name + "/" + path;
				t = t.parent;
			}
			return path;
		}
	}
}
