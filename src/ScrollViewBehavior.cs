/*
 * Drives a one-axis carousel over itemCount items, which subclasses supply through CreateList and
 * ObjectAtIndex. Everything hangs on the scalar _currentPosition, where item i rests at
 * _springLength + i * distanceBetweenItems. Touch callbacks and axis or button input move that
 * position. ScrollUpdate then runs a state machine for coasting, eased moves and end springs, and
 * derives _currentItem from the position. UpdateDelegate raises OnItemSelected when the index
 * changes, and UpdateItemPositions places, scales, shows or hides each item by its distance from
 * the position. With repeating set the range wraps; without it the ends rubber-band.
 */
using UnityEngine;

public abstract class ScrollViewBehavior : TouchArea 
{
    #region Variables
    #region Public Variables
    public enum ListType
    {
        Helmets,
        Cars,
        Levels,
    }

    /// <summary>
    /// Motion modes that ScrollUpdate advances. Sliding coasts on _swipingDelta, CameraMoving eases
    /// toward a target item, EnteringSpring and ReturningSpring handle overshoot past an end, and
    /// None rests or snaps back to the current item.
    /// </summary>
    private enum ScrollState
    {
        None,
        Sliding,
        CameraMoving,
        EnteringSpring,
        ReturningSpring,
    }

    public bool snapToClosest = true;
    public bool repeating = true;
    public bool vertical;
    public float itemScaleFactor = 1;
    public float minObjectScale = .5f;
    public float minObjectOpacity = 1f;
    public float distanceItemVisible = 100.0f;
    public float scalingMaxDistance = 100.0f;
    public float scalingMinDistance = 50.0f;
    public float distanceBetweenItems = 70.0f;
    public float inputControlSpeed = 600;
    
    [HideInInspector]
    public float fullScrollingLength;
    
    /// <summary>
    /// Caps fling speed in TouchEnded and converts _swipingDelta into position units per second
    /// while sliding; it also scales delta against spring overshoot.
    /// </summary>
    const float MAX_SCROLL_SWIPING_DELTA = 60;
    /// <summary>
    /// Analog input stores a tenth of its per-call movement as _swipingDelta, so releasing the
    /// stick leaves some momentum.
    /// </summary>
    const float INPUT_CONTROL_MULTIPLIER = 10;
    
    public bool inputControlEnabled;
    #endregion

    #region Private Variables
    private bool _inputUsed;
    private bool _touchEndedThisFrame;
    private float _previousInput;
    #endregion

    #region Protected Variables
    /// <summary>
    /// Must be set by CreateList before the range or layout is computed; zero makes ScrollUpdate
    /// return at once.
    /// </summary>
    protected int itemCount;
    #endregion

    #region New Variables
    private int _currentItem;
	private int _previousItem = -1;
    protected float _scrollMinPosition;
    protected float _scrollMaxPosition;
    protected float _fullScrollingLength;

    /// <summary>
    /// -2 means no finger owns the list; any value above -2 is the id of the controlling touch.
    /// </summary>
    private int _currentTouchIndex = -2;
    private bool _touchMovedEnoughToStartScrolling;
    private float _swipingDelta;
    /// <summary>
    /// Dead zone, in input units, that a touch must cross before it scrolls the list.
    /// </summary>
    private float _distanceToStartScrolling = 3.0f; 

    private int _deltaDataCount = 0;

    /// <summary>
    /// Matches the default _springLength of 30, which is item 0's rest position.
    /// </summary>
    protected float _currentPosition = 30;
    /// <summary>
    /// Size of the spring zone before item 0 and after the last item; _scrollMinPosition equals it.
    /// </summary>
    protected float _springLength = 30;
    private ScrollState _scrollState;
    private float _swipeStartPosition;
    private float _swipeStartListPosition;
    private float _swipeLastPosition;
    private float _snapSpeed = 1.0f;

