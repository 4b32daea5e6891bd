/*
 * Slides this transform left in steps, in a loop that restarts from the position captured in Awake
 * each time the object is enabled. Each step waits waitTime seconds. It then eases the x position
 * by horizontalMovement over transitionTime along the move curve and snaps to the exact end point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class PrizePanelAutoScroller : MonoBehaviour
{
    public AnimationCurve move;
    public float horizontalMovement = 119.0f;
    public int elementAmount = 4;
    public float transitionTime = 0.5f;
    public float waitTime = 1.5f;
    Coroutine animation;
    Transform _transform;
    Vector3 _originalPosition;

    void Awake()
    {
        _transform = transform;
        _originalPosition = _transform.position;
    }

    void OnEnable()
    {
        animation = StartCoroutine(MovementLoop());
    }


    IEnumerator MovementLoop()
    {
        int i = 1;
        _transform.position = _originalPosition;

        while (true)
        {
            yield return new WaitForSeconds(waitTime);

            float startTime = Time.time;
            Vector3 position = _transform.position;
            Vector3 pos = Vector3.zero;
            float value = 0;

            while (Time.time < startTime + transitionTime)
            {
                pos = _transform.position;

                value = (Time.time - startTime) / transitionTime;
                value = move.Evaluate(value);
                pos.x = position.x - horizontalMovement * value;
                _transform.position = pos;
                yield return null;
            }

            pos.x = position.x - horizontalMovement;
            _transform.position = pos;

            // With elementAmount 4, the counter reaches 4 after three steps. The panel moves 3 ×
            // 119 = 357 units left and then jumps back to the start.
            ++i;
            if (i >= elementAmount)
            {
                _transform.position = _originalPosition;
                i = 1;
            }
        }
    }
}
