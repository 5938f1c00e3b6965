// Stands in for iTween (the tween add-on): a component on the target tweens a value over frames and sends its onupdate/oncomplete messages.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeOutExpo,
		linear,
	}

	public string _name;

	float m_fFrom;
	float m_fTo;
	float m_fTime;
	float m_fRunningTime;
	EaseType m_eEaseType;
	string m_strOnUpdate;
	GameObject m_goOnUpdateTarget;
	string m_strOnComplete;
	GameObject m_goOnCompleteTarget;
	object m_oOnCompleteParams;
	bool m_bStopped;

	/// <summary>
	/// Key, value, key, value, ...
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// Tweens a float from "from" to "to" over "time" seconds, sending the value to "onupdate"
	/// each frame and calling "oncomplete" at the end. Keys are not case sensitive; int and double
	/// values count as float.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var clean = new Hashtable();
		foreach (DictionaryEntry item in args)
		{
			var value = item.Value;
			if (value is int)
			{
				value = (float)(int)value;
			}
			else if (value is double)
			{
				value = (float)(double)value;
			}
			clean[item.Key.ToString().ToLowerInvariant()] = value;
		}

		var tween = target.AddComponent<iTween>();
		tween._name = clean.ContainsKey("name") ? (string)clean["name"] : null;
		tween.m_fFrom = (float)clean["from"];
		tween.m_fTo = (float)clean["to"];
		tween.m_fTime = clean.ContainsKey("time") ? (float)clean["time"] : 1f;
		tween.m_eEaseType = clean.ContainsKey("easetype") ? (EaseType)clean["easetype"] : EaseType.easeOutExpo;
		tween.m_strOnUpdate = clean["onupdate"] as string;
		tween.m_goOnUpdateTarget = clean.ContainsKey("onupdatetarget") ? (GameObject)clean["onupdatetarget"] : target;
		tween.m_strOnComplete = clean["oncomplete"] as string;
		tween.m_goOnCompleteTarget = clean.ContainsKey("oncompletetarget") ? (GameObject)clean["oncompletetarget"] : target;
		tween.m_oOnCompleteParams = clean["oncompleteparams"];
	}

	/// <summary>
	/// Stops every tween on the target.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			if (tween._name == name)
			{
				tween.Dispose();
			}
		}
	}

	void Dispose()
	{
		m_bStopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (m_bStopped)
		{
			return;
		}
		m_fRunningTime += Time.deltaTime;
		float percentage = m_fTime > 0 ? Mathf.Clamp01(m_fRunningTime / m_fTime) : 1f;
		float value = Ease(m_eEaseType, m_fFrom, m_fTo, percentage);
		if (!string.IsNullOrEmpty(m_strOnUpdate) && m_goOnUpdateTarget != null)
		{
			m_goOnUpdateTarget.SendMessage(m_strOnUpdate, value, SendMessageOptions.DontRequireReceiver);
		}
		if (percentage >= 1f)
		{
			m_bStopped = true;
			if (!string.IsNullOrEmpty(m_strOnComplete) && m_goOnCompleteTarget != null)
			{
				m_goOnCompleteTarget.SendMessage(m_strOnComplete, m_oOnCompleteParams, SendMessageOptions.DontRequireReceiver);
			}
			Destroy(this);
		}
	}

	static float Ease(EaseType type, float start, float end, float t)
	{
		float d = end - start;
		switch (type)
		{
			case EaseType.easeInQuad:
				return start + d * t * t;
			case EaseType.easeOutQuad:
				return start - d * t * (t - 2f);
			case EaseType.easeInOutQuad:
				t *= 2f;
				if (t < 1f)
				{
					return start + d * 0.5f * t * t;
				}
				t -= 1f;
				return start - d * 0.5f * (t * (t - 2f) - 1f);
			case EaseType.easeOutExpo:
				return t >= 1f ? end : start + d * (1f - Mathf.Pow(2f, -10f * t));
			default:
				return start + d * t;
		}
	}
}
