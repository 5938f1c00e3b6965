namespace UnityEngine.UI
{
	/// <summary>
	/// The program's scroll view; uGUIListViewerWindow prefers it to a plain ScrollRect when laying
	/// out a list.
	/// </summary>
	public class uGUIScrollRect : ScrollRect
	{
	}
}
