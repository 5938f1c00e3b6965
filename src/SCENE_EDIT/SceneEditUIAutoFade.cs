/*
 * Fades the CanvasGroup in _canvasRoot to half opacity once a first touch off any UI has been
 * followed by the scene's wait time, and restores full opacity when a touch begins on UI. Update
 * reads only the first touch each frame, and lifting or cancelling it restarts the wait.
 * StartAutoView stops any pending coroutine before starting a new one, so at most one fade runs.
 * The fade is skipped in the main menu's view mode or while parts are being customized.
 */
using UnityEngine;
namespace SCENE_EDIT
{
public class SceneEditUIAutoFade : MonoBehaviour
{
#region SerializeField
[SerializeField] private CanvasGroup _canvasRoot; // フェードするUI
#endregion
#region Variable
private UnityEngine.EventSystems.EventSystem _eventSystem = null;
private bool _isUiTouched;
private bool _isAutoViewMode;
private System.Collections.IEnumerator _autoViewCoroutine;
#endregion
void Awake()
{
// 初期化
_isUiTouched = false;
_isAutoViewMode = false;
_autoViewCoroutine = null;
}
void Update()
{
// キャッシュしておく
_eventSystem = UnityEngine.EventSystems.EventSystem.current;
if(null == _eventSystem)
{ return; }
// タッチ情報を取ってくる
if(null != _eventSystem && Input.touchCount > 0)
{
var inputTouch = Input.GetTouch(0);
switch(inputTouch.phase)
{
// 指が触れた
case TouchPhase.Began:
if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(inputTouch.fingerId))
{ CancelAutoView(); } // UIにタッチしていた場合、キャンセル
else if(null == _autoViewCoroutine)
{ StartAutoView(); }
break;
// 指が離れた
case TouchPhase.Ended:
StartAutoView();
break;
// タッチがキャンセルされた
case TouchPhase.Canceled:
StartAutoView();
break;
}
}
}
// 自動視点移動状態にする処理
private System.Collections.IEnumerator AutoViewCoroutine()
{
// コルーチン飛ばす系は最初に書く
// 表示モード時
if(SceneEdit.Instance.MainMenuUI.IsViewMode)
{ yield break; }
// 編集モード時
if(SceneEdit.Instance.EditMenuUI.IsPartsCustom)
{ yield break; }
// 指定時間待つ
yield return new WaitForSeconds(SceneEdit.Instance.AutoViewModeWaitTimeSec);
// At 1 alpha per second, going from 1 to 0.5 takes about half a second. The last step can go below
// 0.5, so alpha is set back to 0.5 after the loop.
float speed = 1f;
// 半透明になるまでやる
while(0.5f < _canvasRoot.alpha)
{
// 透明にしていく
_canvasRoot.alpha -= speed * Time.deltaTime;
yield return null;
}
// 透明度を0.5にしておく
_canvasRoot.alpha = 0.5f;
// コルーチンを無効化する
_isAutoViewMode = true;
_autoViewCoroutine = null;
}
// 自動視点移動モード開始メソッド
public void StartAutoView()
{
// 動作中だったら停止
if(null != _autoViewCoroutine)
{ StopCoroutine(_autoViewCoroutine); }
// コルーチン格納
_autoViewCoroutine = AutoViewCoroutine();
// コルーチンスタート
StartCoroutine(_autoViewCoroutine);
}
// 自動視点移動モードキャンセルメソッド
public void CancelAutoView()
{
// 動作中だったら停止
if(null != _autoViewCoroutine)
{ StopCoroutine(_autoViewCoroutine); }
// コルーチンを無効化する
_autoViewCoroutine = null;
// 不透明にする
_canvasRoot.alpha = 1f;
}
// このスクリプトを有効化/無効化するメソッド
public void SetEnable(bool b)
{
// When disabling, Update stops and then any pending fade is cancelled and opacity restored. When
// enabling, the canvas is made opaque before Update resumes.
if(!b)
{
enabled = false;
CancelAutoView();
}
else
{
CancelAutoView();
enabled = true;
}
}
}
}
