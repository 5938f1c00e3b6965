using UnityEngine;
/// <summary>
/// 3次元ローテーションハンドルクラス
/// </summary>
public class XYZRotationHandle : MonoBehaviour, ISelfEditor
{
#region enum
/// <summary>移動種類</summary>
private enum RotateType
{
/// <summary>無し</summary>
NULL,
/// <summary>X輪</summary>
X,
/// <summary>Y輪</summary>
Y,
/// <summary>Z輪</summary>
Z
}
#endregion
// アタッチされているのがの過去のフレーム
private Vector3 memory;
#region Accessor
/// <summary>
/// Called with the new rotation whenever the euler angles differ from memory.
/// </summary>
public UnityEngine.Events.UnityAction<UnityEngine.Quaternion> OnHandleMove { get; set; }
public void TargetSet(Vector3 pos, Quaternion rot)
{
transform.rotation = rot;
transform.position = pos;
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
this.memory = Vector3.zero;
}
/// <summary>
/// 開始時に呼ばれる関数 以下の制限有り
/// コンポーネントのオン/オフで呼ばれない可能性がある為、Start関数には初期化処理を書かない
/// </summary>
void Start()
{
// ドラッグ時はカメラを動かないようにする
var cameraMoveMgr = GameMain.Instance.CameraMoveMgr;
// The camera lock is bound only when the camera manager exists, but the fade hooks are always
// bound.
if (null != cameraMoveMgr)
_myRender.OnBeginDrag.AddListener(cameraMoveMgr.Lock);
// ドラッグ中は視点移動を動かないようにする
_myRender.OnBeginDrag.AddListener(SceneEdit.Instance.UIAutoFade.CancelAutoView);
if (null != cameraMoveMgr)
_myRender.OnEndDrag.AddListener(cameraMoveMgr.UnLock);
_myRender.OnEndDrag.AddListener(SceneEdit.Instance.UIAutoFade.StartAutoView);
}
/// <summary>
/// 全てのUpdate関数が呼ばれた後に呼ばれる関数
/// </summary>
private void LateUpdate()
{
Vector3 euler = transform.rotation.eulerAngles;
// Compared componentwise against memory, which then takes the new angles, so only a change fires.
if (memory.x != euler.x || memory.y != euler.y || memory.z != euler.z)
{
if (null != OnHandleMove)
OnHandleMove(transform.rotation);
memory = euler;
}
// Looked up every frame with GetComponent; OnDragEnd is called every frame, not only at the end of
// a drag.
GizmoRender gr = GetComponent<GizmoRender>();
gr.OnDragEnd();
}
#endregion
#region ISelfEditor
void ISelfEditor.ValueReset()
{
}
void ISelfEditor.FindObject()
{
}
#endregion
#region Method
System.Collections.IEnumerator BeforeRotate()
{
memory = this.transform.rotation.eulerAngles;
yield return null;
}
#endregion
public GizmoRender _myRender;
}
