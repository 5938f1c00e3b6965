using UnityEngine;

/// <summary>
/// ゲームオブジェクトが非アクティブになった時に、削除するスクリプト。
/// 
/// ゲームオブジェクトの寿命を短くし、メモリの解放を行うこと
/// ガベージを作らないようにすること。
/// ゲームオブジェクトの安易なクローンは避けるようにすること。
/// (オブジェクトは生成された時点で、一連の初期化処理が必ず走るので重い。)
/// </summary>
public class DisableToDestroy : MonoBehaviour
{
	/// <summary>
	/// 非アクティブになると呼ばれるUnityイベント
	/// </summary>
	public void OnDisable()
	{
		// Any deactivation, including a parent going inactive, destroys this object.
		Destroy(gameObject);
	}
}
