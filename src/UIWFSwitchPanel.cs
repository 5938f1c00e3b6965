/*
 * Runs a multi-select group of UIWFSelectButtons. Each child's first button gets this panel's
 * OnClick added once to its onClick list. The select_button_list_ holds NumberOfSelected slots,
 * and each click toggles the clicked button in or out of a slot. Once all slots are full,
 * unselected buttons are disabled until a slot frees up. Select and the SelectAll methods push a
 * button's onClick handlers programmatically.
 */
using UnityEngine;

using System.Collections.Generic;

public class UIWFSwitchPanel : MonoBehaviour
{
    List<UIWFSelectButton> button_list_ = new List<UIWFSelectButton>();

	UIWFSelectButton[] select_button_list_ = null;
	public int NumberOfSelected = 1;
    EventDelegate onclick_event_ = null;
    /// <summary>
    /// Hash codes of buttons already hooked, so repeated UpdateChildren calls add no duplicate
    /// handler.
    /// </summary>
    HashSet<int> event_add_object_hash_list_ = new HashSet<int>();
    public List<UIWFSelectButton> button_list { get { return button_list_; } }

    public void Start()
    {
        // Skips the build when UpdateChildren has already run.
        if (onclick_event_ != null) return;
		SetNumberOfSelected(NumberOfSelected);
        UpdateChildren();
    }
	
	public void SetNumberOfSelected(int num)
	{
		NumberOfSelected = num;
		// A new array drops the current slot contents, but the buttons keep their own selected
		// state.
		select_button_list_ = new UIWFSelectButton[ num ];
	}

    public void UpdateChildren()
    {
        // A disabled panel neither rescans nor hooks any buttons.
        if (!this.enabled) return;

		if(select_button_list_ == null){
			SetNumberOfSelected(NumberOfSelected);
		}
        if (onclick_event_ == null) onclick_event_ = new EventDelegate(this, "OnClick");

		// Only the slots are emptied; buttons already selected stay shown as selected.
		for( int i = 0;i < select_button_list_.Length;i++ ){
			select_button_list_[i] = null;
		}
        button_list_.Clear();
        Transform t = this.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            // One button per direct child, the first found in that child's subtree.
            UIWFSelectButton button = t.GetChild(i).GetComponentInChildren<UIWFSelectButton>();
            if (button != null)
            {
                button_list_.Add(button);
                if (!event_add_object_hash_list_.Contains(button.GetHashCode()))
                {
                    button.onClick.Add(onclick_event_);
                    event_add_object_hash_list_.Add(button.GetHashCode());
                }
            }
        }
    }

	/// <summary>
	/// Select toggles, so only unselected buttons are clicked; once the slots are full, further
	/// clicks find no free slot and select nothing.
	/// </summary>
	public void SelectAll()
	{
        Transform t = this.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            UIWFSelectButton button = t.GetChild(i).GetComponentInChildren<UIWFSelectButton>();
            if (button != null && !button.isSelected)
            {
				Select(button);
            }
        }
	}

	/// <summary>
	/// Clicking a selected button frees its slot, so this empties the selection.
	/// </summary>
	public void SelectAllRelease()
	{
        Transform t = this.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            UIWFSelectButton button = t.GetChild(i).GetComponentInChildren<UIWFSelectButton>();
            if (button != null && button.isSelected)
            {
				Select(button);
            }
        }
	}

    public void Select(UIWFSelectButton button)
    {
        if (!this.enabled) return;

        // OnClick reads UIWFSelectButton.current, so it must be set first; afterwards both statics
        // go back to null rather than their earlier values.
        UIWFSelectButton.current = button;
        UIButton.current = button;
        // Runs every onClick handler of the button, not only this panel's.
        EventDelegate.Execute(button.onClick);
        UIWFSelectButton.current = null;
        UIButton.current = null;
    }

	public UIWFSelectButton[] select_button_list
	{
		get { return select_button_list_; }
	}

    /// <summary>
    /// UIWFSelectButton.current must be set here, either by the button's own OnClick or by Select.
    /// </summary>
    public void OnClick()
    {
        if (!this.enabled) return;

		// セレクトされていればセレクト解除
		if (UIWFSelectButton.current.isSelected)
		{
			// Frees the slot holding the clicked button.
			for( int i = 0;i < select_button_list_.Length;i++ )
			{
				if( select_button_list_[ i ] == UIWFSelectButton.current )
				{
					select_button_list_[ i ] = null;
					UIWFSelectButton.current.SetSelect(false);
					break;
				}
			}
		}
		else // セレクトされていなければセレクトセット
		{
			// Takes the first empty slot; with none free, the click changes nothing.
			for( int i = 0;i < select_button_list_.Length;i++ )
			{
				if( select_button_list_[ i ] == null )
				{
					select_button_list_[i] =  UIWFSelectButton.current;
					UIWFSelectButton.current.SetSelect( true );
					break;
				}
			}
		}

        // Numと違うボタンを押せないように設定
        bool all_select = true;
        // With NumberOfSelected 2 and two buttons picked, no slot is null, so every other button
        // is disabled.
        for (int i = 0; i < select_button_list_.Length; i++)
        {
            if (select_button_list_[i] == null)
            {
                all_select = false;
                break;
            }
        }
        if (all_select) // すでに一度選択済み
        {
            for (int i = 0; i < button_list_.Count; i++)
            {
                if (!button_list_[i].isSelected)
                {
                    button_list_[i].isEnabled = false;
                }
            }
        }
        else // 未選択
        {
            // A slot is free again, so the buttons disabled earlier become clickable.
            for (int i = 0; i < button_list_.Count; i++)
            {
                if (!button_list_[i].isSelected && !button_list_[i].isEnabled)
                {
                    button_list_[i].isEnabled = true;
                }
            }
        }
    }
}
