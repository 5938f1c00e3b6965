/*
 * Exercises the small helper scripts one at a time: a callback list with one-shot entries, touch
 * classification, gyro drift filtering, a billboard with a locked axis, a rotation gizmo dragging
 * a limited bone, a flat line mesh, a change-detecting setter, an action queue, a fading window
 * and a tab panel. Tests that touch the engine begin with EngineHost.Reset so objects, input and
 * time from earlier tests do not carry over. They then drive frames with EngineHost.Step and fake
 * input through Input.SetTouches and Input.SetAxis.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small scripts brought in with the build: one job each.</summary>
public class ScriptTests
{
	[Fact]
	public void PermTempActionRunsATempCallbackOnceAndALastingOneUntilRemoved()
	{
		PermTempAction actions = new PermTempAction();
		int lasting = 0;
		int once = 0;
		// Held in a variable so Remove receives the same delegate that Add registered.
		Action onLasting = () => lasting++;
		actions.Add(onLasting);
		// The true argument marks this callback as one-shot, so it runs on the first Invoke only.
		actions.Add(() => once++, true);

		actions.Invoke();
		actions.Invoke();
		Assert.Equal(2, lasting);
		Assert.Equal(1, once);

		actions.Remove(onLasting);
		actions.Invoke();
		// After removal the lasting count stays at 2 through a third Invoke.
		Assert.Equal(2, lasting);
	}

	[Fact]
	public void TouchUtyTakesAMoveWithoutMotionForAStationaryTouch()
	{
		EngineHost.Reset();
		Assert.Equal(TouchUty.TouchInfo.None, TouchUty.GetTouch());

		// A touch reported as Moved with no mouse-axis motion is classified Stationary; once Mouse
		// X is nonzero, the same touch counts as Moved.
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(10f, 20f) });
		Assert.Equal(TouchUty.TouchInfo.Stationary, TouchUty.GetTouch());
		Input.SetAxis("Mouse X", 0.5f);
		Assert.Equal(TouchUty.TouchInfo.Moved, TouchUty.GetTouch());
	}

	[Fact]
	public void MobileSensorDropsRotationDriftBelowTheThreshold()
	{
		EngineHost.Reset();
		// The components 0.0004 and -0.0009 are zeroed while 0.002 survives, so the drift
		// threshold lies between 0.0009 and 0.002; reading the rate also leaves the gyro enabled.
		Input.gyro.rotationRateUnbiased = new Vector3(0.0004f, 0.002f, -0.0009f);

		Assert.Equal(new Vector3(0f, 0.002f, 0f), MobileSensor.RotationRateUnbiased());
		Assert.True(Input.gyro.enabled);
	}

	/// <summary>A bone limit: at most 30 degrees from the default rotation.</summary>
	class ThirtyDegreeLimit : RootMotion.FinalIK.RotationLimit
	{
		protected override Quaternion LimitRotation(Quaternion rotation)
		{
			// A unit quaternion's angle is 2·acos(|w|); the absolute value treats q and -q alike,
			// and Clamp01 keeps float error inside acos's domain. For example, a 90° turn about z
			// has w ≈ 0.707, which gives 90.
			float angle = 2f * Mathf.Acos(Mathf.Clamp01(Mathf.Abs(rotation.w))) * Mathf.Rad2Deg;
			// Past the limit, slerping from identity by 30/angle scales the turn down to exactly
			// 30 degrees about the same axis; for 90° the factor is 1/3.
			return angle <= 30f ? rotation : Quaternion.Slerp(Quaternion.identity, rotation, 30f / angle);
		}
	}

	[Fact]
	public void BillboardWithALockedAxisFacesTheCameraFromAwayFromItsParent()
	{
		EngineHost.Reset();
		Transform parent = new GameObject("Parent").transform;
		Billboard board = new GameObject("Board").AddComponent<Billboard>();
		board.transform.SetParent(parent, false);
		board.transform.localPosition = new Vector3(5f, 0f, 0f);
		board.m_eLockLocal = Billboard.LOCK.LOCK_Y;
		board.m_targetCamera = new GameObject("Camera").transform;
		board.m_targetCamera.position = new Vector3(8f, 3f, 5f);
		// The board is at (5,0,0) and the camera at (8,3,5), so with y locked the facing direction
		// is (3,0,5) and the 3-unit height difference is ignored.
		EngineHost.Step(10);

		// Turned about its own y axis only, towards the camera, and still there frame after frame.
		Assert.True(Vector3.Dot(new Vector3(3f, 0f, 5f).normalized, board.transform.forward) > 0.9999f);
		// Up staying on world up shows that the board never tilts towards the camera's height.
		Assert.True(Vector3.Dot(Vector3.up, board.transform.up) > 0.9999f);
	}

	[Fact]
	public void RotationGizmoOfALimitedBoneKeepsTheBoneInItsLimit()
	{
		EngineHost.Reset();
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -2f);
		Transform bone = new GameObject("Bone").transform;
		bone.SetParent(new GameObject("Parent").transform, false);
		bone.gameObject.AddComponent<ThirtyDegreeLimit>();
		GizmoRenderTarget gizmo = new GameObject("Gizmo").AddComponent<GizmoRenderTarget>();
		gizmo.target_trans = bone;
		// One frame lets the gizmo start and size its ring before the drag begins.
		EngineHost.Step();

		// A quarter turn along the z ring, from one diagonal to the next.
		float r = gizmo.m_fRingRadius;
		// (r,r,0) scaled to length r lies at 45° on the ring, and (-r,r,0) lies at 135°, so the
		// drag asks for a 90° turn about z.
		Vector2 from = cam.WorldToScreenPoint(new Vector3(r, r, 0f).normalized * r);
		Vector2 to = cam.WorldToScreenPoint(new Vector3(-r, r, 0f).normalized * r);
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = from });
		EngineHost.Step();
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = to });
		EngineHost.Step();
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = to });
		EngineHost.Step();

		// The requested 90° is cut to the limit's 30° about z; a dot near 1 means the two
		// rotations coincide.
		Assert.True(Quaternion.Dot(Quaternion.AngleAxis(30f, Vector3.forward), bone.localRotation) > 0.9999f);
	}

	[Fact]
	public void FlatLineMeshGetsWholeTriangles()
	{
		EngineHost.Reset();
		LineRendererSimpleFlat line = new GameObject("Line").AddComponent<LineRendererSimpleFlat>();
		// A frame passes first so the new component runs its start before the vertex count
		// changes.
		EngineHost.Step();
		line.SetVertexCount(4);

		// Four segments between ten vertices: two triangles each.
		Mesh mesh = line.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(10, mesh.vertexCount);
		Assert.Equal(4 * 2 * 3, mesh.triangles.Length);
	}

	[Fact]
	public void SetClassAssignsOverANullValue()
	{
		string value = null;
		Assert.True(SetPropertyUtility.SetClass(ref value, "set"));
		Assert.Equal("set", value);
		// Setting the same value again returns false, meaning nothing changed.
		Assert.False(SetPropertyUtility.SetClass(ref value, "set"));
	}

	[Fact]
	public void ActionHolderRunOnAnEmptyListTakesActionsAfterwards()
	{
		EngineHost.Reset();
		rentara.ActionHolder holder = new rentara.ActionHolder();
		// Starting the coroutine with nothing queued ends at once, yet the holder must still
		// accept and run an action added afterwards.
		holder.StartActionCoroutine();
		Assert.False(holder.IsCoroutineRunning);

		int ran = 0;
		holder.AddAction(() => ran++);
		// No frame is stepped, so StartAction runs the queued action synchronously.
		holder.StartAction();
		Assert.Equal(1, ran);
	}

	[Fact]
	public void WindowOpenedDuringItsCloseFadeStaysOpen()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("Window");
		go.AddComponent<CanvasGroup>();
		uGUIWindow window = go.AddComponent<uGUIWindow>();
		window.Open();
		EngineHost.Step(30);
		window.Close();
		// Five frames interrupt the close fade partway through.
		EngineHost.Step(5);
		window.Open();
		EngineHost.Step(30);

		// After reopening, the window must be fully shown (active, alpha 1 and interactable), not
		// left in a half-faded closed state.
		Assert.True(go.activeSelf);
		Assert.Equal(1f, window.MyCanvas.alpha);
		Assert.True(window.MyCanvas.interactable);
	}

	[Fact]
	public void TabPanelListsItsActiveTabsOnlyEvenBeforeItIsShown()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("Tabs");
		// The panel starts inactive so UpdateChildren is tested before the panel has ever been
		// shown.
		go.SetActive(false);
		UIWFTabPanel panel = go.AddComponent<UIWFTabPanel>();
		UIWFTabButton shown = null;
		foreach (string name in new[] { "Shown", "Hidden" })
		{
			GameObject tab = new GameObject(name);
			tab.transform.SetParent(go.transform, false);
			UIWFTabButton button = tab.AddComponent<UIWFTabButton>();
			shown = shown ?? button;
		}
		// The second child, Hidden, is deactivated, so only Shown should be listed, both while the
		// panel is inactive and after it is activated.
		go.transform.GetChild(1).gameObject.SetActive(false);

		panel.UpdateChildren();
		Assert.Equal(new[] { shown }, panel.button_list);
		go.SetActive(true);
		panel.UpdateChildren();
		Assert.Equal(new[] { shown }, panel.button_list);
	}
}
