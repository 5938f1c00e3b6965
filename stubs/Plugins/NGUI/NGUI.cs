// Stands in for NGUI (the UI add-on): widgets, panels, buttons and their event delegates as state and callbacks; nothing is drawn.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback list entry: a delegate, or a method of a MonoBehaviour called by name.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			var method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(mTarget, null);
				return true;
			}
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		// Counted each time round, so a callback may add to the list.
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null)
			{
				list[i].Execute();
			}
		}
	}

	/// <summary>
	/// Adds the callback unless the list already holds it.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (var del in list)
		{
			if (del != null && del.mCachedCallback == callback)
			{
				return del;
			}
		}
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	/// <summary>
	/// Replaces the list's callbacks with this one.
	/// </summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}

public static class NGUITools
{
	/// <summary>
	/// The nearest T on the transform or one of its parents.
	/// </summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (var t = trans; t != null; t = t.parent)
		{
			var comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}
}

public class UIDrawCall
{
	public delegate void OnRenderCallback(Material mat);
}

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public UIDrawCall.OnRenderCallback onRender;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	public virtual void MakePixelPerfect()
	{
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;

	/// <summary>
	/// Sizes the label to its text, each character taken as fontSize wide (there is no font).
	/// </summary>
	public override void MakePixelPerfect()
	{
		var lines = (text ?? "").Split('\n');
		int longest = 0;
		foreach (var line in lines)
		{
			longest = Mathf.Max(longest, line.Length);
		}
		width = longest * fontSize;
		height = lines.Length * fontSize;
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIRoot : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The bar's widgets' alpha: the foreground's, else the background's.
	/// </summary>
	public float alpha
	{
		get
		{
			if (foregroundWidget != null)
			{
				return foregroundWidget.alpha;
			}
			return backgroundWidget != null ? backgroundWidget.alpha : 1f;
		}
		set
		{
			if (foregroundWidget != null)
			{
				foregroundWidget.alpha = value;
			}
			if (backgroundWidget != null)
			{
				backgroundWidget.alpha = value;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;

	/// <summary>
	/// A positive delta scrolls towards the top, where the bar's value is 0.
	/// </summary>
	public void Scroll(float delta)
	{
		if (verticalScrollBar != null)
		{
			verticalScrollBar.value -= delta;
		}
	}

	public void ResetPosition()
	{
		if (verticalScrollBar != null)
		{
			verticalScrollBar.value = 0f;
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool hideInactive = true;

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			var t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		return list;
	}
}

/// <summary>
/// Colours the target widget by state: normal, hover, pressed, disabled.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected Color mDefaultColor;
	protected bool mInitDone = false;
	protected UIWidget mWidget;

	public Color defaultColor
	{
		get
		{
			if (!mInitDone)
			{
				OnInit();
			}
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone)
			{
				OnInit();
			}
			mDefaultColor = value;
		}
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected virtual void Start()
	{
		if (!mInitDone)
		{
			OnInit();
		}
	}

	public void SetState(State state, bool instant)
	{
		if (!mInitDone)
		{
			OnInit();
		}
		if (mWidget != null)
		{
			mWidget.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		}
	}
}

/// <summary>
/// A click (the OnClick message) runs onClick with UIButton.current set to the button.
/// </summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;
	UISprite mSprite;

	/// <summary>
	/// Enabled when the component is, and its collider too when it has one.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			var col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			var col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone)
			{
				OnInit();
			}
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone)
			{
				OnInit();
			}
			mNormalSprite = value;
			if (mSprite != null)
			{
				mSprite.spriteName = value;
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = tweenTarget.GetComponent<UISprite>();
		if (mSprite != null)
		{
			mNormalSprite = mSprite.spriteName;
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
