/*
 * Animates the game's main camera from its current target, distance and around angle to new
 * values, easing over moveTime seconds in one coroutine per component. A new request stops the
 * running move and starts from wherever the camera is at that moment.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the main camera smoothly to a target, distance and around angle over moveTime seconds.
/// </summary>
public class WfCameraMoveSupport : MonoBehaviour
{
	public float moveTime = 0.5f;

	private Coroutine m_MoveCoroutine;

	public float distance
	{
		get { return GameMain.Instance.MainCamera.GetDistance(); }
		set { GameMain.Instance.MainCamera.SetDistance(value, true); }
	}

	public void StartCameraPosition(Vector3 target, float distance, Vector2 angle)
	{
		if (m_MoveCoroutine != null)
		{
			StopCoroutine(m_MoveCoroutine);
		}
		m_MoveCoroutine = StartCoroutine(CoMove(target, distance, angle));
	}

	private IEnumerator CoMove(Vector3 target, float distance, Vector2 angle)
	{
		CameraMain cam = GameMain.Instance.MainCamera;
		Vector3 fromTarget = cam.GetTargetPos();
		float fromDistance = cam.GetDistance();
		Vector2 fromAngle = cam.GetAroundAngle();
		float time = 0f;
		while (time < moveTime)
		{
			time += Time.deltaTime;
			// 加減速をつけて移動
			float rate = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(time / moveTime));
			cam.SetTargetPos(Vector3.Lerp(fromTarget, target, rate));
			cam.SetDistance(Mathf.Lerp(fromDistance, distance, rate));
			// LerpAngle takes the shorter way round, so going from 350 to 10 degrees turns 20
			// degrees, not 340.
			cam.SetAroundAngle(new Vector2(Mathf.LerpAngle(fromAngle.x, angle.x, rate), Mathf.LerpAngle(fromAngle.y, angle.y, rate)));
			yield return null;
		}
		// If moveTime is zero or less, the loop never runs and the camera jumps straight to these
		// values.
		cam.SetTargetPos(target);
		cam.SetDistance(distance);
		cam.SetAroundAngle(angle);
		m_MoveCoroutine = null;
	}
}
