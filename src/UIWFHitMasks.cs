/*
 * Groups extra BoxCollider hit areas with this widget. On Start each mask's widget takes this
 * widget's depth, and the enabled property switches all mask colliders at once.
 */
using UnityEngine;

public class UIWFHitMasks : MonoBehaviour
{
	public BoxCollider[] Masks;
    /// <summary>
    /// The colliders are untouched until the property is first written.
    /// </summary>
    private bool enabled_ = false;

    public void Start()
	{
        UIWidget my = this.GetComponent<UIWidget>();
        if (my != null)
        {
            foreach (BoxCollider mask in Masks)
            {
                if (mask == null) continue;
                UIWidget hit_mask = mask.gameObject.GetComponent<UIWidget>();
                if (hit_mask != null)
                {
                    hit_mask.depth = my.depth;
                }
            }
        }
    }

    /// <summary>
    /// Hides Behaviour.enabled, so writes through this type toggle the masks, not the component; a
    /// null array and null entries are skipped.
    /// </summary>
    public bool enabled
    {
        get
        {
            return enabled_;
        }
        set
        {
            enabled_ = value;
            if (Masks != null)
            {
                for (int i = 0; i < Masks.Length; i++)
                {
                    if(Masks[i] != null)
                    {
                        Masks[i].enabled = enabled_;
                    }
                }
            }
        }
    }
}
