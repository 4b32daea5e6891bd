/*
 * Stops the parent IAPShopMenu's scrolling when a pointer goes down on this scroll view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class IAPShopScrollViewTouchDetector : ScrollViewTouchDetector
{
    public override void OnPointerDown (PointerEventData eventData)
    {
        GetComponentInParent<IAPShopMenu>().StopScrolView();
    }
}
