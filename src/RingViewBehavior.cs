using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ring carousel base, the ring counterpart of ScrollViewBehavior: items scroll along a line where
/// item i sits at i * _distanceBetweenItems + _springLength and _currentPosition is the offset, and
/// are drawn around a ring ringWidth wide that holds visibleItemCount items per turn. The list does
/// not wrap; it springs back at both ends. Subclasses set itemCount and visibleItemCount in
/// CreateList and supply items through ObjectAtIndex.
/// </summary>
public abstract class RingViewBehavior : TouchArea
{
	public interface Listener
	{
		void ItemSelected(GameObject item, RingViewBehavior sender);
	}

	private enum ScrollState
	{
		None,
		Sliding,
		CameraMoving,
		EnteringSpring,
		ReturningSpring,
	}

	public float ringWidth = 1000f; // Only a default; the prefab sets the width.

	/// <summary>
	/// Told of every change of the current item; set by the subclass, usually to itself.
	/// </summary>
	[System.NonSerialized]
	public Listener listener;

	const float MAX_SCROLL_SWIPING_DELTA = 60;
	const float SNAP_TIME = 0.2f;
	/// <summary>
	/// Scale of an item at the back of the ring; items grow to full size as they come to the front.
	/// </summary>
	const float BACK_ITEM_SCALE = 0.5f;

	protected int itemCount;
	protected int visibleItemCount;
	/// <summary>
	/// The item last reported to the listener; -1 makes the next update report the current item
	/// even if it is unchanged.
	/// </summary>
	protected int _previousItem = -1;
	protected float _distanceBetweenItems;
	protected float _springLength;
	protected float _fullScrollingLength;
	protected float _scrollMinPosition;
	protected float _scrollMaxPosition;
	protected float _distanceItemVisible;

	private int _currentItem;
	private float _currentPosition;
	private ScrollState _scrollState;

	/// <summary>
	/// -2 means no finger is tracked, so only one finger drives the ring.
	/// </summary>
	private int _currentTouchIndex = -2;
	private bool _touchMovedEnoughToStartScrolling;
	private float _swipingDelta;
	private float _distanceToStartScrolling = 3.0f;
	private int _deltaDataCount;
	private float _swipeStartPosition;
	private float _swipeStartListPosition;
	private float _swipeLastPosition;
	private float _snapSpeed = 1.0f;

	private float _cameraMoveTimePosition;
	private float _cameraMoveTime;
	private float _cameraStartingPosition;
	private float _cameraMovementLength;
	private float _cameraMovementPosition;

	private bool _fingerIdleCounterEnabled;
	private int _fingerIdleCounter;

	/// <summary>
	/// Clamped to 0..itemCount-1. Setting it places the ring on that item at once and reports the
	/// item to the listener when it differs from _previousItem.
	/// </summary>
	public int CurrentItem
	{
		get
		{
			return _currentItem;
		}
		set
		{
			int newValue = Mathf.Min(itemCount - 1, value);
			newValue = Mathf.Max(newValue, 0);
			_currentItem = newValue;
			_currentPosition = _springLength + newValue * _distanceBetweenItems;
			_swipingDelta = 0f;
			_scrollState = ScrollState.None;
			UpdateDelegate();
			UpdateItemPositions();
		}
	}

	public abstract void CreateList();
	public abstract GameObject ObjectAtIndex(int index, bool loadIfNotInCache);
	public abstract void ObjectHidden(GameObject item);

	/// <summary>
	/// Runs once the list exists, from Start; subclasses place the ring on its first item here.
	/// </summary>
	public virtual void AfterStart()
	{
	}

	/// <summary>
	/// The list is built in Awake, so it and the listener exist before the first OnEnable of a
	/// subclass.
	/// </summary>
	protected virtual void Awake()
	{
		CreateList();
		ItemCountChanged();
	}

	protected override void Start()
	{
		base.Start();
		AfterStart();
	}

