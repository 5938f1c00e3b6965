/*
 * Adds a selected state to a Unity UI Button. OnInit hides the select sprite and hooks OnClick
 * into onClick. A click raises onUpdateCurrent while current names this button. SetSelect fades
 * the sprite and raises onSelect while current and selected describe this button. isEnabled wraps
 * interactable.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class uGUISelectButton : Button
{
    public Image SelectSprite;
    public static uGUISelectButton current;
    static public bool selected = false;

    protected bool selected_ = false;
    /// <summary>
    /// Guards OnInit so the click listener is added only once.
    /// </summary>
    protected bool mInitDone = false;

    public Button.ButtonClickedEvent onUpdateCurrent = new Button.ButtonClickedEvent();
    public Button.ButtonClickedEvent onSelect = new Button.ButtonClickedEvent();

    public bool selectOnly = true;

    protected override void Start()
    {
        base.Start();
        // A panel may already have called OnInit, in which case it is skipped.
        if (!mInitDone) OnInit();
    }

    protected virtual void OnClick()
    {
        // A non-interactable button raises nothing; listeners such as a tab panel read current to
        // find the clicked button.
        if (isEnabled)
        {
            uGUISelectButton oldSel = current;
            current = this;

            onUpdateCurrent.Invoke();

            current = oldSel;
        }
    }

    public bool isSelected { get { return selected_; } }

    public virtual void OnInit()
    {
        if (mInitDone) return;

        if (SelectSprite != null)
        {
            if (!SelectSprite.enabled) SelectSprite.enabled = true;
            // Alpha 0 keeps the image enabled but invisible.
            SelectSprite.color = EvretecUtility.SetAlpha(SelectSprite.color, 0f);
        }

        onClick.AddListener(OnClick);
        mInitDone = true;
    }

    public virtual void SetSelect(bool is_select, bool color_only = false)
    {
        if (!mInitDone) OnInit();
        // A non-interactable button keeps its state and raises nothing.
        if (!isEnabled) return;

        selected_ = is_select;
        if (is_select)
        {
            if (SelectSprite != null)
            {
                SelectSprite.color = EvretecUtility.SetAlpha(SelectSprite.color, 1f);
            }
        }
        else if (SelectSprite != null)
        {
            SelectSprite.color = EvretecUtility.SetAlpha(SelectSprite.color, 0f);
        }

        uGUISelectButton oldSel = current;

        current = this;
        selected = is_select;
        // With selectOnly, deselecting raises no onSelect; color_only suppresses the event in
        // either case while the sprite still changes.
        if (!selectOnly || is_select)
        {
            if (!color_only)
            {
                onSelect.Invoke();
            }
        }
        // selected is true only while the onSelect listeners run.
        selected = false;
        current = oldSel;
    }

    public bool isEnabled
    {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;
        }
    }
}
