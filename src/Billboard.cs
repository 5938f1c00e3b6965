using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public enum LOCK
	{
		NON,	// 無指定
		LOCK_X,	// X軸方向の回転はしない
		LOCK_Y,	// Y軸方向の回転はしない
		LOCK_Z,	// Z軸方向の回転はしない
	};

	public Transform m_targetCamera = null;

	[Header ("Up方向を固定する(World系)")]
	public bool m_bUseUpVector = false;
	public Vector3 m_vUpVector = new Vector3 (0f, 1f, 0f);

	[Header ("回転軸を指定する(Local系)")]
	public LOCK m_eLockLocal = LOCK.NON;

	bool m_bEnableTargetCam = false;

	void Start ()
	{
		StartCoroutine(CoGetTargetCam());
	}

	IEnumerator CoGetTargetCam()
	{
		// In VR the camera is never filled in here, so unless m_targetCamera is set from outside,
		// this loop keeps polling and Update does nothing.
		while(m_targetCamera == null)
		{
			if ( GameMain.Instance.VRMode && Application.isPlaying )
			{
			}
			else if ( GameMain.Instance.MainCamera != null )
			{
				m_targetCamera = GameMain.Instance.MainCamera.transform;
			}
			yield return null;
		}
		m_bEnableTargetCam = true;
	}
	void Update()
	{
		if(!m_bEnableTargetCam)
		{
			return;
		}

		Vector3 _camPos = m_targetCamera.position;
		if (m_eLockLocal != LOCK.NON)
		{
			// The camera is taken into the object's own space and one axis is pinned to the object's
			// origin there, so it does not turn about that axis.
			Vector3 _localCamPos = this.transform.InverseTransformPoint (_camPos);
			if (m_eLockLocal == LOCK.LOCK_X)
			{
				_localCamPos.x = 0f;
			}
			else
			if (m_eLockLocal == LOCK.LOCK_Y)
			{
				_localCamPos.y = 0f;
			}
			else
			if (m_eLockLocal == LOCK.LOCK_Z)
			{
				_localCamPos.z = 0f;
			}

			// 正規化
			Vector3 _lookDir = _localCamPos.normalized;
			// The direction is in the object's own space, so the turn is multiplied onto the current
			// rotation; once facing the camera it is none.
			this.transform.localRotation *= Quaternion.LookRotation (_lookDir);
		}
		else
		{
			if (m_bUseUpVector)
			{
				this.transform.LookAt (_camPos, m_vUpVector);
			}
			else
			{
				this.transform.LookAt (_camPos);
			}
		}
	}

}
