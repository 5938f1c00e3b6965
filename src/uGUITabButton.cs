/*
 * A tab variant that swaps the button's ColorBlock. A selected tab uses its highlight colour as
 * its normal colour; with change_highlight_col, both colours take the backed-up highlight instead.
 * Deselecting restores the backed-up default. When color_change is false, the colours are left
 * alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class uGUITabButton : uGUISelectButton
{
    /// <summary>
    /// Aliases the base static; reads return null when current is not a tab button.
    /// </summary>
    public new static uGUITabButton current
    {
        get { return uGUISelectButton.current as uGUITabButton; }
        set { uGUISelectButton.current = value; }
    }

    protected Color backup_defaultColor;
    protected Color backup_highlightColor;
    private bool is_init_color_ = false;

    public bool change_highlight_col = false;
    public bool color_change = true;
    
    public override void OnInit()
    {
        base.OnInit();
        // Runs on every OnInit call, including repeat calls from the panel, so the backups take
        // whatever colours are current then.
        backup_defaultColor = colors.normalColor;
        backup_highlightColor = colors.highlightedColor;
        is_init_color_ = true;
    }

    protected override void OnClick()
    {
        if (isEnabled)
        {
            // Writes the same static as the base, which sets it again; it is restored afterwards.
            uGUITabButton oldSel = current;
            current = this;

            base.OnClick();

            current = oldSel;
        }
    }

    public override void SetSelect(bool is_select, bool color_only = false)
    {
        if (!mInitDone) OnInit();
        if (!isEnabled) return;

        if (!is_init_color_)
        {
            // Only the default colour is captured here; the highlight backup comes from OnInit.
            backup_defaultColor = colors.normalColor;
            is_init_color_ = true;
        }

        if (color_change)
        {
            // ColorBlock is a struct, so a copy is edited and assigned back as a whole.
            var cb = colors;
            if (is_select)
            {
                if (!change_highlight_col)
                {
                    // The current highlight colour becomes the normal colour, so the tab looks
                    // hovered.
                    cb.normalColor = colors.highlightedColor;
                }
                else
                {
                    cb.normalColor = backup_highlightColor;
                    cb.highlightedColor = backup_highlightColor;
                }
            }
            else
            {
                if (!change_highlight_col)
                {
                    cb.normalColor = backup_defaultColor;
                }
                else
                {
                    cb.normalColor = backup_defaultColor;
                    cb.highlightedColor = backup_defaultColor;
                }
            }
            colors = cb;
        }
        // The base call sets the sprite and raises onSelect, unless color_only is set.
        base.SetSelect(is_select, color_only);
    }

}
