/*
 * Keeps a column of short-lived SystemMessage entries under m_gridMessages, cloned from an
 * inactive prefab child. AddMessage drops the oldest entry once m_drawMessageMax is reached, and
 * each message takes itself out of MessageList when its own fade ends. Opening the window, fast or
 * faded, leaves it non-interactive and not blocking raycasts, so input passes through the
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;
using rentara;
using UnityEngine.UI;
namespace SCENE_EDIT
{
/// <summary>
/// システムメッセージウィンドウクラス
/// </summary>
public class SystemMessageWindow : rentara.FadePanelBase
{
#region Define
/// <summary>返すパス: メッセージ表示先</summary>
private const string GridMessagesFindPath = "Messages";
/// <summary>返すパス: メッセージプレハブ</summary>
private const string MessagePrefabFindPath = "Messages/Message";
#endregion
#region SerializeField
/// <summary>描画メッセージ最大数</summary>
[SerializeField]
private int m_drawMessageMax = 0;
/// <summary>メッセージ表示先</summary>
[Header("Path : Messages")]
[SerializeField]
private UnityEngine.Transform m_gridMessages = null;
/// <summary>メッセージプレハブ</summary>
[Header("Path : Messages/Message")]
[SerializeField]
private SystemMessage m_messagePrefab = null;
#endregion
#region Variable
/// <summary>メッセージのリスト</summary>
private List<SystemMessage> m_messageList = new List<SystemMessage>();
#endregion
#region Accessor
public List<SystemMessage> MessageList => m_messageList;
#endregion
#region UnityMethod
/// <summary>
/// 初期化時に呼ばれる関数.
/// コンポーネントの検索やデフォルトの作成を行う
/// 外部呼び出し非推奨
/// </summary>
protected override void Awake()
{
base.Awake();
}
/// <summary>
/// 開始時に呼ばれる関数 以下の制限有り
/// コンポーネントのオン/オフで呼ばれない可能性がある為、Start関数には初期化処理を書かない
/// </summary>
private void Start()
{
// プレハブは見えなくする
this.m_messagePrefab.gameObject.SetActive(false);
// Removes every child except the prefab, which stays as the inactive template.
this.m_gridMessages.DestroyFindAllChild((child) => child != this.m_messagePrefab.transform);
}
#endregion
#region Method
/// <summary>
/// 即時オープンが開始される時に呼ばれる関数
/// 外部呼び出し推奨
/// </summary>
public override void OpenFast()
{
// 親のメソッドを呼ぶ
base.OpenFast();
// 操作しているかOFF
Interactable = false;
// 操作判定しているかOFF
BlocksRaycasts = false;
}
/// <summary>
/// 指定した時間でフェードさせてオープンが開始される時に呼ばれる関数
/// 外部呼び出し推奨
/// </summary>
public override void Open(float f_fadeTimeSec = 0.25f, System.Action f_onComplete = null)
{
// 親のメソッドを呼ぶ
base.Open(f_fadeTimeSec, () => {
// 渡されたメソッドを安全に実行する
f_onComplete.SafeExecute();
// 操作しているかOFF
Interactable = false;
// 操作判定しているかOFF
BlocksRaycasts = false;
});
// 操作しているかOFF
Interactable = false;
// 操作判定しているかOFF
BlocksRaycasts = false;
}
// メッセージ追加
public void AddMessage(string f_messageLabel)
{
SystemMessage instance = null;
// With m_drawMessageMax at 3 and three messages listed, index 0 is the oldest, because new ones
// are appended. It is removed and destroyed first, so the count is back to 3 after the add.
if(m_drawMessageMax <= m_messageList.Count)
{
instance = m_messageList[0];
m_messageList.Remove(instance);
Destroy(instance.gameObject);
}
instance = Instantiate(this.m_messagePrefab, this.m_gridMessages);
instance.gameObject.SetActive(true);
instance.Label.text = f_messageLabel;
// Appending keeps the list in creation order, which the eviction above relies on.
m_messageList.Add(instance);
}
#endregion
}
}
