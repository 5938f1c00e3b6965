// Stands in for ImmersiveModeEnabler (hides the Android system bars): a host with no system bars, so there is nothing to hide.
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour
{
}
