/*
 * Shows a fading yes/no panel with a name and a message, stores the two caller callbacks, and
 * rewires both buttons on every call so only the latest callbacks fire. CallDialogAutoClose also
 * closes the panel after the chosen callback; CallDialog leaves the panel open.
 */
using rentara;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// はい・いいえが選択できるダイアログ
/// カスタムによる修正のためこのファイルのフォルダと実態のフォルダが異なります。
/// </summary>
public class EditYesNoDialog : rentara.FadePanelBase {
  #region シリアライズフィールド
  [SerializeField]
  Text _maidName;
  [SerializeField]
  Text _messageLabel;
  [SerializeField]
  Button _buttonYes;
  [SerializeField]
  Button _buttonNo;
  #endregion

  #region フィールド
  UnityAction _callbackYes;
  UnityAction _callbackNo;
  #endregion

  #region メソッド


  protected override void Awake() {
    base.Awake();
  }


  /// <summary>
  /// ダイアログ呼び出し後自動で閉じる用
  /// </summary>
  /// <param name="maidName">Maid name.</param>
  /// <param name="message">Message.</param>
  /// <param name="callbackYes">コールバックYes.</param>
  /// <param name="callbackNo">コールバックNo.</param>
  public void CallDialogAutoClose(string maidName ,string message, UnityAction callbackYes = null,UnityAction callbackNo = null)
  {

    this.Open(0.25f, null);


    this._maidName.text = maidName;
    this._messageLabel.text = message;

    this._callbackYes = callbackYes;
    this._callbackNo = callbackNo;

    // 先に登録しているとコールバック先で半透明が残るので順番逆
    _buttonYes.onClick.RemoveAllListeners();
    // RemoveAllListeners above drops the runtime listeners from earlier calls, so repeated opens
    // do not stack handlers on the button.
    _buttonYes.onClick.AddListener(OnClickYes);
    _buttonYes.onClick.AddListener(() => Close(0.25f, null));
    _buttonNo.onClick.RemoveAllListeners();
    _buttonNo.onClick.AddListener(OnClickNo);
    _buttonNo.onClick.AddListener(() => Close(0.25f, null));
  }


  /// <summary>
  /// Yesを押した時のデリゲート
  /// </summary>
  void OnClickYes()
  {
    // Reads the field at click time, so it runs the callback stored by the most recent CallDialog
    // or CallDialogAutoClose call.
    this._callbackYes.SafeExecute();
  }
  void OnClickNo()
  {
    this._callbackNo.SafeExecute();
  }

  #endregion

  public void CallDialog(string maidName ,string message, UnityAction callbackYes = null,UnityAction callbackNo = null)
  {

    this.Open(0.25f, null);

    this._maidName.text = maidName;
    this._messageLabel.text = message;

    this._callbackYes = callbackYes;
    this._callbackNo = callbackNo;

    // 先に登録しているとコールバック先で半透明が残るので順番逆
    _buttonYes.onClick.RemoveAllListeners();
    // No Close listener is added here, so either button runs only its stored callback and the
    // panel stays open unless that callback closes it.
    _buttonYes.onClick.AddListener(OnClickYes);
    _buttonNo.onClick.RemoveAllListeners();
    _buttonNo.onClick.AddListener(OnClickNo);
  }
}
