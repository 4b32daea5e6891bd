/*
 * Lifts this car's sprites in front of any sprite-bearing trigger it enters whose sorting order is
 * higher than its own.
 */
using UnityEngine;

public class DynamicZIndex : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if ((other.gameObject.name).Equals("ufobeam_front"))
            return;

        SpriteRenderer otherSpriteRenderer = other.gameObject.GetComponent<SpriteRenderer>();
        if (otherSpriteRenderer != null)
        {
            int otherIndex = otherSpriteRenderer.sortingOrder;
            int myIndex = this.GetComponent<SpriteRenderer>().sortingOrder;
            // The other order is added to each sprite under the CarBehavior ancestor, keeping
            // their relative layering: an other order of 5 with child orders 3 and 4 gives 8 and
            // 9.
            if (otherIndex > myIndex)
            {
                Transform t = this.GetComponentInParent<CarBehavior>().transform;
                SpriteRenderer[] tSpriteRenderer = t.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer r in tSpriteRenderer)
                {
                    r.sortingOrder = otherIndex + r.sortingOrder;
                }
            }
        }
    }
}
