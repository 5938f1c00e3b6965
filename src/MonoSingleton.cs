using UnityEngine;

/// <summary>
/// One instance per type: the first Awake keeps itself across scene loads and runs OnInitialize,
/// later copies destroy themselves. OnFinalize runs when the application quits.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T m_Instance = null;

	protected virtual void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = (T)this;
		DontDestroyOnLoad(gameObject);
		m_Instance.OnInitialize();
	}

	public virtual void OnInitialize()
	{
	}

	public virtual void OnFinalize()
	{
	}

	protected virtual void OnApplicationQuit()
	{
		if (m_Instance == this)
		{
			OnFinalize();
			m_Instance = null;
		}
	}
}
