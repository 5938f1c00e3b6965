/*
 * Adds a selected state to an NGUI button. A select sprite is faded in or out, and onSelect fires
 * while the static current and selected fields describe this button and then are restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWFSelectButton : UIButton
{
    public UISprite SelectSprite;
    public static new UIWFSelectButton current;
    public static bool selected = false;

	protected UIWidget widget_ = null;
	protected bool selected_ = false;
    public List<EventDelegate> onSelect = new List<EventDelegate>();

    protected override void OnClick()
    {
        // A click runs only when no other click is already running, and current is set for the
        // duration so the onClick handlers can tell which button fired.
        if (current == null && isEnabled)
        {
            UIWFSelectButton oldSel = current;
            current = this;

            base.OnClick();

            current = oldSel;
        }
    }

	public bool isSelected { get{ return selected_; } }
	
	protected override void OnInit()
	{
		base.OnInit();
		widget_ = base.gameObject.GetComponent<UIWidget>();
		if( widget_ == null && tweenTarget != null )
		{
			widget_ = tweenTarget.GetComponent<UIWidget>();
		}
		if( SelectSprite != null )
		{
			if (!SelectSprite.enabled) SelectSprite.enabled = true;
			// The sprite stays enabled but transparent, so selection only changes its alpha.
			SelectSprite.alpha = 0f;
		}
	}

    public virtual void SetSelect(bool is_select)
    {
        if (!mInitDone) OnInit();
        // A disabled button ignores selection entirely, including its onSelect handlers.
        if (!isEnabled) return;

		selected_ = is_select;
		if( is_select )
		{
			if( SelectSprite != null )
			{
				// Puts the sprite one depth above the button's widget so it draws on top.
				SelectSprite.GetComponent<UIWidget>().depth = widget_.depth + 1;
				SelectSprite.alpha = 1f;
			}
		}
		else if( SelectSprite != null )
		{
			SelectSprite.alpha = 0f;
		}
    // Both statics are saved and restored around the handlers; selected is true only while they
    // run.
    UIButton oldButton = UIButton.current;
		UIWFSelectButton oldSel = current;
        current = this;
        UIButton.current = this;
        selected = is_select;
        EventDelegate.Execute(onSelect);
		selected = false;
        current = oldSel;
        UIButton.current = oldButton;
    }

}
