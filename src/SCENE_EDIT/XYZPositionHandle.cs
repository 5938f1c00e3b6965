/*
 * A draggable 3D move gizmo. An all-axes part and X, Y and Z parts each have an EventTrigger, and
 * Start routes their pointer-down and drag events to OnSelectDown and OnSelectDrag with the
 * matching MoveType. Pointer-down records the handle's screen depth and the grab offset from the
 * pointer. Each drag projects the pointer at that depth, adds the offset and, for one axis, keeps
 * the other two coordinates. OnHandleMove receives the resulting position, and Update rescales the
 * handle with camera distance.
 */
using UnityEngine;
using rentara;
namespace SCENE_EDIT
{
/// <summary>
/// 3次元ポジションハンドルクラス
/// </summary>
public class XYZPositionHandle : UnityEngine.MonoBehaviour, ISelfEditor
{
#region enum
/// <summary>移動種類</summary>
private enum MoveType
{
/// <summary>無し</summary>
NULL,
/// <summary>全体</summary>
ALL,
/// <summary>X輪</summary>
X,
/// <summary>Y輪</summary>
Y,
/// <summary>Z輪</summary>
Z
}
#endregion
#region SerializeField
/// <summary>ターゲットポジション</summary>
[SerializeField]
private UnityEngine.Vector3 _target = UnityEngine.Vector3.zero;
/// <summary>全体ゲームオブジェクト</summary>
[SerializeField]
private UnityEngine.GameObject _goAll = null;
/// <summary>X輪ゲームオブジェクト</summary>
[SerializeField]
private UnityEngine.GameObject _goX = null;
/// <summary>Y輪ゲームオブジェクト</summary>
[SerializeField]
private UnityEngine.GameObject _goY = null;
/// <summary>Z輪ゲームオブジェクト</summary>
[SerializeField]
private UnityEngine.GameObject _goZ = null;
/// <summary>全体イベントトリガー</summary>
[SerializeField]
private UnityEngine.EventSystems.EventTrigger _etAll = null;
/// <summary>X輪イベントトリガー</summary>
[SerializeField]
private UnityEngine.EventSystems.EventTrigger _etX = null;
/// <summary>Y輪イベントトリガー</summary>
[SerializeField]
private UnityEngine.EventSystems.EventTrigger _etY = null;
/// <summary>Z輪イベントトリガー</summary>
[SerializeField]
private UnityEngine.EventSystems.EventTrigger _etZ = null;
/// <summary>サイズオフセット</summary>
[SerializeField, UnityEngine.Range(0.1f, 0.5f)]
private float _sizeOffset = 0.2f;
#endregion
#region Variable
/// <summary>ハンドルのスクリーンポジション</summary>
private UnityEngine.Vector3 _handleScreenPos = UnityEngine.Vector3.zero;
/// <summary>ポジションオフセット</summary>
private UnityEngine.Vector3 _positionOffset = UnityEngine.Vector3.zero;
#endregion
#region Accessor
/// <summary>
/// Invoked with the handle's world position on pointer-down and after every drag step. A null value
/// means no listener is called.
/// </summary>
public UnityEngine.Events.UnityAction<UnityEngine.Vector3> OnHandleMove { get; set; }
public UnityEngine.Vector3 target
{
get => this._target;
set
{
_target = value;
// Setting target moves the handle at once. Dragging moves transform.position but does not write
// back to _target.
transform.position = _target;
}
}
#endregion
#region UnityMethod
/// <summary>
/// 初期化時に呼ばれる関数.
/// コンポーネントの検索やデフォルトの作成を行う
/// 外部呼び出し非推奨
/// </summary>
void Awake()
{
}
/// <summary>
/// 開始時に呼ばれる関数 以下の制限有り
/// コンポーネントのオン/オフで呼ばれない可能性がある為、Start関数には初期化処理を書かない
/// </summary>
void Start()
{
// Each part gets both events, because every Drag uses the depth and offset captured by the
// PointerDown before it.
this._etAll.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.PointerDown, () => { OnSelectDown(MoveType.ALL, _goAll); });
this._etAll.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.Drag, () => { OnSelectDrag(MoveType.ALL, _goAll); });
this._etX.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.PointerDown, () => { OnSelectDown(MoveType.X, _goX); });
this._etX.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.Drag, () => { OnSelectDrag(MoveType.X, _goX); });
this._etY.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.PointerDown, () => { OnSelectDown(MoveType.Y, _goY); });
this._etY.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.Drag, () => { OnSelectDrag(MoveType.Y, _goY); });
this._etZ.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.PointerDown, () => { OnSelectDown(MoveType.Z, _goZ); });
this._etZ.AddTriggerAction(UnityEngine.EventSystems.EventTriggerType.Drag, () => { OnSelectDrag(MoveType.Z, _goZ); });
}
private void Update()
{
// カメラの位置
var cameraPosition = GameMain.Instance.MainCamera.GetPos();
// Scale grows linearly with camera distance so the handle keeps a similar on-screen size. For
// example, at 10 units with the default 0.2 offset, the scale is 2 on every axis.
var distance = UnityEngine.Vector3.Distance(cameraPosition, this.transform.position);
distance *= _sizeOffset;
transform.localScale = new UnityEngine.Vector3(distance, distance, distance); // スケールを変えて距離が遠くても小さくならないようにする
}
#endregion
#region ISelfEditor
/// <summary>
/// Restores the same defaults as the field initializers, including the 0.2 size offset.
/// </summary>
void ISelfEditor.ValueReset()
{
this._target = UnityEngine.Vector3.zero;
this._goAll = null;
this._goX = null;
this._goY = null;
this._goZ = null;
this._etAll = null;
this._etX = null;
this._etY = null;
this._etZ = null;
this._sizeOffset = 0.2f;
}
void ISelfEditor.FindObject()
{
// Expects children named All, Collider-X, Collider-Y and Collider-Z, each holding the EventTrigger
// that Start subscribes to.
this._goAll = this.UtyGetChildObject("All");
this._goX = this.UtyGetChildObject("Collider-X");
this._goY = this.UtyGetChildObject("Collider-Y");
this._goZ = this.UtyGetChildObject("Collider-Z");
this._etAll = this._goAll.GetComponent<UnityEngine.EventSystems.EventTrigger>();
this._etX = this._goX.GetComponent<UnityEngine.EventSystems.EventTrigger>();
this._etY = this._goY.GetComponent<UnityEngine.EventSystems.EventTrigger>();
this._etZ = this._goZ.GetComponent<UnityEngine.EventSystems.EventTrigger>();
}
#endregion
#region Method
/// <summary>
/// 選択開始時のイベント
/// </summary>
private void OnSelectDown(MoveType moveType, UnityEngine.GameObject go)
{
// ハンドルのスクリーン座標を取得
_handleScreenPos = UnityEngine.Camera.main.WorldToScreenPoint(this.transform.position);
// マウス座標を取得
var mousePosX = UnityEngine.Input.mousePosition.x;
// The pointer is projected at the handle's own screen depth, so the difference taken below is a
// grab offset that stops the handle jumping to the pointer. For example, grabbing 0.1 left of
// centre stores +0.1 on x.
var mousePosY = UnityEngine.Input.mousePosition.y;
// ハンドルとマウスの座標差を取得
_positionOffset = this.transform.position - UnityEngine.Camera.main.ScreenToWorldPoint(
new UnityEngine.Vector3(mousePosX, mousePosY, _handleScreenPos.z));
// Fires with the current position, before any movement.
if (null != OnHandleMove)
OnHandleMove(transform.position);
}
/// <summary>
/// ドラッグ中のイベント
/// </summary>
private void OnSelectDrag(MoveType moveType, UnityEngine.GameObject go)
{
// マウス座標を取得
var mousePosX = UnityEngine.Input.mousePosition.x;
var mousePosY = UnityEngine.Input.mousePosition.y;
// マウス座標にハンドルとの座標差を追加
var mousePosition = new UnityEngine.Vector3(mousePosX, mousePosY, _handleScreenPos.z);
// Reusing the pointer-down depth keeps the motion in a plane parallel to the screen. Adding the
// offset keeps the grab point under the pointer.
UnityEngine.Vector3 targetPosition = UnityEngine.Camera.main.ScreenToWorldPoint(mousePosition) + _positionOffset;
// ハンドルの座標をマウス座標に移動
UnityEngine.Vector3 position = this.transform.position;
// For a single-axis part, the other two coordinates are copied from the current position. For
// example, with MoveType.Y, x and z stay fixed and only y follows the pointer.
if (MoveType.ALL != moveType)
{
if (MoveType.X != moveType)
targetPosition.x = position.x;
if (MoveType.Y != moveType)
targetPosition.y = position.y;
if (MoveType.Z != moveType)
targetPosition.z = position.z;
}
transform.position = targetPosition;
if (null != OnHandleMove)
OnHandleMove(transform.position);
}
#endregion
}
}
