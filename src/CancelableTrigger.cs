/*
 * Turns off an EventTrigger on the same object once a drag moves more than 10 units from where it
 * began, so the drag does not also fire the trigger's click. The trigger is turned back on when
 * the drag ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public partial class CancelableTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    
    EventTrigger _eventTrigger;
    
    float _cancelDistance = 10;
    
    Vector2 _dragStartPosition;
    
    void Start()
    {
        _eventTrigger = GetComponent<EventTrigger>();
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        float pointerDistanceSinceBegin = (eventData.position-_dragStartPosition).magnitude;
        
        if(pointerDistanceSinceBegin > _cancelDistance)
        {
            _eventTrigger.enabled = false;
        }
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        _eventTrigger.enabled = true;
        
        print("Pointer click Canceled!");
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragStartPosition = eventData.position;
    }
}
