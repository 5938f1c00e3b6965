using DlibFaceLandmarkDetectorExample;
using UnityEngine;

/// <summary>
/// Mouth tracking from the front camera for lip sync: reads the face-landmark tracker in its
/// children and eases mouthOpenVal (0 closed .. 1 open) toward what it sees.
/// </summary>
public class CMDlibFaceTracking : MonoBehaviour
{
	public enum TrackingAccuracy
	{
		Low,
	}

	[SerializeField]
	private float m_fMouthSpeed = 8f;	// 1秒あたりの開閉量

	private ARHeadWebCamTextureExample m_Tracker;

	public float mouthOpenVal { get; private set; }

	public void Init()
	{
		m_Tracker = GetComponentInChildren<ARHeadWebCamTextureExample>(true);
		SetActivate(false);
	}

	/// <summary>カメラでの追跡を開始・停止する</summary>
	public void SetActivate(bool is_active)
	{
		if (m_Tracker != null)
		{
			m_Tracker.gameObject.SetActive(is_active);
		}
		if (!is_active)
		{
			mouthOpenVal = 0f;
		}
	}

	private void Update()
	{
		if (m_Tracker == null || !m_Tracker.gameObject.activeInHierarchy)
		{
			return;
		}
		float to = m_Tracker.isMouthOpen ? 1f : 0f;
		mouthOpenVal = Mathf.MoveTowards(mouthOpenVal, to, m_fMouthSpeed * Time.deltaTime);
	}
}
