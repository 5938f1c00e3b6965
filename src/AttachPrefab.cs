using UnityEngine;

/// <summary>
/// Marks a prefab attached to a character's bone, so it can be found and removed again.
/// </summary>
public class AttachPrefab : MonoBehaviour
{
}
