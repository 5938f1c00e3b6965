/*
 * Copies a target widget's alpha onto this widget every few frames, using a random period per
 * instance so the copies are spread over different frames.
 */
using UnityEngine;

public class UIWFScrollBGAlphaSupport : MonoBehaviour
{
	public UIWidget TargetWidget;

	private UIWidget widget_ = null;
	private int update_count_ = 0;
	private int update_timing_ = 0;

	private void Awake()
	{
		// The int overload excludes the maximum, so the timing is 1 to 29.
		update_timing_ = UnityEngine.Random.Range(1, 30);
		widget_ = this.GetComponent<UIWidget>();
	}

	// Use this for initialization
	private void Start()
	{
		// Starting equal makes the first Update copy at once; timing 3 then copies every fourth
		// frame.
		update_count_ = update_timing_;
	}

	// Update is called once per frame
	private void Update()
	{
		if (update_count_ == update_timing_)
		{
			update_count_ = 0;

			if (TargetWidget == null || widget_ == null)
				return;

			widget_.alpha = TargetWidget.alpha;
		}
		else
		{
			++update_count_;
		}
	}
}
