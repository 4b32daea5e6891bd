/*
 * Makes the boss eye chase the helmet of the car whose GetPlayer() returns 1 on a spring joint,
 * and react to hits. FixedUpdate pulls toward the helmet while _trackingPlayer is set. TakeDamage
 * turns tracking off, swaps the sprite and shakes the eye with random impulses. StartDeathStare
 * pins the eye to its parent. OnEnable restores tracking, damping and the normal sprite, and it is
 * the only place where tracking is switched back on.
 */
using System.Collections;
using UnityEngine;

public class robotBossEye : MonoBehaviour
{
    private SpriteRenderer          _renderer;
    public Sprite                   normalSprite;
    public Sprite                   damagedSprite;
    private SpringJoint2D           _joint;
    private Transform               _transform;
    private Rigidbody2D             _rigidBody;
    private BaseScene               _sceneScript;
    private CarBehavior             _playerCar;
    private bool                    _trackingPlayer;

    void Awake()
    {
        _transform      = transform;
        _rigidBody      = GetComponent<Rigidbody2D>();
        _renderer       = GetComponent<SpriteRenderer>();
        _joint          = GetComponent<SpringJoint2D>();
    }

    void Start()
    {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        LocatePlayer();
    }

    void OnEnable()
    {
        _joint.dampingRatio = 0.5f;
        _trackingPlayer     = true;
        _renderer.sprite    = normalSprite;
    }

    public void TakeDamage()
    {
        StartCoroutine( DoDamageEffects() );
    }

    public void StartDeathStare() 
    {
        _transform.position     = _transform.parent.position;
        _rigidBody.isKinematic  = true;
        _renderer.sprite        = damagedSprite;
    }

    IEnumerator DoDamageEffects()
    {
        _trackingPlayer         = false;
        _renderer.sprite        = damagedSprite;
        // With zero damping the joint springs freely while twenty impulses arrive 0.17 s apart,
        // about 3.4 s in all. Each impulse is up to mass×200 per axis.
        _joint.dampingRatio     = 0.0f;
        int count               = 0;
        float force             = _rigidBody.mass * 200f;

        while( count < 20 )
        {   
            _rigidBody.AddForce( new Vector2( Random.Range( -force, force ), Random.Range( -force, force )), ForceMode2D.Impulse );
            count++;
            yield return new WaitForSeconds( 0.17f );
        }
    }

    void LocatePlayer()
    {
        foreach( CarBehavior car in _sceneScript.cars )
        {
            if( car.GetPlayer() == 1 )
            {
                _playerCar = car;
                break;
            }
        }
    }

    void FixedUpdate()
    {
        if( _trackingPlayer && _playerCar != null )
        {
            Vector2 dir = (Vector2)_transform.position - _playerCar.Helmet.position;

            // Multiplying by mass makes the acceleration independent of mass: 1 unit away with dt
            // 0.02 gives 200×0.02×1 = 4 units/s².
            _rigidBody.AddForce( -dir * _rigidBody.mass * 200f * Time.deltaTime );
        }
    }
}