	/// <summary>
	/// Neighbouring items are one chord of the ring apart. Example: 8 visible items on a ring 1000
	/// wide give sin(2π/8) * 500 = 353.6, a spring of 247.5, and 5 items scroll over 1414.4.
	/// </summary>
	protected virtual void ItemCountChanged()
	{
		_distanceBetweenItems = Mathf.Sin((2 * Mathf.PI) / visibleItemCount) * (ringWidth / 2);
		_springLength = _distanceBetweenItems * 0.7f;
		_fullScrollingLength = (itemCount - 1) * _distanceBetweenItems;
		_scrollMinPosition = _springLength;
		_scrollMaxPosition = _fullScrollingLength + _springLength;
		_distanceItemVisible = ((float)visibleItemCount / 2f) * _distanceBetweenItems;
	}

	/// <summary>
	/// Per-frame driver: current item from position, then the scroll state, then the listener and
	/// the layout. Does nothing with no items.
	/// </summary>
	public override void ScrollUpdate()
	{
		if (itemCount == 0)
		{
			return;
		}

		int item = (int)Mathf.Floor((_currentPosition - _springLength) / _distanceBetweenItems + 0.5f);
		_currentItem = Mathf.Max(Mathf.Min(item, itemCount - 1), 0);

		if (_scrollState == ScrollState.Sliding)
		{
			if ((_swipingDelta < 0f && _currentPosition < _scrollMinPosition) || (_swipingDelta > 0f && _currentPosition > _scrollMaxPosition))
			{
				_scrollState = ScrollState.EnteringSpring;
			}
			else
			{
				// The fling decays by 3 × deltaTime of itself each frame and snaps to the current
				// item once it is slow.
				_currentPosition += _swipingDelta * Time.deltaTime * MAX_SCROLL_SWIPING_DELTA;
				_swipingDelta -= _swipingDelta * Time.deltaTime * 3;
				if (Mathf.Abs(_swipingDelta) < _snapSpeed)
				{
					GoToItem(_currentItem, SNAP_TIME);
				}
			}
		}
		else if (_scrollState == ScrollState.CameraMoving)
		{
			_cameraMoveTimePosition += Time.deltaTime;
			if (_cameraMoveTimePosition >= _cameraMoveTime)
			{
				_scrollState = ScrollState.None;
				_currentPosition = _cameraMovementPosition;
			}
			else
			{
				// Cosine ease-in-out over _cameraMoveTime.
				_currentPosition = _cameraStartingPosition + ((-Mathf.Cos((_cameraMoveTimePosition / _cameraMoveTime) * Mathf.PI) + 1) / 2) * _cameraMovementLength;
			}
		}
		else if (_scrollState == ScrollState.EnteringSpring)
		{
			if ((_currentPosition - _scrollMaxPosition > _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength && _swipingDelta < 0f) ||
				(_currentPosition - _scrollMinPosition < _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength && _swipingDelta > 0f))
			{
				_swipingDelta -= _swipingDelta * Time.deltaTime * 3;
				_currentPosition += _swipingDelta * Time.deltaTime * 30;
			}
			else if (_currentPosition > _scrollMaxPosition)
			{
				_swipingDelta = (_currentPosition - _scrollMaxPosition) / _springLength * MAX_SCROLL_SWIPING_DELTA;
				_scrollState = ScrollState.ReturningSpring;
			}
			else if (_currentPosition < _scrollMinPosition)
			{
				_swipingDelta = (_currentPosition - _scrollMinPosition) / _springLength * MAX_SCROLL_SWIPING_DELTA;
				_scrollState = ScrollState.ReturningSpring;
			}
			else
			{
				_scrollState = ScrollState.Sliding;
			}
		}
		else if (_scrollState == ScrollState.ReturningSpring)
		{
			if (_swipingDelta > 0)
			{
				_currentPosition = _scrollMaxPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
			}
			else
			{
				_currentPosition = _scrollMinPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
			}
			if ((_currentPosition > _scrollMaxPosition && _swipingDelta > 0.2f) ||
				(_currentPosition < _scrollMinPosition && _swipingDelta < -0.2f))
			{
				_swipingDelta -= _swipingDelta * 6f * Time.deltaTime;
			}
			else
			{
				_currentPosition = _swipingDelta > 0 ? _scrollMaxPosition : _scrollMinPosition;
				_swipingDelta = 0;
				_scrollState = ScrollState.None;
			}
		}
		else if (_scrollState == ScrollState.None)
		{
			// An idle ring drifts back to the nearest item when no finger is down.
			if (Mathf.Abs(_currentPosition - (_springLength + _currentItem * _distanceBetweenItems)) > 0.1f && _currentTouchIndex < -1)
			{
				GoToItem(_currentItem, SNAP_TIME);
			}
		}

		// Six frames with the finger still drop the fling, so lifting after a pause doesn't slide.
		if (_fingerIdleCounterEnabled)
		{
			_fingerIdleCounter++;
			if (_fingerIdleCounter == 6)
			{
				_swipingDelta = 0f;
				_deltaDataCount = 0;
			}
		}

		UpdateDelegate();
		UpdateItemPositions();
	}

