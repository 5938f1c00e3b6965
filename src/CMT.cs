using UnityEngine;

public class CMT
{
	/// <summary>
	/// Depth-first search of t and its descendants for the first object named f_strName. With
	/// f_boSkipSM set, subtrees whose name starts with "_SM_" (a part's own skeleton copy) are
	/// skipped. Returns null when nothing matches.
	/// </summary>
	public static Transform SearchObjName(Transform t, string f_strName, bool f_boSkipSM = true)
	{
		if (t == null)
		{
			return null;
		}
		if (t.name == f_strName)
		{
			return t;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (f_boSkipSM && child.name.StartsWith("_SM_"))
			{
				continue;
			}
			Transform found = SearchObjName(child, f_strName, f_boSkipSM);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
