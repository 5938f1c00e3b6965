/*
 * Keeps the main camera's target on this object's position plus a world offset every frame. The
 * component removes itself after a time limit in one-shot mode, or whenever it is disabled.
 */
using System;
using UnityEngine;

public class CameraChase : MonoBehaviour
{
	private bool m_bOnece = true;

	private float m_fTime;

	private float m_fNowTime;

	private CameraMain m_camMain;

	private Transform m_trMy;

	private Vector3 m_vWorldOffset;

	public CameraChase()
	{
	}

	public void StartChase(bool f_bOnece, float f_fTime, Vector3 f_vWorldOffset)
	{
		this.m_bOnece = f_bOnece;
		this.m_fTime = f_fTime;
		this.m_fNowTime = 0f;
		this.m_camMain = GameMain.Instance.MainCamera;
		this.m_trMy = base.gameObject.transform;
		this.m_vWorldOffset = f_vWorldOffset;
		if (this.m_camMain != null)
		{
			this.m_camMain.SetTargetPos(this.m_trMy.position + this.m_vWorldOffset, true);
		}
	}

	/// <summary>
	/// Disabling destroys the component, so a chase cannot be paused and resumed.
	/// </summary>
	public void OnDisable()
	{
		UnityEngine.Object.Destroy(this);
	}

	private void Update()
	{
		if (this.m_camMain != null)
		{
			this.m_camMain.SetTargetPos(this.m_trMy.position + this.m_vWorldOffset, true);
		}
		// Time accumulates only while this test runs. With the default fields (one-shot, time 0)
		// and no StartChase call, the component is destroyed on its first Update.
		if (this.m_bOnece && this.m_fTime <= (this.m_fNowTime += Time.deltaTime))
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
