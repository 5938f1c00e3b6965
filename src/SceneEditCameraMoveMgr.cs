using UnityEngine;

/// <summary>
/// Stops the user's camera control while something on screen is being dragged: Lock on drag
/// start, UnLock on drag end. Locks nest; the control comes back as it was at the first Lock.
/// </summary>
public class SceneEditCameraMoveMgr : MonoBehaviour
{
	private int m_nLockCount;
	private bool m_bControlBeforeLock;

	public void Lock()
	{
		UltimateOrbitCamera uoc = GameMain.Instance.MainCamera.UOCamera;
		if (m_nLockCount == 0)
		{
			m_bControlBeforeLock = uoc != null && uoc.enabled;
		}
		m_nLockCount++;
		GameMain.Instance.MainCamera.SetControl(false);
	}

	public void UnLock()
	{
		if (m_nLockCount == 0)
		{
			return;
		}
		m_nLockCount--;
		if (m_nLockCount == 0)
		{
			GameMain.Instance.MainCamera.SetControl(m_bControlBeforeLock);
		}
	}
}
