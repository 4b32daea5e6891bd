/*
 * Makes a UI element drift and sway endlessly around the place it held when Reset ran. X and Y
 * each ease toward a new random target inside a rectSize square every movementTime, offset from
 * each other by half a period. Meanwhile the rotation swings within maxRotation of the start angle
 * over rotationTime.
 */
using UnityEngine;

public partial class ConstantWiggleMovement : MonoBehaviour
{
    public float rectSize = 10;
    public float maxRotation = 3;
    public float movementTime = 3;
    public float rotationTime = 3.5f;
    public AnimationCurve curve;

    private float _startRotation;
    private Vector3 _startPosition;

    private float _timer1;
    private float _timer2;
    private float _rotationTimer;

    private float _move1Target;
    private float _move2Target;

    private float _previous1Target;
    private float _previous2Target;

    private RectTransform _rt;

    private void Start()
    {
        Reset();
    }

    public void Reset()
    {
        _timer1 = 0;
        // Half-period offsets keep X and Y from changing target at the same moment, and the
        // rotation starts at the midpoint of its swing.
        _timer2 = movementTime / 2f;
        _rotationTimer = rotationTime / 2f;

        _rt = GetComponent<RectTransform>();

        _startRotation = _rt.localEulerAngles.z;
        _startPosition = _rt.localPosition;
        _move1Target = _startPosition.x;
        _move2Target = _startPosition.y;

        // Both targets start at the start position, so each first move begins from the center.
        NewMovementTarget(1);
        NewMovementTarget(2);
    }

    private void Update()
    {
        float dt = Time.deltaTime;

        _timer1 += dt;
        _timer2 += dt;
        _rotationTimer += dt;

        if (_timer1 > movementTime)
        {
            // Subtracting keeps the leftover time so the period does not drift.
            _timer1 -= movementTime;
            NewMovementTarget(1);
        }

        if (_timer2 > movementTime)
        {
            _timer2 -= movementTime;
            NewMovementTarget(2);
        }

        float x = _previous1Target + (_move1Target - _previous1Target) * curve.Evaluate(_timer1 / movementTime);
        float y = _previous2Target + (_move2Target - _previous2Target) * curve.Evaluate(_timer2 / movementTime);
        _rt.localPosition = new Vector2(x, y);
        // The angle spans start − maxRotation to start + maxRotation as the curve goes from 0 to
        // 1.
        _rt.localEulerAngles = new Vector3(0, 0, _startRotation - maxRotation + maxRotation*2 * curve.Evaluate(Mathf.PingPong(_rotationTimer / rotationTime, 1)));
    }

    private void NewMovementTarget(int direction)
    {
        
        if (direction == 1)
        {
            _previous1Target = _move1Target;
            // With rectSize 10 and a start x of 0, the target falls between −5 and 5.
            _move1Target = _startPosition.x - rectSize / 2 + rectSize * Random.Range(0f, 1f);
        } 
        else if(direction == 2)
        {
            _previous2Target = _move2Target;
            _move2Target = _startPosition.y - rectSize / 2 + rectSize * Random.Range(0f, 1f);
        }
    }
}
