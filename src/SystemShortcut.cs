using UnityEngine;

/// <summary>
/// System shortcut menu of the hub; nothing in the scripts opens it, so it holds no behaviour.
/// </summary>
public class SystemShortcut : MonoBehaviour
{
}
