/*
 * Provides a DebugLog method whose body is empty, so calling it does nothing.
 */
using UnityEngine;

namespace SCENE_EDIT
{
    /// <summary>
    /// デバック用かつ開発第一弾のAsset前提のEvent内容がみたかった時に使うスクリプト
    /// </summary>
	public class EventDebug : MonoBehaviour
    {
        public void DebugLog()
        {

        }
    }
}
