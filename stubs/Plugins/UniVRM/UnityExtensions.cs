// Stands in for UniGLTF's transform helpers (UniGLTF.UnityExtensions).
using System.Collections.Generic;
using UnityEngine;

namespace UniGLTF
{
	public static class UnityExtensions
	{
		/// <summary>
		/// The transform itself, then its descendants depth first.
		/// </summary>
		public static IEnumerable<Transform> Traverse(this Transform t)
		{
			yield return t;
			for (int i = 0; i < t.childCount; i++)
			{
				foreach (var x in t.GetChild(i).Traverse())
				{
					yield return x;
				}
			}
		}

		public static IEnumerable<Transform> GetChildren(this Transform t)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				yield return t.GetChild(i);
			}
		}
	}
}
