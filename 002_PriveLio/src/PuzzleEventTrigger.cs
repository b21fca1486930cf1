/*
 * Receives pointer down, drag and up events from Unity's EventSystem through its handler
 * interfaces and forwards each one to its own delegate. An unset delegate makes that event do
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Hands the board's pointer events to the delegates set on it.
public class PuzzleEventTrigger : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public delegate void EventTriggerDel(PointerEventData eventData);

	public EventTriggerDel onPointerDown;
	public EventTriggerDel onDrag;
	public EventTriggerDel onPointerUp;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPointerDown != null)
			onPointerDown(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (onDrag != null)
			onDrag(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onPointerUp != null)
			onPointerUp(eventData);
	}
}
