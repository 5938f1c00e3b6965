// Stands in for unity-webview (WebViewObject, an embedded web page view): the scripts only hold a reference to it.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
}
