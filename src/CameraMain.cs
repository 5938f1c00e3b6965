using UnityEngine;

/// <summary>
/// The main camera: screen fades through the overlay on m_FadeTargetCamera, and the orbit
/// (target, distance, around angle; x around the vertical axis, y up and down) kept by the
/// Ultimate Orbit Camera beside it.
/// </summary>
public class CameraMain : MonoBehaviour
{
	public enum CameraType
	{
		Target,
	}

	public delegate void dgOnCompleteFade();

	public FadeInAndFadeOutOnGUI m_FadeTargetCamera;

	private enum FadeState
	{
		None,
		Out,
		In,
	}

	private FadeState m_eFadeState = FadeState.None;
	private float m_fFadeTime;
	private float m_fFadeFrom;
	private float m_fFadeTimer;
	private dgOnCompleteFade m_dgOnCompleteFade;

	private UltimateOrbitCamera m_UOCamera;
	private Vector3 m_vResetTargetPos = Vector3.zero;
	private float m_fResetDistance = 3f;
	private Vector2 m_vResetAroundAngle = Vector2.zero;

	private float m_fLastTapTime = -1f;

	/// <summary>タップ(ダブルタップ)でカメラ位置をリセットするか</summary>
	public bool TapCamResetOn { get; set; }

	public UltimateOrbitCamera UOCamera
	{
		get { return m_UOCamera; }
	}

	public new Camera camera
	{
		get { return GetComponent<Camera>(); }
	}

	private void Awake()
	{
		m_UOCamera = GetComponent<UltimateOrbitCamera>();
	}

	/// <summary>
	/// Darkens the screen over f_fTime seconds (0 = at the next frame) and then calls onComplete.
	/// </summary>
	public void FadeOut(float f_fTime, bool is_recon_afterimage = false, dgOnCompleteFade onComplete = null, bool f_bSkipable = true, Color f_color = default(Color))
	{
		m_FadeTargetCamera.color = f_color == default(Color) ? Color.black : f_color;
		StartFade(FadeState.Out, f_fTime, onComplete);
	}

	/// <summary>
	/// Clears the screen over f_fTime seconds (0 = at the next frame) and then calls onComplete.
	/// </summary>
	public void FadeIn(float f_fTime, bool is_recon_afterimage = false, dgOnCompleteFade onComplete = null, bool distCameraPos = true, bool nextIdleMode = true)
	{
		StartFade(FadeState.In, f_fTime, onComplete);
	}

	private void StartFade(FadeState state, float time, dgOnCompleteFade onComplete)
	{
		m_eFadeState = state;
		m_fFadeTime = time;
		m_fFadeTimer = 0f;
		m_fFadeFrom = m_FadeTargetCamera.intensity;
		m_dgOnCompleteFade = onComplete;
	}

	public bool IsFadeProc()
	{
		return m_eFadeState != FadeState.None;
	}

	private void Update()
	{
		if (m_eFadeState != FadeState.None)
		{
			// intensity 1 = 画面が見える, 0 = 塗りつぶし
			float to = m_eFadeState == FadeState.In ? 1f : 0f;
			m_fFadeTimer += Time.deltaTime;
			float rate = m_fFadeTime <= 0f ? 1f : Mathf.Clamp01(m_fFadeTimer / m_fFadeTime);
			m_FadeTargetCamera.intensity = Mathf.Lerp(m_fFadeFrom, to, rate);
			if (rate >= 1f)
			{
				m_eFadeState = FadeState.None;
				dgOnCompleteFade dg = m_dgOnCompleteFade;
				m_dgOnCompleteFade = null;
				if (dg != null)
				{
					dg();
				}
			}
		}

		if (TapCamResetOn && Input.GetMouseButtonDown(0))
		{
			if (0f <= m_fLastTapTime && Time.time - m_fLastTapTime < 0.3f)
			{
				ResetCamera();
				m_fLastTapTime = -1f;
			}
			else
			{
				m_fLastTapTime = Time.time;
			}
		}
	}

	public void SetTargetPos(Vector3 f_vPos, bool f_bMove = true)
	{
		m_UOCamera.SetTargetPos(f_vPos);
	}

	public Vector3 GetTargetPos()
	{
		return m_UOCamera.target.position;
	}

	public void SetDistance(float f_fDistance, bool f_bMove = true)
	{
		m_UOCamera.SetDistance(f_fDistance);
	}

	public float GetDistance()
	{
		return m_UOCamera.distance;
	}

	public void SetAroundAngle(Vector2 f_vAngle, bool forceDirect = true)
	{
		m_UOCamera.SetAroundAngle(f_vAngle);
	}

	public Vector2 GetAroundAngle()
	{
		return m_UOCamera.GetAroundAngle();
	}

	public Vector3 GetPos()
	{
		return transform.position;
	}

	/// <summary>VRではないので頭の位置はカメラ自身</summary>
	public Transform GetRealHeadTransform()
	{
		return transform;
	}

	/// <summary>
	/// Target: the camera looks at the origin from the default distance and angle.
	/// </summary>
	public void Reset(CameraType f_eType, bool f_bControl = true)
	{
		if (f_eType == CameraType.Target)
		{
			SetTargetPos(Vector3.zero);
			SetDistance(3f);
			SetAroundAngle(Vector2.zero);
		}
		SetControl(f_bControl);
	}

	public void SaveResetPosition()
	{
		m_vResetTargetPos = GetTargetPos();
		m_fResetDistance = GetDistance();
		m_vResetAroundAngle = GetAroundAngle();
	}

	public void ResetCamera()
	{
		SetTargetPos(m_vResetTargetPos);
		SetDistance(m_fResetDistance);
		SetAroundAngle(m_vResetAroundAngle);
	}

	/// <summary>ユーザーのカメラ操作を許可するか</summary>
	public void SetControl(bool f_bEnable)
	{
		m_UOCamera.enabled = f_bEnable;
	}
}
