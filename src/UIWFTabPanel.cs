/*
 * Runs a single-select tab group. It gathers UIWFTabButtons from the active children or from a
 * given list and adds one shared EventDelegate to each tab's onClick unless it is already there.
 * When any tab is clicked, OnClick selects the tab matching UIButton.current, deselects the others
 * and remembers the selection. Select triggers a tab's onClick handlers programmatically.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWFTabPanel : MonoBehaviour
{
	private List<UIWFTabButton> button_list_ = new List<UIWFTabButton>();
	
	EventDelegate onclick_event_ = null;
	UIWFTabButton select_button_;
	private HashSet<int> event_add_object_hash_list_ = new HashSet<int>();

	public void Start()
	{
		// Skips the scan when the delegate already exists from an earlier build.
		if( onclick_event_ != null ) return;
		
		UpdateChildren();
	}
	
	public void AddChildrenList(List<UIWFTabButton> button_list)
	{
		if (!this.enabled) return;
		
		if (onclick_event_ == null) onclick_event_ = new EventDelegate(this, "OnClick");
		
		// The given list replaces the tabs; nothing from the old list is kept.
		button_list_.Clear();
		for( int i = 0;i < button_list.Count;i++ ){
			UIWFTabButton button = button_list[i];
			if (button != null)
			{
			    button_list_.Add(button);
			    bool already_add = false;
			    // Looks for the same delegate instance, so repeated calls add the handler only
			    // once.
			    for (int j = 0; j < button.onClick.Count; ++j)
			    {
			        if (button.onClick[j] == onclick_event_)
			        {
			            already_add = true;
			            break;
			        }
			    }
			    if (!already_add)
			    {
			        button.onClick.Add(onclick_event_);
			    }
			}
		}
	}
	
	public void UpdateChildren()
	{
		// 非アクティブなら何もしない
		if( !this.enabled ) return ;
		
		if (onclick_event_ == null) onclick_event_ = new EventDelegate(this, "OnClick");
		
		button_list_.Clear();
		Transform t = this.transform;
		for (int i = 0; i < t.childCount; i++)
		{
		    // Inactive children are left out; the search takes inactive objects, so a panel not yet
		    // shown still lists its tabs.
		    if (!t.GetChild(i).gameObject.activeSelf)
		        continue;
			
			UIWFTabButton button = t.GetChild(i).GetComponentInChildren<UIWFTabButton>(true);
			if (button != null)
			{
				button_list_.Add(button);
				bool already_add = false;
			    for (int j = 0; j < button.onClick.Count; ++j)
			    {
			        if (button.onClick[j] == onclick_event_)
			        {
			            already_add = true;
			            break;
			        }
			    }
			    if (!already_add)
			    {
			        button.onClick.Add(onclick_event_);
			    }
			}
		}
	}
	
	public void Select(UIWFTabButton button)
	{
        // 非アクティブなら何もしない
	    if (!this.enabled) return;
		
		// Both statics are saved and restored, so a Select issued inside another click keeps that
		// click's context.
		UIWFTabButton oldSel = UIWFTabButton.current;
		UIButton oldButton = UIButton.current;
		UIWFTabButton.current = button;
		UIButton.current = button;
		// Runs every onClick handler of the tab, this panel's OnClick included.
		EventDelegate.Execute(button.onClick);
		UIWFTabButton.current = oldSel;
		UIButton.current = oldButton;
	}

	/// <summary>
	/// Forgets the remembered tab only; the tabs keep their visual state.
	/// </summary>
	public void ResetSelect()
	{
		select_button_ = null;
	}

	public UIWFTabButton GetSelectButtonObject()
	{
		return select_button_;
	}

	public List<UIWFTabButton> button_list
	{
		get { return button_list_; }
	}
	
	private void OnClick()
	{
        // 非アクティブなら何もしない
	    if (!this.enabled) return;
		
    	for( int i = 0;i < button_list_.Count;i++ ){
    	    // Tabs whose component is disabled are skipped and keep their current state.
    	    if (button_list_[i].enabled)
    	    {
        	    // UIButton.current is set by NGUI during a real click or by Select.
        	    bool is_select = (UIButton.current == button_list_[i]);
        	    if (is_select)
    			{
    				select_button_ = button_list_[i];
    			}
        	    button_list_[i].SetSelect(is_select);
    	    }
		}
	}
}
