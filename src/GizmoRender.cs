using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handle over an object to rotate it by dragging one of its three rings, about the transform's
/// own x, y and z axes. Nothing is drawn: a press is hit-tested against the rings on screen through
/// the main camera, and the render pass turns this transform; subclasses apply the handle's
/// rotation to their target after the base pass.
/// </summary>
public class GizmoRender : MonoBehaviour
{
	public UnityEvent OnBeginDrag = new UnityEvent();

	public UnityEvent OnEndDrag = new UnityEvent();

	// The rings' radius in world units, and how near to one, in pixels, a press must come.
	public float m_fRingRadius = 0.15f;
	public float m_fHitPixels = 24f;

	// The dragged ring's axis (zero when there is no drag), and at the press the rotation and the
	// pointer's point on the ring's plane, from the centre.
	private Vector3 m_vDragAxis;
	private Quaternion m_qDragStart;
	private Vector3 m_vDragFrom;

	/// <summary>Ends the drag once the pointer is let go.</summary>
	public virtual void OnDragEnd()
	{
		Vector3 pos;
		bool down;
		if (!Pointer(out pos, out down))
		{
			EndDrag();
		}
	}

	public virtual void OnRenderObject()
	{
		Vector3 pos;
		bool down;
		Camera cam = Camera.main;
		if (!Pointer(out pos, out down) || cam == null)
		{
			EndDrag();
			return;
		}
		Vector3 to;
		if (m_vDragAxis == Vector3.zero)
		{
			m_vDragAxis = down ? HitRing(cam, pos) : Vector3.zero;
			if (m_vDragAxis != Vector3.zero && OnRingPlane(cam, pos, out m_vDragFrom))
			{
				m_qDragStart = transform.rotation;
				OnBeginDrag.Invoke();
			}
			else
			{
				m_vDragAxis = Vector3.zero;
			}
		}
		else if (OnRingPlane(cam, pos, out to))
		{
			// The signed angle about the axis from the pressed point to the pointer's.
			float angle = Mathf.Atan2(Vector3.Dot(Vector3.Cross(m_vDragFrom, to), m_vDragAxis), Vector3.Dot(m_vDragFrom, to)) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, m_vDragAxis) * m_qDragStart;
		}
	}

	private void EndDrag()
	{
		if (m_vDragAxis != Vector3.zero)
		{
			m_vDragAxis = Vector3.zero;
			OnEndDrag.Invoke();
		}
	}

	// The first touch, else the mouse's left button: whether it is held, where, and whether it
	// went down this frame.
	private static bool Pointer(out Vector3 pos, out bool down)
	{
		TouchUty.TouchInfo phase = TouchUty.GetTouch();
		if (phase != TouchUty.TouchInfo.None)
		{
			pos = TouchUty.GetTouchPosition();
			down = phase == TouchUty.TouchInfo.Began;
			return phase != TouchUty.TouchInfo.Ended && phase != TouchUty.TouchInfo.Canceled;
		}
		pos = Input.mousePosition;
		down = Input.GetMouseButtonDown(0);
		return Input.GetMouseButton(0);
	}

	// The axis of the ring that passes nearest the pointer on screen, within m_fHitPixels; else zero.
	private Vector3 HitRing(Camera cam, Vector3 pointer)
	{
		Vector3 hit = Vector3.zero;
		float best = m_fHitPixels;
		Vector3[] axes = { transform.right, transform.up, transform.forward };
		for (int i = 0; i < 3; i++)
		{
			for (int k = 0; k < 64; k++)
			{
				float a = k * Mathf.PI / 32f;
				Vector3 p = transform.position + (axes[(i + 1) % 3] * Mathf.Cos(a) + axes[(i + 2) % 3] * Mathf.Sin(a)) * m_fRingRadius;
				Vector3 screen = cam.WorldToScreenPoint(p);
				float d = ((Vector2)(screen - pointer)).magnitude;
				if (screen.z > 0f && d < best)
				{
					best = d;
					hit = axes[i];
				}
			}
		}
		return hit;
	}

	// Where the ray through the pointer meets the dragged ring's plane, from the centre; false when
	// the plane is seen edge on.
	private bool OnRingPlane(Camera cam, Vector3 pointer, out Vector3 point)
	{
		Ray ray = cam.ScreenPointToRay(pointer);
		float facing = Vector3.Dot(ray.direction, m_vDragAxis);
		point = Vector3.zero;
		if (Mathf.Abs(facing) < 0.0001f)
		{
			return false;
		}
		point = ray.origin + ray.direction * (Vector3.Dot(transform.position - ray.origin, m_vDragAxis) / facing) - transform.position;
		return true;
	}
}
