/*
 * Keeps linked Animator objects hidden until signalled. Awake and every OnEnable deactivate the
 * listed objects, and recursively the objects listed by their own WFAnimationConnect.
 * OnFinishAnime activates only the direct list; when those objects enable, their own components
 * hide their links in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class WFAnimationConnect : MonoBehaviour
{
    public List<Animator> ConnectObj;

    public void Awake()
    {
        if (ConnectObj != null && 0 < ConnectObj.Count)
        {
            for (int i = 0; i < ConnectObj.Count; ++i)
            {
                SetAllEnabled(ConnectObj[i].gameObject, false);
            }
        }
    }
    
    public void OnEnable()
    {
        if (ConnectObj != null && 0 < ConnectObj.Count)
        {
            for (int i = 0; i < ConnectObj.Count; ++i)
            {
                SetAllEnabled(ConnectObj[i].gameObject, false);
            }
        }
    }
    
    public void OnFinishAnime()
    {
        if (ConnectObj != null && 0 < ConnectObj.Count)
        {
            for (int i = 0; i < ConnectObj.Count; ++i)
            {
                ConnectObj[i].gameObject.SetActive(true);
            }
        }
    }
    
    void SetAllEnabled(GameObject obj, bool enabled)
    {
        if(obj != null)
        {
            obj.SetActive(enabled);
            WFAnimationConnect child_connect = obj.GetComponent<WFAnimationConnect>();
            // Recurses through each linked object's own list so a whole chain is hidden.
            if (child_connect != null && 0 < child_connect.ConnectObj.Count)
            {
                for (int i = 0; i < child_connect.ConnectObj.Count; ++i)
                {
                    SetAllEnabled(child_connect.ConnectObj[i].gameObject, enabled);
                }
            }
        }
    }
}
