/*
 * Deactivates its game object once at start, based on the sign of a horizontal scale. It reads its
 * own scale by default, or its parent's when lookParentRotation is set. hiddenForPlayer picks
 * which side hides: 1 hides on a positive x scale and 2 on a negative one. Any other value, or an
 * x scale of exactly zero, leaves the object active.
 */
using UnityEngine;

public class HideForPlayer : MonoBehaviour
{
    public bool lookParentRotation;
    public int hiddenForPlayer = 1;

    private void Start()
    {
        if (!lookParentRotation)
        {
            if (hiddenForPlayer == 1)
            {
                if (transform.localScale.x > 0f)
                {
                    transform.gameObject.SetActive(false);
                }   
            }

            if (hiddenForPlayer == 2)
            {
                if (transform.localScale.x < 0f)
                {
                    transform.gameObject.SetActive(false);
                }   
            }    
        }
        else
        {
            if (hiddenForPlayer == 1)
            {
                if (transform.parent.transform.localScale.x > 0f)
                {
                    transform.gameObject.SetActive(false);
                }   
            }

            if (hiddenForPlayer == 2)
            {
                if (transform.parent.transform.localScale.x < 0f)
                {
                    transform.gameObject.SetActive(false);
                }   
            }    
        }
    }
}
