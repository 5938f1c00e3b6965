/*
 * Exposes a list entry's button, thumbnail and name label, which MaidView fills in and wires up
 * after instantiating the entry prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaidViewContentData : MonoBehaviour
{
    [SerializeField] private Button _myButton;
	[SerializeField] private RawImage _thumb;
	[SerializeField] private Text _nameLabel;

    public Button MyButton
    {
        get
        {
            return _myButton;
        }
    }

    public RawImage Thumb
    {
        get
        {
            return _thumb;
        }
    }

    public Text NameLabel
    {
        get
        {
            return _nameLabel;
        }
    }
}
