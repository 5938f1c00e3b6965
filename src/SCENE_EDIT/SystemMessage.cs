/*
 * Shows one message at full opacity, holds it for _startFadeTimeSec and fades it out over
 * _FadeTimeSec. It then removes itself from SystemMessageWindow's MessageList and destroys its
 * GameObject. The fade starts from Start, so it runs once per instance.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
namespace SCENE_EDIT
{
[RequireComponent(typeof(CanvasGroup))]
/// <summary>
/// システムメッセージクラス
/// </summary>
public class SystemMessage : MonoBehaviour
{
#region SerializeField
/// <summary>キャンバスグループ</summary>
[SerializeField, ReadOnly]
private CanvasGroup _group = null;
/// <summary>ラベル</summary>
[SerializeField]
private Text _label = null;
/// <summary>フェードインしてからフェードアウトするまで何秒かかるか</summary>
[SerializeField]
private float _startFadeTimeSec = 1f;
/// <summary>フェードアウト時間(秒)</summary>
[SerializeField]
private float _FadeTimeSec = 0.5f;
#endregion
#region Accessor
/// <summary>アクセサ: ラベル</summary>
public Text Label => _label;
#endregion
#region UnityMethod
private void Start()
{
StartCoroutine(Fade());
}
#endregion
#region Method
// 一定時間でFadeOutさせるメソッド
private IEnumerator Fade()
{
// 初期化
_group.alpha = 1f;
// フェードアウトするまで待つ
yield return new WaitForSeconds(_startFadeTimeSec);
// The rate is chosen so alpha falls from 1 to 0 in the set time. For example, 0.5 seconds gives a
// drop of 2 per second.
float speed = 1f / _FadeTimeSec; // 指定時間でFadeOutさせる
// メッセージをフェードアウトさせる
while(_group.alpha > 0f)
{
_group.alpha -= speed * Time.deltaTime;
yield return null;
}
yield return null;
if(SceneEdit.Instance.SystemMessageWindow.MessageList.Contains(this))
{ SceneEdit.Instance.SystemMessageWindow.MessageList.Remove(this); }
Destroy(gameObject);
}
#endregion
}
}
