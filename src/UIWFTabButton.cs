/*
 * A tab variant of UIWFSelectButton. A selected tab uses its hover colour as its normal colour and
 * shrinks its collider to zero so it can't be clicked again. Deselecting restores the backed-up
 * colour and resizes the collider to the widget.
 */
using UnityEngine;

public class UIWFTabButton : UIWFSelectButton
{
	[System.Obsolete("Use UIWFSelectButton.current")]
	public static new UIWFTabButton current = null;
    protected Color backup_defaultColor;
	private bool is_init_color_ = false;
	
	protected override void OnInit()
	{
		base.OnInit();
		
		backup_defaultColor = defaultColor;
		is_init_color_ = true;
	}

    protected override void OnClick()
    {
        // base.OnClick also sets UIWFSelectButton.current, so both statics name this tab while the
        // handlers run.
        if (current == null && isEnabled)
        {
            UIWFTabButton oldSel = current;
            current = this;

            base.OnClick();

            current = oldSel;
        }
    }

    public override void SetSelect(bool is_select)
    {
        if (!mInitDone) OnInit();
        if (!isEnabled) return;

		// Makes sure the original colour is backed up before the first overwrite.
		if( !is_init_color_ ){
			backup_defaultColor = defaultColor;
			is_init_color_ = true;
		}
		
		if (is_select)
		{
			defaultColor = new Color(hover.r, hover.g, hover.b, hover.a);
			// Re-entering the Normal state makes the new default colour show.
			SetState(State.Normal, false);

			// 選択中は衝突判定を切る
			BoxCollider collider = base.gameObject.GetComponent<BoxCollider>();
			if (collider != null){
				collider.size = Vector3.zero;
			}
		}
		else
		{
			defaultColor = backup_defaultColor;
			
			// 選択していなければ判定を戻す
			BoxCollider collider = base.gameObject.GetComponent<BoxCollider>();
			if (collider != null && widget_ != null){
				Vector2 size = widget_.localSize;
				// The collider is sized to the widget's local size with zero depth.
				collider.size = new Vector3(size.x, size.y, 0);
			}
		}
		
		// The base call shows the sprite and fires onSelect.
		base.SetSelect(is_select);
    }
}
