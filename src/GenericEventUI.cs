/*
 * Extends Selectable so that code can attach plain delegates to selection, move and pointer events
 * instead of subclassing. Each override first runs the base Selectable handling, which keeps
 * selection and visual transitions working. It then invokes the matching delegate only when one is
 * assigned and the control is interactable. A non-interactable control therefore still passes
 * through the base handling but raises no callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericEventUI :
UnityEngine.UI.Selectable
{
	/// <summary>
	/// These are public delegate fields, so plain assignment replaces any earlier handler, while +=
	/// combines several; an unassigned field stays null and is skipped.
	/// </summary>
	public UnityAction< BaseEventData > OnSelectCall;
	public UnityAction< BaseEventData > OnDeselectCall;
	public UnityAction< BaseEventData > OnMoveCall;
	public UnityAction< BaseEventData > OnPointerDownCall;
	public UnityAction< BaseEventData > OnPointerEnterCall;
	public UnityAction< BaseEventData > OnPointerExitCall;
	public UnityAction< BaseEventData > OnPointerUpCall;

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);

		if ( OnSelectCall != null && interactable == true )
			OnSelectCall( eventData );
	}
	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);

		if ( OnDeselectCall != null && interactable == true )
			OnDeselectCall( eventData );
	}
	/// <summary>
	/// AxisEventData derives from BaseEventData, so move events fit the same delegate type as the
	/// others.
	/// </summary>
	public override void OnMove(AxisEventData eventData)
	{
		base.OnMove(eventData);

		if ( OnMoveCall != null && interactable == true )
			OnMoveCall( eventData );
	}
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		if (OnPointerDownCall != null && interactable == true)
			OnPointerDownCall( eventData );
	}
	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);

		if (OnPointerEnterCall != null && interactable == true)
			OnPointerEnterCall( eventData );
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        if (OnPointerExitCall != null && interactable == true)
            OnPointerExitCall( eventData );
    }
	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);

		if (OnPointerUpCall != null && interactable == true)
			OnPointerUpCall( eventData );
	}
}
