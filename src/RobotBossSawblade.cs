/*
 * Drives a physics-based saw blade in one of two modes. In tracking mode it pulls its Rigidbody2D
 * toward the helmet of the car whose GetPlayer() returns 1 on every physics step. In swingFreely
 * mode a coroutine pushes it left, then right, in repeating cycles. Start finds the scene manager
 * and that car, so tracking does nothing if no such car exists. ToggleMoving pauses either mode
 * through the shared _isActive flag.
 */
using System.Collections;
using UnityEngine;

public class RobotBossSawblade : MonoBehaviour
{
    public float        force   = 44444.0f;
    private Transform   _transform;
    public SawMode      mode;
    public  enum        SawMode { tracking, swingFreely };
    private Rigidbody2D _rigidBody;
    private BaseScene   _sceneScript;
    private CarBehavior _playerCar;
    private bool        _isActive;
    void Awake()
    {
        _transform          = transform;
        _rigidBody          = GetComponent<Rigidbody2D>(); 
    }

    void Start () 
    {
        _isActive           = true;
        _sceneScript        = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();   
        LocatePlayer();
        if( mode == SawMode.swingFreely )
        {
            StartCoroutine( Swing() );
        }
    }

    public void         ToggleMoving( bool toggle )         { _isActive = toggle; }

    void LocatePlayer()
    {
        foreach( CarBehavior car in _sceneScript.cars )
        {
            if( car.GetPlayer() == 1 )
            {
                _playerCar      = car;
                break;
            }
        }
    }

    IEnumerator Swing()
    {
        float maxPower      = 2f;
        float power         = 0f;

        while( true )
        {
            if( !_isActive )
            {
                yield return 0;
                continue;
            }

            // power climbs from 0 to 2 at 2 per second, so each push lasts about one second.
            // _isActive is checked only between cycles, so a cycle that has started always
            // finishes.
            while( power < maxPower )
            {
                power   += Time.deltaTime * maxPower;
                _rigidBody.AddForce( (Vector2) ( Vector3.left * Time.deltaTime * 3444444.0f ));
                yield return 0;
            }

            while( power > 0.0f )
            {
                power   -= Time.deltaTime * maxPower;
                _rigidBody.AddForce( (Vector2) ( Vector3.right * Time.deltaTime * 3444444.0f ));
                yield return 0;
            }
            
            yield return 0;
        }
    }

    void FixedUpdate()
    {
        if( mode == SawMode.tracking )
        {
            if( _isActive && _playerCar != null )
            {
                // dir points from the helmet to the blade, so -dir pulls toward the helmet with a
                // force that grows with distance; e.g. 2 units away with dt 0.02 gives
                // 2×44444×0.02 ≈ 1778.
                Vector2 dir         = (Vector2)_transform.position - _playerCar.Helmet.position;

                _rigidBody.AddForce( -dir * force * Time.deltaTime );
            }
        }
    }
}
