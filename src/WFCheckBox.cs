/*
 * A NGUI checkbox whose checked state is the active state of CheckMarkObject. The optional off
 * mark always shows the opposite. A button click flips the state and then calls each onClick
 * listener in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class WFCheckBox : MonoBehaviour
{
    public UILabel LabelObject;
    public GameObject CheckMarkObject;
    public GameObject CheckMarkOffObject;
    public UIButton Button;

    public List<System.Action<WFCheckBox>> onClick = new List<System.Action<WFCheckBox>>();

    public virtual void Awake()
    {
        if (Button != null)
        {
            // The click handler is only hooked up when a Button is assigned.
            EventDelegate.Add(Button.onClick, OnClickEvent);
        }
        if (CheckMarkOffObject != null)
        {
            // This brings the off mark in line with the starting state of the check mark.
            CheckMarkOffObject.SetActive(!check);
        }
    }

    protected virtual void OnClickEvent()
    {
        // The state is flipped first, so listeners read the new value.
        check = !check;
        for (int i = 0; i < onClick.Count; ++i)
        {
            onClick[i](this);
        }
    }

    public bool enabled
    {
        get
        {
            // Button must be assigned; this does not check it for null.
            return Button.isEnabled;
        }
        set
        {
            Button.isEnabled = value;
        }
    }

    public bool visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public bool check
    {
        get
        {
            // CheckMarkObject must be assigned, because it stores the state.
            return CheckMarkObject.activeSelf;
        }
        set
        {
            CheckMarkObject.SetActive(value);
            if (CheckMarkOffObject != null)
            {
                CheckMarkOffObject.SetActive(!value);
            }
        }
    }

    public string text
    {
        get
        {
            // Returns null when no label is assigned, and the setter then does nothing.
            return LabelObject != null ? LabelObject.text : null;
        }
        set
        {
            if (LabelObject != null)
            {
                LabelObject.text = value;
            }
        }
    }
}
