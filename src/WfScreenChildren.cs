using UnityEngine;

/// <summary>
/// A page of a screen: it fades in, then waits, and Finish fades it out again.
/// </summary>
public abstract class WfScreenChildren : MonoBehaviour
{
	public enum FadeStatus
	{
		Null,
		FadeIn,
		Wait,
		FadeOut,
	}

	private FadeStatus m_eFadeStatus = FadeStatus.Null;
	private float m_fFadeTime = 0.5f;
	private float m_fFadeTimer;

	public FadeStatus fade_status
	{
		get { return m_eFadeStatus; }
	}

	public virtual void Awake()
	{
	}

	public void SetFadeTime(float time)
	{
		m_fFadeTime = time;
	}

	protected abstract void OnCall();

	protected virtual void FadeIn()
	{
		m_fFadeTimer = 0f;
		m_eFadeStatus = (0f < m_fFadeTime) ? FadeStatus.FadeIn : FadeStatus.Wait;
	}

	/// <summary>
	/// Starts the fade out; OnFinish runs once it is over.
	/// </summary>
	public void Finish()
	{
		m_fFadeTimer = 0f;
		m_eFadeStatus = FadeStatus.FadeOut;
		if (m_fFadeTime <= 0f)
		{
			m_eFadeStatus = FadeStatus.Null;
			OnFinish();
		}
	}

	protected virtual void OnFinish()
	{
	}

	public virtual void Update()
	{
		if (m_eFadeStatus != FadeStatus.FadeIn && m_eFadeStatus != FadeStatus.FadeOut)
		{
			return;
		}
		m_fFadeTimer += Time.deltaTime;
		if (m_fFadeTimer < m_fFadeTime)
		{
			return;
		}
		if (m_eFadeStatus == FadeStatus.FadeIn)
		{
			m_eFadeStatus = FadeStatus.Wait;
		}
		else
		{
			m_eFadeStatus = FadeStatus.Null;
			OnFinish();
		}
	}
}
