using System;
using UnityEngine;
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
		Action onLasting = () => lasting++;
		actions.Add(onLasting);
		actions.Add(() => once++, true);

		actions.Invoke();
		actions.Invoke();
		Assert.Equal(2, lasting);
		Assert.Equal(1, once);

		actions.Remove(onLasting);
		actions.Invoke();
		Assert.Equal(2, lasting);
	}

	[Fact]
	public void TouchUtyTakesAMoveWithoutMotionForAStationaryTouch()
	{
		EngineHost.Reset();
		Assert.Equal(TouchUty.TouchInfo.None, TouchUty.GetTouch());

		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(10f, 20f) });
		Assert.Equal(TouchUty.TouchInfo.Stationary, TouchUty.GetTouch());
		Input.SetAxis("Mouse X", 0.5f);
		Assert.Equal(TouchUty.TouchInfo.Moved, TouchUty.GetTouch());
	}

	[Fact]
	public void MobileSensorDropsRotationDriftBelowTheThreshold()
	{
		EngineHost.Reset();
		Input.gyro.rotationRateUnbiased = new Vector3(0.0004f, 0.002f, -0.0009f);

		Assert.Equal(new Vector3(0f, 0.002f, 0f), MobileSensor.RotationRateUnbiased());
		Assert.True(Input.gyro.enabled);
	}
}
