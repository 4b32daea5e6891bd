/*
 * Accepts pointer-down events through an empty virtual handler that subclasses can override.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollViewTouchDetector : MonoBehaviour, IPointerDownHandler
{

	public virtual void OnPointerDown(PointerEventData eventData)
	{
	}
}
