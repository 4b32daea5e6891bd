/*
 * Slides a UI element into its laid-out anchored position each time it is enabled. OnEnable
 * records that position as the target and moves the element 600 units away on the chosen side.
 * Update then moves it toward the target until it arrives.
 */
using UnityEngine;

public partial class SlideInEffect : MonoBehaviour
{
    public enum FromDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }

    public FromDirection from;
    public float slideSpeed;

    private RectTransform myTransform;
    private float step;
    private Vector3 targetPos;
    private bool targetPosReached;

    void Awake()
    {
        myTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (targetPosReached)
        {
            return;
        }

        // slideSpeed is in units per second; at 1200, the 600-unit slide takes half a second.
        step = slideSpeed * Time.deltaTime;

        myTransform.anchoredPosition = Vector3.MoveTowards(myTransform.anchoredPosition, targetPos, step);

        if (myTransform.anchoredPosition.Equals((Vector2)targetPos)) // This way of comparison fails, and quite badly on MOTO G at least
        {
            targetPosReached = true;
        }
    }

    void OnEnable()
    {
        targetPos = myTransform.anchoredPosition;

        switch (from)
        {
            case FromDirection.Left:
                {
                    myTransform.anchoredPosition = new Vector3(targetPos.x - 600, targetPos.y, 0);
                    break;
                }
            case FromDirection.Right:
                {
                    myTransform.anchoredPosition = new Vector3(targetPos.x + 600, targetPos.y, 0);
                    break;
                }
            case FromDirection.Top:
                {
                    // Top starts above the target and Bottom starts below it, since positive y
                    // points up in anchored positions.
                    myTransform.anchoredPosition = new Vector3(targetPos.x, targetPos.y + 600, 0);
                    break;
                }
            case FromDirection.Bottom:
                {
                    myTransform.anchoredPosition = new Vector3(targetPos.x, targetPos.y - 600, 0);
                    break;
                }
        }

        targetPosReached = false;
    }

    void OnDisable()
    {
        // Restoring the target matters: a disable mid-slide would otherwise leave an offset
        // position, which the next OnEnable would record as its target.
        myTransform.anchoredPosition = targetPos;
    }
}
