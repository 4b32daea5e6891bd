/*
 * Base class that turns touch and left-mouse input into TouchBegan, TouchMoved, TouchEnded and
 * TouchCanceled calls, with positions in this RectTransform's local space, then calls ScrollUpdate
 * each frame. A touch starts only inside the rectangle unless allowTouchFromAnywhere is set. The
 * mouse acts as finger -1 and is read only when no tracked touch is down. With touchEnabled off,
 * only ScrollUpdate runs.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract partial class TouchArea : MonoBehaviour 
{
	public Camera uiCamera;

	[HideInInspector]
	public bool allowTouchFromAnywhere;

	private bool _mouseButtonDown;
	private int _touchesDown;
	/// <summary>
	/// Holds the fingers whose start was accepted; end and cancel lower _touchesDown only for
	/// fingers in this set, so the count never counts rejected touches.
	/// </summary>
	private readonly HashSet<int> _fingersDown = new HashSet<int>();

	[HideInInspector]
	public bool touchEnabled = true;

	// Use this for initialization
	protected virtual void Start () 
	{
		
	}

	protected virtual void Update()
	{
		if(!touchEnabled)
		{
			ScrollUpdate();
			return;
		}

		bool anyTouch = _touchesDown > 0;
		
		var rt = GetComponent<RectTransform>();
		for(int i=0; i<Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];

			Vector2 point;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, touch.position, uiCamera, out point);
			
			if(touch.phase == TouchPhase.Began)
			{
				if(!allowTouchFromAnywhere && !RectTransformUtility.RectangleContainsScreenPoint(rt, touch.position, uiCamera))
				{
					continue;
				}

				TouchBegan(touch.fingerId, point);
				_fingersDown.Add(touch.fingerId);
				_touchesDown++;
				anyTouch = true;
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				// Moved and Ended are forwarded for every finger, including ones rejected at
				// Began.
				TouchMoved(touch.fingerId, point);
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				TouchEnded(touch.fingerId, point);
				if(_fingersDown.Remove(touch.fingerId))
				{
					_touchesDown--;
				}
			}
			else if(touch.phase == TouchPhase.Canceled)
			{
				TouchCanceled(touch.fingerId);
				if(_fingersDown.Remove(touch.fingerId))
				{
					_touchesDown--;
				}
			}	
		}

		if(!anyTouch)
		{
			Vector2 point2;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, new Vector2(Input.mousePosition.x, Input.mousePosition.y), uiCamera, out point2);
			if(Input.GetMouseButtonDown(0))
			{
				if(allowTouchFromAnywhere || RectTransformUtility.RectangleContainsScreenPoint(rt, Input.mousePosition, uiCamera))
				{
					TouchBegan(-1, point2);
					_mouseButtonDown = true;
				}
			}

			if(_mouseButtonDown)
			{
				TouchMoved(-1, point2);
			}

			if(Input.GetMouseButtonUp(0))
			{
				TouchEnded(-1, point2);
				_mouseButtonDown = false;
			}
		}

		ScrollUpdate();
	}

	public abstract void ScrollUpdate();
	public abstract void TouchBegan(int id, Vector2 position);
	public abstract void TouchMoved(int id, Vector2 position);
	public abstract void TouchEnded(int id, Vector2 position);
	public abstract void TouchCanceled(int id);
}