    private float _cameraMoveTimePosition;
    private float _cameraMoveTime;
    private float _cameraStartingPosition;
    private float _cameraMovementLength;
    private float _cameraMovementPosition;

    /// <summary>
    /// While a touch is held, _fingerIdleCounter counts ScrollUpdate calls since the last move;
    /// after 6 idle calls the momentum is dropped.
    /// </summary>
    private bool _fingerIdleCounterEnabled;
    private int _fingerIdleCounter;
    #endregion
    #endregion

    #region Get/Set
    public int CurrentItem
    {
        get
        {
            return _currentItem;
        }
        set
        {
            // Clamps to [0, itemCount-1] and jumps there without easing. For example, 5 items and
            // value 7 give 4 and a position of _springLength + 4 * distanceBetweenItems.
            int highestPosibleInt = itemCount - 1;
            int newValue = Mathf.Min(highestPosibleInt, value);
            newValue = Mathf.Max(newValue, 0);
            _currentItem = newValue;
            _currentPosition = _springLength + newValue * distanceBetweenItems;
            UpdateDelegate();
            UpdateItemPositions();
        }
    }

    public int ItemCount
    {
        get { return itemCount; }
    }

    public float SpringLength
    {
        get { return _springLength; }
        // Keeps the scroll bounds in step with the new spring length.
        set
        {
            _springLength = value;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    #endregion

    #region Abstract
    public delegate void ItemSelectedDelegate(GameObject item, ScrollViewBehavior sender);
    public event ItemSelectedDelegate OnItemSelected;

    public abstract void CreateList();
    public abstract GameObject ObjectAtIndex(int index, bool loadIfNotInCache);

    public abstract void ObjectHidden(GameObject item);
    
    #endregion

    #region Public Methods
    /// <summary>
    /// Finger distance from the swipe start, which TouchMoved resets when the dead zone is first
    /// crossed.
    /// </summary>
    public float currentScrollDistance()
    {
        return Mathf.Abs(_swipeLastPosition - _swipeStartPosition);
    }
    #endregion

    #region MonoBehaviour Functions
    
    protected override void Start () {
        base.Start();
    }

    bool isCreated;
    protected virtual void OnEnable()
    {
        // The list is built once per component, on the first enable.
        if (isCreated) return;
        
        Debug.Log("CREATING CAR LIST A");
        
        CreateList();
        ItemCountChanged();
        isCreated = true;
    }

    protected virtual void ItemCountChanged() {
        // For example, 5 items 70 apart with a 30 spring give a length of 280, min 30 and max 310;
        // a full wrap is that length plus one spacing, 350.
        _fullScrollingLength = (itemCount - 1) * distanceBetweenItems;
        _scrollMinPosition = _springLength;
        _scrollMaxPosition = _fullScrollingLength + _springLength;
    }

    public override void ScrollUpdate()
    {
        if( itemCount == 0 ) {
            return;
        }
        
        float currentInput = 0f;
        // Device input is read only when enabled, when no finger holds the list and when no touch
        // ended since the last call.
        if (inputControlEnabled && _currentTouchIndex < -1 && !_touchEndedThisFrame)
        {
            currentInput = Input.GetAxis("HorizontalP1");
            if (currentInput==0) {
                currentInput = Input.GetAxis("HorizontalP2");
            }
            
            bool itemGoalAchieved = false;
            // After negation, +1 moves to the next item.
            currentInput = -currentInput;
            // Only the move from rest to full deflection counts as a step, so holding the stick
            // does not repeat. Stepping past the last item wraps to 0, and stepping back from 0
            // wraps to the last.
            if (_previousInput == 0 && currentInput == 1) {
                int itemIndex = _currentItem >= itemCount-1 ? 0 : _currentItem+1;
                GoToItem( itemIndex );
                itemGoalAchieved = true;
            } else if (_previousInput == 0 && currentInput == -1) {
                int itemIndex = _currentItem <= 0 ? itemCount-1 : _currentItem-1;
                GoToItem( itemIndex );
                itemGoalAchieved = true;
            }
            
            if (currentInput == 0 
                && _scrollState != ScrollState.CameraMoving) {
                // Shoulder buttons step while held. Each step starts a CameraMoving ease, which
                // blocks this branch, so the next step begins once the 0.2 s move finishes.
                if (Input.GetButton ("R1R2P1") || Input.GetButton ("R1R2P2")) {
                    int itemIndex = _currentItem <= 0 ? itemCount-1 : _currentItem-1;
                    GoToItem(itemIndex);
                    itemGoalAchieved = true;
                } else if (Input.GetButton ("L1L2P1") || Input.GetButton ("L1L2P2")) {
                    int itemIndex = _currentItem >= itemCount-1 ? 0 : _currentItem+1;
                    GoToItem(itemIndex);
                    itemGoalAchieved = true;
                }
            }
            
            // Partial deflection scrolls continuously. For example, input 1 at speed 600 over 16
            // ms moves the list 9.6 units and leaves a delta of 0.96.
            if (!itemGoalAchieved && currentInput != 0 ) 
            {
                _currentPosition += currentInput * inputControlSpeed * Time.deltaTime;
                _swipingDelta = currentInput * (inputControlSpeed/INPUT_CONTROL_MULTIPLIER) * Time.deltaTime;
                _inputUsed = true;
                _scrollState = ScrollState.None;
                if( _currentPosition < _scrollMinPosition ) {
                    if( repeating ) {
                        // Repeating lists wrap by one full loop, itemCount * distanceBetweenItems.
                        _currentPosition += _fullScrollingLength + distanceBetweenItems;
                    } else {
                        // Non-repeating lists resist past the end: an overshoot of 0 to 200 units
                        // is mapped through a sine to at most _springLength. For example, 100 past
                        // the end with spring 30 gives sin(pi/4)*30, about 21.
                        float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMinPosition) / 200.0f), 1);
                        float displacement = Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
                        _currentPosition = _scrollMinPosition - displacement;
                    }
                } else if( _currentPosition > _scrollMaxPosition ) {
                    if( repeating ) {
                        _currentPosition -= _fullScrollingLength + distanceBetweenItems;
                    } else {
                        float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMaxPosition) / 200.0f), 1);
                        float displacement = Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
                        _currentPosition = _scrollMaxPosition + displacement;
                    }
                }
            }
            else
            {
                // When input stops after driving the list, Sliding takes over, so the leftover
                // delta coasts and then snaps.
                if(_inputUsed)
                {
                    _inputUsed = false;
                    _scrollState = ScrollState.Sliding;
                }
            }
            _previousInput = currentInput;
        }
        
		if( repeating ) {
            // Rounds the offset to the nearest item. With spring 30 and spacing 70, position 135
            // gives 105/70+0.5 = 2.0, item 2, while 134 gives item 1. Position -20 gives -0.21,
            // which floors to -1 and wraps to the last item.
            float nearestItemIndex = Mathf.Floor(_currentPosition - _springLength) / distanceBetweenItems + 0.5f;
            int itemIndex;
            if( nearestItemIndex < 0 ) {
                itemIndex = (int)Mathf.Floor(nearestItemIndex);
                if( itemIndex < 0 ) {
                    itemIndex += itemCount;
                }
            } else {
                itemIndex = (int)nearestItemIndex;
            }
            _currentItem = itemIndex%itemCount;
        } else {
            _currentItem = Mathf.Max((int)(Mathf.Floor(_currentPosition - _springLength) / distanceBetweenItems + 0.5f), 0);
        }
        if( _scrollState == ScrollState.Sliding ) {
            
            // Coasting past an end either wraps (repeating) or hands over to the spring states.
            if( _swipingDelta < 0f && _currentPosition < _scrollMinPosition) {
                if( repeating ) {
                    _currentPosition += _fullScrollingLength + distanceBetweenItems;
                } else {
                    _scrollState = ScrollState.EnteringSpring;
                }
            } else if( _swipingDelta > 0f && _currentPosition > _scrollMaxPosition ) {
                if( repeating ) {
                    _currentPosition -= _fullScrollingLength + distanceBetweenItems;
                } else {
                    _scrollState = ScrollState.EnteringSpring;
                }
            } else {
                // Coasting moves delta*60 units per second and loses 3*dt of the delta each call.
                // Once the delta is below _snapSpeed (1) and snapToClosest is set, the list eases
                // to the current item.
                _currentPosition += _swipingDelta * Time.deltaTime * MAX_SCROLL_SWIPING_DELTA;
                _swipingDelta -= _swipingDelta * Time.deltaTime * 3;
                if( snapToClosest && Mathf.Abs(_swipingDelta) < _snapSpeed ) {
                    GoToItem(_currentItem);
                }
            }
        } else if(_scrollState == ScrollState.CameraMoving) {
            // Time-based ease: after _cameraMoveTime the position is set exactly to the target.
            _cameraMoveTimePosition += Time.deltaTime;
            if( _cameraMoveTimePosition >= _cameraMoveTime ) {
                _scrollState = ScrollState.None;
                _currentPosition = _cameraMovementPosition;
            } else {
                // Cosine ease-in-out: (1 - cos(pi*t/T))/2 runs from 0 to 1, so half the time
                // covers half the distance, with zero speed at both ends.
                _currentPosition = _cameraStartingPosition + ((-Mathf.Cos((_cameraMoveTimePosition/_cameraMoveTime)*Mathf.PI)+1)/2)*_cameraMovementLength;
            }
        } else if(_scrollState == ScrollState.EnteringSpring) {
            // While this test holds, the delta keeps decaying and moving the list.
            if( (_currentPosition - _scrollMaxPosition > _swipingDelta/MAX_SCROLL_SWIPING_DELTA* _springLength && _swipingDelta < 0f) ||
                (_currentPosition - _scrollMinPosition < _swipingDelta/MAX_SCROLL_SWIPING_DELTA* _springLength && _swipingDelta > 0f) ) {
                _swipingDelta -= _swipingDelta * Time.deltaTime * 3;
                _currentPosition += _swipingDelta * Time.deltaTime * 30;
            } else if(_currentPosition > _scrollMaxPosition ) {
                // Converts the overshoot into a delta for which ReturningSpring's formula, bound +
                // delta/60*spring, lands on the current position. For example, 15 past max with
                // spring 30 gives delta 30.
                _swipingDelta = (_currentPosition - _scrollMaxPosition)/ _springLength * MAX_SCROLL_SWIPING_DELTA;
                _scrollState = ScrollState.ReturningSpring;
            } else if(_currentPosition < _scrollMinPosition ) {
                _swipingDelta = (_currentPosition - _scrollMinPosition)/ _springLength * MAX_SCROLL_SWIPING_DELTA;
                _scrollState = ScrollState.ReturningSpring;
            } else {
                _scrollState = ScrollState.Sliding;
            }
            
        } else if(_scrollState == ScrollState.ReturningSpring) {
            // The sign of the delta picks which end the list returns to; the position is rebuilt
            // from the delta on each call.
            if( _swipingDelta > 0 ) {
                _currentPosition = _scrollMaxPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
            } else {
                _currentPosition = _scrollMinPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
            }
            // The delta decays by 6*dt per call until it is within 0.2 of zero (0.1 units with
            // spring 30). The list is then set onto the bound and comes to rest.
            if( (_currentPosition > _scrollMaxPosition && _swipingDelta > 0.2f) || 
                (_currentPosition < _scrollMinPosition && _swipingDelta < -0.2f)) {
                _swipingDelta -= _swipingDelta * 6f * Time.deltaTime;
            } else {
                if( _swipingDelta > 0 ) {
                    _currentPosition = _scrollMaxPosition;
                } else {
                    _currentPosition = _scrollMinPosition;
                }
                _swipingDelta = 0;
                _scrollState = ScrollState.None;
            }
        } else if(_scrollState == ScrollState.None) {
            // At rest with no finger and no input, drifting more than 0.1 from the current item's
            // rest position starts an ease back.
            if( Mathf.Abs( _currentPosition - (_springLength+_currentItem*distanceBetweenItems)) > 0.1f &&
                _currentTouchIndex < -1 && currentInput==0) {
                GoToItem(_currentItem);
            }
             
        }

        if( _fingerIdleCounterEnabled ) {
            _fingerIdleCounter++;
            // Six idle updates clear the delta and move count, so lifting a finger that was held
            // still produces no fling.
            if( _fingerIdleCounter == 6 ) {
                _swipingDelta = 0f;
                _deltaDataCount = 0;
            }
        }
        UpdateDelegate();
		UpdateItemPositions();
		
		// Cleared here so the next call may read device input again.
		_touchEndedThisFrame = false;
	}

    public void OnRightClick ()
    {
        // Goes to the next item, wrapping from the last to 0; OnLeftClick mirrors it.
        int itemIndex = _currentItem >= itemCount-1 ? 0 : _currentItem+1;
        GoToItem( itemIndex );    
    }

    public void OnLeftClick ()
    {
        int itemIndex = _currentItem <= 0 ? itemCount-1 : _currentItem-1;
        GoToItem( itemIndex );    
    }

    /// <summary>
    /// Clamps the index, then starts a 0.2 s CameraMoving ease from the current position to the
    /// item's rest position; any coasting delta is dropped.
    /// </summary>
    protected void GoToItem(int itemIndex) {
        int highestPosibleInt = itemCount - 1;
        itemIndex = Mathf.Min(highestPosibleInt, itemIndex);
        itemIndex = Mathf.Max(itemIndex, 0);
        if( repeating ) {
            // A position more than half a spacing outside the range is first wrapped back by one
            // loop, so the ease length is measured from inside the range.
            if( _currentPosition < _scrollMinPosition - distanceBetweenItems* 0.5f ) {
                _currentPosition += _fullScrollingLength + distanceBetweenItems;
            } else if( _currentPosition > _scrollMaxPosition + distanceBetweenItems* 0.5f) {
                _currentPosition -= _fullScrollingLength + distanceBetweenItems;
            }
            _cameraMovementPosition = itemIndex * distanceBetweenItems + _springLength;
            _cameraMoveTime = 0.2f;
            _cameraMoveTimePosition = 0;
            _cameraStartingPosition = _currentPosition;
            _cameraMovementLength = _cameraMovementPosition - _currentPosition;
            _swipingDelta = 0f;
            _scrollState = ScrollState.CameraMoving;
        } else {
            _cameraMovementPosition = itemIndex * distanceBetweenItems + _springLength;
            _cameraMoveTime = 0.2f;
            _cameraMoveTimePosition = 0;
            _cameraStartingPosition = _currentPosition;
            _cameraMovementLength = _cameraMovementPosition - _currentPosition;
            _swipingDelta = 0f;
            _scrollState = ScrollState.CameraMoving;
        }
    }

    #endregion

    #region CarList Methods

    private void UpdateDelegate()
    {
        // Raises OnItemSelected only when the index differs from the last one reported.
        // _previousItem starts at -1, so the first call always reports. Passing true to
        // ObjectAtIndex may create the item.
        if (_currentItem != _previousItem) {
            if (OnItemSelected != null) {
                OnItemSelected (ObjectAtIndex(_currentItem, true), this);
            }
            _previousItem = _currentItem;
        }
    }


    protected virtual void UpdateItemPositions()
    {
        if( !repeating ) {
            // Holds a non-repeating position within [0, _fullScrollingLength + 2*_springLength].
            _currentPosition = Mathf.Max(Mathf.Min(_currentPosition,_fullScrollingLength + 2*_springLength),0);
        }
        for( int i=0; i < itemCount; i++ ) {
            float itemPosition = i * distanceBetweenItems + _springLength;
            float distanceToCurrentPosition = itemPosition - _currentPosition;

            if( repeating ) {
                // Wraps each item's offset to within roughly half a loop either side. For example,
                // with 5 items, spacing 70 and length 280, item 0 at 30 seen from 310 is -280,
                // below -140, so it becomes +70 and sits just after the last item.
                if( distanceToCurrentPosition > _fullScrollingLength*0.5f ) {
                    distanceToCurrentPosition -= _fullScrollingLength + distanceBetweenItems;
                } else if( distanceToCurrentPosition < -_fullScrollingLength*0.5f ) {
                    distanceToCurrentPosition += _fullScrollingLength + distanceBetweenItems;
                }
            }

            float distanceToCurrentPositionAbs = Mathf.Abs(distanceToCurrentPosition);
            // Only items within distanceItemVisible are built and laid out; the others are looked
            // up without being created.
            if(distanceToCurrentPositionAbs <= distanceItemVisible) {
                float scale;
                GameObject item = ObjectAtIndex(i, true);
                // Newly built or previously hidden items are parented under this list and shown.
                if( item.transform.parent == null || !item.activeSelf) {
                    item.transform.SetParent(transform);
                    item.SetActive(true);
                } 
                // Full scale within scalingMinDistance, minObjectScale beyond scalingMaxDistance,
                // linear in between. The defaults 50, 100 and 0.5 give 0.75 at distance 75.
                if( distanceToCurrentPositionAbs < scalingMaxDistance ) {
                    if( distanceToCurrentPositionAbs > scalingMinDistance)
                    {
                        float val1 = distanceToCurrentPositionAbs - scalingMinDistance;
                        float val2 = scalingMaxDistance - scalingMinDistance;
                        if (val2 <= 0)
                            scale = 1;
                        else
                        scale = Mathf.Min(minObjectScale + (1- val1 / val2) * (1-minObjectScale), 1);
                    } else {
                        scale = 1;
                    }
                } else {
                    scale = minObjectScale;
                }
                // itemScaleFactor both scales the result and caps it.
                scale = Mathf.Min(scale * itemScaleFactor, itemScaleFactor);
                item.transform.localScale = new Vector3( scale, scale, item.transform.localScale.z);
                if(vertical) {
                    // The offset becomes a local y or x coordinate, with z fixed at 1.
                    item.transform.localPosition = new Vector3(0,distanceToCurrentPosition,1);
                } else {
                    item.transform.localPosition = new Vector3(distanceToCurrentPosition,0,1);
                }
            } else {
                GameObject item = ObjectAtIndex(i, false);
                // Only items currently shown under this list are hidden and passed to
                // ObjectHidden.
                if( item != null && item.transform.parent == transform && item.activeSelf ) {
                    item.SetActive(false);
                    ObjectHidden(item);
                }
            }
        }
    }

    public override void TouchBegan(int id, Vector2 position)
    {
        Debug.Log("Touch " + id + " began at " + position.x + ", " + position.y);
        // Only one touch controls the list; others are ignored until it ends or is canceled.
        if(_currentTouchIndex > -2) {
            Debug.Log("Current touch found, discard touch");
            return;
        }
        _currentTouchIndex = id;
        _touchMovedEnoughToStartScrolling = false;
        if(vertical) {
            _swipeStartPosition = position.y;
        } else {
            _swipeStartPosition = position.x;
        }
        _swipeLastPosition = _swipeStartPosition;
        _swipeStartListPosition = _currentPosition;
        _fingerIdleCounter = 0;
        // A new touch stops any coasting or easing.
        _scrollState = ScrollState.None;
        _fingerIdleCounterEnabled = true;
    }

    public override void TouchMoved(int id, Vector2 position)
    {
        if( id != _currentTouchIndex ) {
            return;
        }
        float swipingStart;
        if(vertical) {
            // Delta is last minus current, so dragging toward lower coordinates scrolls forward.
            // It holds only the latest move, which TouchEnded uses for the release fling.
            _swipingDelta = _swipeLastPosition - position.y ;
            _swipeLastPosition = position.y;
            swipingStart = position.y - _swipeStartPosition;
        } else {
            _swipingDelta = _swipeLastPosition - position.x ;
            _swipeLastPosition = position.x;
            swipingStart = position.x - _swipeStartPosition;
        }
        // The list does not move until the dead zone is crossed. On crossing, the start is reset
        // to this point, so the list does not jump by the dead-zone amount.
        if( !_touchMovedEnoughToStartScrolling ) {
            if( Mathf.Abs(swipingStart) > _distanceToStartScrolling) {
                _touchMovedEnoughToStartScrolling = true;
                if(vertical) {
                    _swipeStartPosition = position.y;
                } else {
                    _swipeStartPosition = position.x;
                }
                swipingStart = 0f;
            } else {
                return;
            }
        }
        _deltaDataCount++;

        _fingerIdleCounter = 0;
        // The position follows the finger directly from the list position saved at touch start,
        // then wraps or rubber-bands at the ends as in ScrollUpdate's input branch.
        _currentPosition = _swipeStartListPosition - swipingStart;
        if( _currentPosition < _scrollMinPosition ) {
            if( repeating ) {
                _currentPosition += _fullScrollingLength + distanceBetweenItems;
            } else {
                float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMinPosition) / 200.0f), 1);
                float displacement = Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
                _currentPosition = _scrollMinPosition - displacement;
            }
        } else if( _currentPosition > _scrollMaxPosition ) {
            if( repeating ) {
                _currentPosition -= _fullScrollingLength + distanceBetweenItems;
            } else {
                float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMaxPosition) / 200.0f), 1);
                float displacement = Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
                _currentPosition = _scrollMaxPosition + displacement;
            }
        }
    }

    public override void TouchEnded(int id, Vector2 position)
    {
        if( id != _currentTouchIndex ) {
            return;
        }

        _currentTouchIndex = -2;
        _fingerIdleCounterEnabled = false;

        // A touch with fewer than two counted moves is a tap and gets no fling.
        if(_deltaDataCount<2) {
            _swipingDelta = 0f;
        }
        // A delta above 0.1 flings, clamped to ±60; otherwise the list snaps if snapToClosest is
        // set.
        if( Mathf.Abs(_swipingDelta) > 0.1f) {
            _scrollState = ScrollState.Sliding;
            _swipingDelta = Mathf.Min(_swipingDelta, MAX_SCROLL_SWIPING_DELTA);
            _swipingDelta = Mathf.Max(_swipingDelta, -MAX_SCROLL_SWIPING_DELTA);
        } else if(snapToClosest) {
            GoToItem( _currentItem );
        }

        // When a non-repeating list is released past an end, the spring state overrides either
        // choice.
        if( !repeating ) {
            if( _currentPosition > _scrollMaxPosition) {
                _scrollState = ScrollState.EnteringSpring;
            } else if(_currentPosition < _scrollMinPosition) {
                _scrollState = ScrollState.EnteringSpring;
            }
        }
        // Blocks device input in the next ScrollUpdate call.
        _touchEndedThisFrame = true;
    }

    public override void TouchCanceled(int id)
    {
        // Frees the list for a new touch without changing the motion state.
        if (id == _currentTouchIndex) {
            _currentTouchIndex = -2;
            Debug.Log("Touch " + id + " canceled");
        }
    }

    public void CancelAllTouches ()
    {
        _currentTouchIndex = -2;
    }

    public void Refresh()
    {
        // Deactivates all children; UpdateItemPositions reactivates the visible ones on its next
        // pass.
        foreach (Transform child in transform) {
            child.gameObject.SetActive (false);
        }
    }
    #endregion
}
