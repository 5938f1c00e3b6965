/*
 * Exposes the serialized widgets of one maid entry in a selection list. It also keeps a favorite
 * flag whose setter syncs the favorite label and, when enabled, a heart marker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MaidSelectViewContent
/// </summary>
[DisallowMultipleComponent]
public class MaidSelectViewContent : MonoBehaviour {

    #region プロパティ
    public bool IsWithFavorite
    {
        get{
            return this._isWithFavorite;
        }
    }
    public Button SelectButton
    {
        get{
            return this._selectButton;
        }
    }
	public RawImage MaidThumb
	{
		get{
			return this._maidThumb;
		}
	}
    public Text MaidName
    {
        get{
            return this._maidName;
        }
    }
    public Button FavoriteButton
    {
        get{
            return this._favoriteButton;
        }
    }
    public bool IsFavorite
    {
        get{
            return this._isFavorite;
        }
        set{
            this._isFavorite = value;
            // The label always follows the flag. The heart is toggled only when _isWithFavorite is
            // set; otherwise its active state is left as it was.
            this._maidFavoriteLabel.gameObject.SetActive(this._isFavorite);
            if(this._isWithFavorite)this._heart.gameObject.SetActive(this._isFavorite);
        }
    }
    #endregion
    #region フィール
    [SerializeField]
    bool _isWithFavorite;
    [SerializeField]
    Button _selectButton;
	[SerializeField]
	RawImage _maidThumb;
    [SerializeField]
    Text _maidName;
    [SerializeField]
    Text _maidFavoriteLabel;
    [SerializeField]
    Button _favoriteButton;
	[SerializeField]
	Text _heart;
    /// <summary>
    /// Not serialized, so it starts false until the setter is called.
    /// </summary>
    bool _isFavorite;
    #endregion
}
