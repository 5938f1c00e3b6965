using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handle drawn over an object to rotate it by dragging. Nothing is drawn here; subclasses apply
/// the handle's rotation to their target after the base pass.
/// </summary>
public class GizmoRender : MonoBehaviour
{
	public UnityEvent OnBeginDrag = new UnityEvent();

	public UnityEvent OnEndDrag = new UnityEvent();

	public virtual void OnDragEnd()
	{
	}

	public virtual void OnRenderObject()
	{
	}
}
