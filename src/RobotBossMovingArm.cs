/*
 * Swings an object around the spot it held when motion was switched on, with per-axis amplitudes
 * from movementArea, and puts it back at its scene start position whenever the component is
 * enabled. ToggleMoving starts or stops the motion and FixedUpdate applies each step.
 */
using UnityEngine;

public partial class RobotBossMovingArm : MonoBehaviour
{
    private Transform   _transform;
    private bool        _isMoving;
    private float       _startTime;
    private Vector3     _defaultPosition;
    private Vector3     _movementAxis;
    public  float       frequence           = 1.0f;     // speed of movement
    public  Vector2     movementArea;

    public void ToggleMoving( bool toggle )
    {
        _isMoving           = toggle;  
        if( _isMoving )
        {
            _startTime      = Time.time;
            _movementAxis   = _transform.position;
        }     
    }                                                                          

    void Awake()
    {
        _isMoving           = false;
        _transform          = transform;
        _defaultPosition    = _transform.position;
    }

    void OnEnable()
    {
        _isMoving           = false;
        _transform.position = _defaultPosition;
    }

    void FixedUpdate()
    {
        if( _isMoving )
        {
            Vector3 outPos  = _movementAxis;
            // At toggle time cos(π/2) and sin(0) are both zero, so the motion starts from the
            // centre without a jump; one cycle lasts 2π/frequence seconds.
            float ongoing   = Mathf.PI * 0.5f + ( Time.time - _startTime ) * frequence;
            float sine      = ( Time.time - _startTime ) * frequence;

            outPos.x        += Mathf.Cos( ongoing ) * movementArea.x;
            outPos.y        += Mathf.Sin( sine ) * movementArea.y;

            _transform.position = outPos;
        }
    }
}
