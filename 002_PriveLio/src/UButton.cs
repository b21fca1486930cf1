/*
 * Turns raw pointer events into two hooks for subclasses, so that the pressed look is on only
 * while the pointer is both held and inside. Awake registers four EventTrigger entries and then
 * calls Initialize. The isIn and isDown flags decide the hooks: leaving while held calls
 * OnHoverOut, and re-entering while held calls OnHoverOver again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Hover 이벤트를 NGUI 수준의 만듦새를로 만들자.
/// </summary>
[RequireComponent( typeof( EventTrigger ) )]
public abstract class UButton : MonoBehaviour
{
    #region EventTrigger
    /// <summary>
    /// Assigned by Reset when the component is added or reset in the editor, and kept by
    /// serialization because Awake adds entries to it.
    /// </summary>
    [SerializeField][HideInInspector] private EventTrigger et;

    private bool isIn;
    private bool isDown;

    private void Awake()
    {
        AddEvent( EventTriggerType.PointerEnter, OnPointerEnter );
        AddEvent( EventTriggerType.PointerDown, OnPointerDown );
        AddEvent( EventTriggerType.PointerUp, OnPointerUp );
        AddEvent( EventTriggerType.PointerExit, OnPointerExit );

        Initialize();
    }

    private void Reset()
    {
        et = GetComponent<EventTrigger>();
    }

    private void AddEvent( EventTriggerType eventType, UnityAction<BaseEventData> callback )
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener( callback );

        et.triggers.Add( entry );
    }

    private void OnPointerEnter( BaseEventData data )
    {
        isIn = true;
        if( isDown )
            OnHoverOver();
    }

    private void OnPointerDown( BaseEventData data )
    {
        isDown = true;

        OnHoverOver();
    }

    private void OnPointerUp( BaseEventData data )
    {
        isDown = false;

        // A release outside was already handled by OnPointerExit, so only a release inside calls
        // OnHoverOut here.
        if( isIn )
            OnHoverOut();
    }

    private void OnPointerExit( BaseEventData data )
    {
        isIn = false;

        if( isDown )
            OnHoverOut();
    }
    #endregion

    protected abstract void OnHoverOver();
    protected abstract void OnHoverOut();

    protected virtual void Initialize()
    {

    }
}
