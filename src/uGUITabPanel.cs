/*
 * The uGUI counterpart of the tab panel. It gathers uGUITabButtons from active direct children or
 * from a given list, initializes each one and subscribes OnClick to its onUpdateCurrent. OnClick
 * selects the tab matching current and deselects the rest, passing along the color_only flag that
 * Select stored.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

public class uGUITabPanel : MonoBehaviour
{
    List<uGUITabButton> button_list_ = new List<uGUITabButton>();

    /// <summary>
    /// One delegate instance, so RemoveListener can match the listener added earlier.
    /// </summary>
    UnityAction onclick_event_;
    HashSet<int> event_add_object_hash_list_ = new HashSet<int>();
    public List<uGUITabButton> button_list { get { return button_list_; } }

    uGUITabButton select_button_;

    /// <summary>
    /// Carries color_only from Select to OnClick, whose event path has no parameter.
    /// </summary>
    bool m_ColorOnly;
    
    public void Start()
    {
        // Skips the scan if a list was already built.
        if (onclick_event_ != null) return;

        UpdateChildren();
    }

    public void AddChildrenList(List<uGUITabButton> button_list)
    {
        if (!this.enabled) return;

        if (onclick_event_ == null) onclick_event_ = this.OnClick;

        button_list_.Clear();
        for (int i = 0; i < button_list.Count; i++)
        {
            uGUITabButton button = button_list[i];
            if (button != null)
            {
                button_list_.Add(button);

                button.OnInit();

                // Removing before adding keeps repeated calls from subscribing twice.
                button.onUpdateCurrent.RemoveListener(onclick_event_);
                button.onUpdateCurrent.AddListener(onclick_event_);
            }
        }
    }

    public void UpdateChildren()
    {
        if (!this.enabled) return;

        if (onclick_event_ == null) onclick_event_ = this.OnClick;

        button_list_.Clear();
        Transform t = this.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            if (!t.GetChild(i).gameObject.activeSelf) continue;

            // Only components on the direct child itself are taken, not deeper ones.
            uGUITabButton button = t.GetChild(i).GetComponent<uGUITabButton>();
            if (button != null)
            {
                button_list_.Add(button);
                
                button.OnInit();
                
                button.onUpdateCurrent.RemoveListener(onclick_event_);
                button.onUpdateCurrent.AddListener(onclick_event_);
            }
        }
    }

    public void Select(uGUITabButton button, bool color_only = false)
    {
        if (!this.enabled) return;
        m_ColorOnly = color_only;

        uGUITabButton oldSel = uGUITabButton.current;
        uGUITabButton.current = button;
        // The button's own OnClick listener raises onUpdateCurrent, which reaches this panel's
        // OnClick.
        button.onClick.Invoke();
        uGUITabButton.current = oldSel;
        // A click that raised no update leaves the flag set; it is for this call only.
        m_ColorOnly = false;
    }

    public void Select(int index, bool color_only = false)
    {
        // The index refers to the latest scanned list; one out of range throws.
        Select(button_list_[index], color_only);
    }

    public void ResetSelect()
    {
        select_button_ = null;
    }

    public uGUITabButton GetSelectButtonObject()
    {
        return select_button_;
    }

    private void OnClick()
    {
        if (!this.enabled) return;

        for (int i = 0; i < button_list_.Count; i++)
        {
            if (button_list_[i].enabled)
            {
                // Compares against the base static, which the tab's click has just set.
                bool is_select = (uGUISelectButton.current == button_list_[i]);
                if (is_select)
                {
                    select_button_ = button_list_[i];
                }
                button_list_[i].SetSelect(is_select, m_ColorOnly);
            }
        }

        // The flag holds for one selection pass only.
        m_ColorOnly = false;
    }
}