	/// <summary>
	/// Turns the ring to the item over springTime seconds; the index is clamped.
	/// </summary>
	protected void GoToItem(int itemIndex, float springTime)
	{
		itemIndex = Mathf.Min(itemCount - 1, itemIndex);
		itemIndex = Mathf.Max(itemIndex, 0);
		_cameraMovementPosition = itemIndex * _distanceBetweenItems + _springLength;
		_cameraMoveTime = springTime;
		_cameraMoveTimePosition = 0;
		_cameraStartingPosition = _currentPosition;
		_cameraMovementLength = _cameraMovementPosition - _currentPosition;
		_swipingDelta = 0f;
		_scrollState = ScrollState.CameraMoving;
	}

	/// <summary>
	/// Waits delay seconds, then turns the ring to the item over springTime seconds.
	/// </summary>
	protected void GoToItemAfterTime(int index, float delay, float springTime)
	{
		StartCoroutine(GoToItemAfterTimeRoutine(index, delay, springTime));
	}

	private IEnumerator GoToItemAfterTimeRoutine(int index, float delay, float springTime)
	{
		yield return new WaitForSeconds(delay);
		GoToItem(index, springTime);
	}

	/// <summary>
	/// Reports the current item when it differs from _previousItem.
	/// </summary>
	private void UpdateDelegate()
	{
		if (_currentItem != _previousItem)
		{
			if (listener != null)
			{
				listener.ItemSelected(ObjectAtIndex(_currentItem, true), this);
			}
			_previousItem = _currentItem;
		}
	}

	/// <summary>
	/// Places each item within _distanceItemVisible of the current position on the ring: the
	/// distance turns into an angle of 2π/visibleItemCount per item, the item sits at sin(angle)
	/// of the radius across and shrinks towards the back, and items nearer the front are drawn
	/// over those behind them.
	/// </summary>
	protected virtual void UpdateItemPositions()
	{
		// Overscroll never exceeds one spring at either end.
		_currentPosition = Mathf.Max(Mathf.Min(_currentPosition, _fullScrollingLength + 2 * _springLength), 0);

		float anglePerItem = (2 * Mathf.PI) / visibleItemCount;
		float radius = ringWidth / 2;
		List<KeyValuePair<float, Transform>> shown = new List<KeyValuePair<float, Transform>>();

		for (int i = 0; i < itemCount; i++)
		{
			float distanceToCurrentPosition = i * _distanceBetweenItems + _springLength - _currentPosition;

			if (Mathf.Abs(distanceToCurrentPosition) <= _distanceItemVisible)
			{
				GameObject item = ObjectAtIndex(i, true);
				// Items are parented and enabled lazily the first time they come into view.
				if (item.transform.parent == null || !item.activeSelf)
				{
					item.transform.SetParent(transform);
					item.SetActive(true);
				}

				float angle = distanceToCurrentPosition / _distanceBetweenItems * anglePerItem;
				// 1 at the front of the ring, 0 at the back.
				float depth = (Mathf.Cos(angle) + 1) / 2;
				float scale = Mathf.Lerp(BACK_ITEM_SCALE, 1f, depth);
				item.transform.localScale = new Vector3(scale, scale, item.transform.localScale.z);
				item.transform.localPosition = new Vector3(Mathf.Sin(angle) * radius, 0, 1);
				shown.Add(new KeyValuePair<float, Transform>(depth, item.transform));
			}
			else
			{
				// Out-of-range items are never created here, only hidden if shown under this ring.
				GameObject item = ObjectAtIndex(i, false);
				if (item != null && item.transform.parent == transform && item.activeSelf)
				{
					item.SetActive(false);
					ObjectHidden(item);
				}
			}
		}

		shown.Sort((a, b) => a.Key.CompareTo(b.Key));
		for (int i = 0; i < shown.Count; i++)
		{
			shown[i].Value.SetAsLastSibling();
		}
	}

