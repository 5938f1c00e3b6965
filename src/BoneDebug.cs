/*
 * Unity component that only holds a public gizmo-drawing flag, with no behaviour of its own.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class BoneDebug : MonoBehaviour
{
    public bool m_bDrawGizmo;
}
