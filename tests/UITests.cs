using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UITests
{
	public UITests()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void SliderClampsRoundsAndReportsOnlyChanges()
	{
		var slider = new GameObject("Slider").AddComponent<Slider>();
		var reported = new List<float>();
		slider.onValueChanged.AddListener(v => reported.Add(v));

		slider.minValue = 1;
		slider.maxValue = 10;
		slider.wholeNumbers = true;
		slider.value = 3.4f;
		slider.value = 3.2f;
		slider.value = 25f;
		slider.maxValue = 5;

		Assert.Equal(new List<float> { 1f, 3f, 10f, 5f }, reported);
		Assert.Equal(5f, slider.value);
	}

	[Fact]
	public void ToggleGroupKeepsOneToggleOn()
	{
		var group = new GameObject("Group").AddComponent<ToggleGroup>();
		var first = new GameObject("First").AddComponent<Toggle>();
		var second = new GameObject("Second").AddComponent<Toggle>();
		first.isOn = true;
		first.group = group;
		second.group = group;
		var firstReports = new List<bool>();
		first.onValueChanged.AddListener(v => firstReports.Add(v));

		second.isOn = true;
		Assert.False(first.isOn);
		Assert.Equal(new List<bool> { false }, firstReports);

		// The last toggle on cannot be switched off while the group does not allow it.
		second.isOn = false;
		Assert.True(second.isOn);
		group.allowSwitchOff = true;
		second.isOn = false;
		Assert.False(group.AnyTogglesOn());
	}

	[Fact]
	public void EventTriggerRunsOnlyEntriesOfTheEventType()
	{
		var go = new GameObject("Handle");
		var trigger = go.AddComponent<EventTrigger>();
		var calls = new List<string>();
		foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.Drag })
		{
			var entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddListener(data => calls.Add(type + ":" + ((PointerEventData)data).position.x));
			trigger.triggers.Add(entry);
		}
		var eventData = new PointerEventData(null);
		eventData.position = new Vector2(7, 0);

		Assert.True(ExecuteEvents.Execute(go, eventData, ExecuteEvents.dragHandler));
		Assert.Equal(new List<string> { "Drag:7" }, calls);
	}

	[Fact]
	public void ButtonIgnoresClicksWhileNotInteractable()
	{
		var panel = new GameObject("Panel");
		var group = panel.AddComponent<CanvasGroup>();
		var go = new GameObject("Button");
		go.transform.SetParent(panel.transform, false);
		var button = go.AddComponent<Button>();
		int clicks = 0;
		button.onClick.AddListener(() => clicks++);
		var click = new PointerEventData(null);

		button.interactable = false;
		ExecuteEvents.Execute(go, click, ExecuteEvents.pointerClickHandler);
		button.interactable = true;
		group.interactable = false;
		ExecuteEvents.Execute(go, click, ExecuteEvents.pointerClickHandler);
		group.interactable = true;
		ExecuteEvents.Execute(go, click, ExecuteEvents.pointerClickHandler);

		Assert.Equal(1, clicks);
	}
}