	public override void TouchBegan(int id, Vector2 position)
	{
		if (_currentTouchIndex > -2)
		{
			return;
		}
		_currentTouchIndex = id;
		_touchMovedEnoughToStartScrolling = false;
		_swipeStartPosition = position.x;
		_swipeLastPosition = _swipeStartPosition;
		_swipeStartListPosition = _currentPosition;
		_fingerIdleCounter = 0;
		_scrollState = ScrollState.None;
		_fingerIdleCounterEnabled = true;
	}

	public override void TouchMoved(int id, Vector2 position)
	{
		if (id != _currentTouchIndex)
		{
			return;
		}
		_swipingDelta = _swipeLastPosition - position.x;
		_swipeLastPosition = position.x;
		float swipingStart = position.x - _swipeStartPosition;
		// Moves of 3 units or less are ignored; once exceeded, the drag restarts from that point.
		if (!_touchMovedEnoughToStartScrolling)
		{
			if (Mathf.Abs(swipingStart) > _distanceToStartScrolling)
			{
				_touchMovedEnoughToStartScrolling = true;
				_swipeStartPosition = position.x;
				swipingStart = 0f;
			}
			else
			{
				return;
			}
		}
		_deltaDataCount++;

		_fingerIdleCounter = 0;
		// The ring follows the finger 1:1; past an end the overscroll is eased on a quarter sine.
		_currentPosition = _swipeStartListPosition - swipingStart;
		if (_currentPosition < _scrollMinPosition)
		{
			float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMinPosition) / 200.0f), 1);
			_currentPosition = _scrollMinPosition - Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
		}
		else if (_currentPosition > _scrollMaxPosition)
		{
			float fraction = Mathf.Min(Mathf.Abs((_currentPosition - _scrollMaxPosition) / 200.0f), 1);
			_currentPosition = _scrollMaxPosition + Mathf.Sin(fraction * (Mathf.PI / 2)) * _springLength;
		}
	}

	public override void TouchEnded(int id, Vector2 position)
	{
		if (id != _currentTouchIndex)
		{
			return;
		}

		_currentTouchIndex = -2;
		_fingerIdleCounterEnabled = false;

		// Fewer than two move events count as a tap, so no fling is started.
		if (_deltaDataCount < 2)
		{
			_swipingDelta = 0f;
		}
		_deltaDataCount = 0;
		if (Mathf.Abs(_swipingDelta) > 0.1f)
		{
			_scrollState = ScrollState.Sliding;
			_swipingDelta = Mathf.Min(_swipingDelta, MAX_SCROLL_SWIPING_DELTA);
			_swipingDelta = Mathf.Max(_swipingDelta, -MAX_SCROLL_SWIPING_DELTA);
		}
		else
		{
			GoToItem(_currentItem, SNAP_TIME);
		}

		// Releasing past an end always springs back.
		if (_currentPosition > _scrollMaxPosition || _currentPosition < _scrollMinPosition)
		{
			_scrollState = ScrollState.EnteringSpring;
		}
	}

	public override void TouchCanceled(int id)
	{
		if (id == _currentTouchIndex)
		{
			_currentTouchIndex = -2;
		}
	}

	/// <summary>
	/// Forgets the tracked finger, e.g. when a popup takes over the input.
	/// </summary>
	public void CancelAllTouches()
	{
		_currentTouchIndex = -2;
	}
}
