/*
 * Fades the camera out immediately, polls once a second until CharacterMgr is null or no longer
 * busy, and then loads SceneFirstDownload.
 */
using System.Collections;
using UnityEngine;
public class SceneFirst : MonoBehaviour
{
private WebViewObject m_webViewObject;
private void Start()
{
GameMain.Instance.MainCamera.FadeOut(0f, false, null, true, default(Color));
base.StartCoroutine(this.WaitLoad());
}
private IEnumerator WaitLoad()
{
while (true)
{
if (GameMain.Instance.CharacterMgr == null)
{
break;
}
if (!GameMain.Instance.CharacterMgr.IsBusy())
{
break;
}
yield return new WaitForSeconds(1f);
}
GameMain.Instance.LoadScene("SceneFirstDownload");
yield break;
}
private void Update()
{
}
}
