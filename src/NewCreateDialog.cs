/*
 * Asks for a last name and a first name under a message, and reports them through Yes and No
 * callbacks given by the caller. CallDialog opens the panel, clears the error line and replaces
 * both callbacks, but leaves the fields as they are. Yes validates the names and keeps the panel
 * open with an error text if they fail; No never validates. Both close the panel after running
 * their callback.
 */
using System;
using UnityEngine;
using rentara;
using UnityEngine.UI;

public class NewCreateDialog : FadePanelBase
{
    [SerializeField] private Text _messageLabel;
    [SerializeField] private InputField _lastNameField;
	[SerializeField] private InputField _firstNameField;
	[SerializeField] private Button _buttonYes;
    [SerializeField] private Button _buttonNo;
    [SerializeField] Text m_errorName;

    public InputField LastNameField
    {
        get
        {
            return _lastNameField;
        }
    }

    public InputField FirstNameField
    {
        get
        {
            return _firstNameField;
        }
    }

    private UnityEngine.Events.UnityAction<string, string> _callbackYes;
    private UnityEngine.Events.UnityAction<string, string> _callbackNo;

    protected override void Awake()
    {
        // 親クラスのメソッドを呼び出す
        base.Awake();

        // ボタンにコールバックの設定
        if (_buttonYes)
        {
            _buttonYes.onClick.AddListener(this.OnClickYes);
        }
        if (_buttonNo)
        {
            _buttonNo.onClick.AddListener(this.OnClickNo);
        }
    }

    public void CallDialog(string message, UnityEngine.Events.UnityAction<string, string> callbackYes = null, UnityEngine.Events.UnityAction<string, string> callbackNo = null)
    {
        m_errorName.text = string.Empty;

        // 表示する
        Open(0.25f, null);

        // 内容を変更
        _messageLabel.text = message;

        // コールバックを登録 
        _callbackYes = callbackYes;
        _callbackNo = callbackNo;
    }

    private void OnClickYes()
    {
        if (string.IsNullOrEmpty(_firstNameField.text)
            || string.IsNullOrEmpty(_lastNameField.text))
        {
            m_errorName.text = "姓・名は 1 文字以上入力する必要があります！";
            return;
        }
        
        if (_firstNameField.text.Replace(" ", string.Empty).Length <= 0
            || _lastNameField.text.Replace(" ", string.Empty).Length <= 0)
        {
            m_errorName.text = "姓・名に空白文字のみの設定はできません！";
            return;
        }

        if (_firstNameField.text.Replace("　", string.Empty).Length <= 0
            || _lastNameField.text.Replace("　", string.Empty).Length <= 0)
        {
            m_errorName.text = "姓・名に空白文字のみの設定はできません！";
            return;
        }

        // コールバック
        _callbackYes.SafeExecute(_firstNameField.text, _lastNameField.text);


        // 閉じる
        Close(0.25f, null);
    }

    /// <summary>
    /// Passes the current field text even on cancel; the rename cancel handler ignores it.
    /// </summary>
    private void OnClickNo()
    {
        // コールバック
        _callbackNo.SafeExecute(_firstNameField.text, _lastNameField.text);

        // 閉じる
        Close(0.25f, null);
    }

    /// <summary>
    /// Only toggles the two buttons; the input fields stay editable.
    /// </summary>
    public void Setinteractable(bool f_interactable)
    {
        _buttonYes.interactable = f_interactable;
        _buttonNo.interactable = f_interactable;
    }
}
