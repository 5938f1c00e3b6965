// Stands in for Ultimate Orbit Camera (the orbit camera add-on): the camera circles a target at a distance, dragged and zoomed by the user.
using System;
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
	[Serializable]
	public class CameraMoveSupport
	{
		// The around angle the camera had when user control was last switched off.
		public Vector2 saveAngle;
	}

	public Transform target;
	public float distance = 3f;
	public float minDistance = 0.1f;
	public float maxDistance = 20f;
	// Degrees per pixel dragged, distance per scroll step, target move per pixel.
	public float xSpeed = 1f;
	public float ySpeed = 1f;
	public float zoomSpeed = 1f;
	public float moveSpeed = 1f;
	public float yMinLimit = -80f;
	public float yMaxLimit = 80f;
	public CameraMoveSupport camMoveSupport = new CameraMoveSupport();

	// x: around the vertical axis, y: up and down.
	float x;
	float y;
	Vector3 m_vLastMouse;
	GameObject m_goOwnTarget;

	void Awake()
	{
		if (target == null)
		{
			// A target of its own, kept across scene loads like the camera it belongs to.
			m_goOwnTarget = new GameObject("UltimateOrbitCamera Target");
			DontDestroyOnLoad(m_goOwnTarget);
			target = m_goOwnTarget.transform;
		}
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x > 180f ? angles.x - 360f : angles.x;
		m_vLastMouse = Input.mousePosition;
	}

	void OnDestroy()
	{
		if (m_goOwnTarget != null)
		{
			Destroy(m_goOwnTarget);
		}
	}

	void OnDisable()
	{
		camMoveSupport.saveAngle = GetAroundAngle();
	}

	public void SetTargetPos(Vector3 pos)
	{
		target.position = pos;
		Apply();
	}

	public void SetDistance(float f_fDistance)
	{
		distance = f_fDistance;
		Apply();
	}

	public void SetAroundAngle(Vector2 angle)
	{
		x = angle.x;
		y = angle.y;
		Apply();
	}

	public Vector2 GetAroundAngle()
	{
		return new Vector2(x, y);
	}

	void LateUpdate()
	{
		// Left drag turns the camera, right drag moves the target in the view plane, the wheel zooms.
		Vector3 mouse = Input.mousePosition;
		Vector3 delta = mouse - m_vLastMouse;
		m_vLastMouse = mouse;
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			x += delta.x * xSpeed;
			y -= delta.y * ySpeed;
		}
		else if (Input.GetMouseButton(1) && !Input.GetMouseButtonDown(1))
		{
			target.position -= (transform.right * delta.x + transform.up * delta.y) * moveSpeed * 0.01f;
		}
		distance -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
		Apply();
	}

	/// <summary>
	/// Limits the angles and the distance, then puts the camera distance behind the target along
	/// the orbit rotation, looking at it.
	/// </summary>
	void Apply()
	{
		y = ClampAngle(y, yMinLimit, yMaxLimit);
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		Quaternion rotation = Quaternion.Euler(y, x, 0f);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
	}

	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
