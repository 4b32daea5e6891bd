/*
 * Moves the object each frame by the values of two curves, read at elapsed time times each axis
 * speed and scaled by the matching offset.
 */
using UnityEngine;

public partial class CurveMovement : MonoBehaviour
{
    public float horizontalSpeed = 1f;
    public float verticalSpeed = 1f;
    public bool useUnscaledTime;

    public AnimationCurve horizontalMovement;
    public AnimationCurve verticalMovement;

    public float horizontalOffset;
    public float verticalOffset;
    private float timePassed;

    private Transform _transform;
    private Vector3 origPos;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        origPos = _transform.position;
    }

    private void Update()
    {
        if(useUnscaledTime)
        {
            // Unscaled time keeps the motion running when Time.timeScale is 0.
            timePassed += Time.unscaledDeltaTime;
        }
        else
        {
            timePassed += Time.deltaTime;
        }
        // The result is added to the position rather than set, so it acts as a per-frame step: a
        // curve value of 0.01 with offset 2 moves 0.02 units every frame.
        float horizontalMovementDuringFrame = horizontalMovement.Evaluate(timePassed * horizontalSpeed) * horizontalOffset;
        float verticalMovementDuringFrame = verticalMovement.Evaluate(timePassed * verticalSpeed) * verticalOffset;
        // Nothing is added to z, so the object keeps its depth.
        _transform.position += new Vector3(horizontalMovementDuringFrame, verticalMovementDuringFrame, 0f);
    }
}
