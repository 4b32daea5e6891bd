/*
 * Aims the gun's axisPoint at the helmet of the first car in the scene every frame, and fires
 * pooled bullets from spawnPoint while shooting is toggled on. Update looks up the scene manager
 * lazily. The FireBullet coroutine, started in OnEnable, handles the timing of shots. Start builds
 * the bullet pool that the coroutine draws from.
 */
using System.Collections;
using UnityEngine;

public class robotBossGun : MonoBehaviour
{
    public float                    rotationSpeed       = 10.0f;
    public Transform                axisPoint;
    public Transform                spawnPoint;
    public Transform                bulletContainer;
    Utils.DynamicGameObjectPool     _bulletPool;
    public GameObject               bullet;
    public float                    bulletVelocity      = 7000.0f;
    public float                    timeBetweenShots    = 1.5f;
    private BaseScene               _sceneScript;
    private CarBehavior             _playerCar;
    Transform                       _transform;
    CarBehavior                     _carBehavior;
    bool                            _IsShooting;

    void Awake()
    {
        _IsShooting             = false;
        _transform              = transform;
    }

    //PUBLIC INTERFACE
    public void         ToggleShooting( bool toggle )       { _IsShooting = toggle; }

    void Start () 
    {        
        _bulletPool             = new Utils.DynamicGameObjectPool( bullet, 10, 1, bulletContainer );
    }

    void OnEnable()
    {
        StartCoroutine( FireBullet() );
    }

    void Update ()
    {        
        if( _sceneScript == null )
        {
            _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();   
            _playerCar = _sceneScript.cars[0];
        }

        Vector3 target = _playerCar.Helmet.position;
        Vector3 objectPos = target - axisPoint.position;
        float angle = Mathf.Atan2( objectPos.y, objectPos.x ) * Mathf.Rad2Deg;

        // Adding 180° turns the axis away from the target: a helmet straight to the right gives
        // atan2 = 0 and a rotation of 180°. Slerp with deltaTime×rotationSpeed eases toward that
        // rotation rather than snapping to it.
        angle += 180.0f;
        Quaternion toRotation = Quaternion.AngleAxis( angle, Vector3.forward );
        axisPoint.rotation = Quaternion.Slerp( axisPoint.rotation, toRotation, Time.deltaTime * rotationSpeed );
    }

    IEnumerator FireBullet()
    {
        while (true)
        {
            if( _IsShooting ) 
            {
                GameObject bulletObj                = _bulletPool.AcquireObject();
                BulletBehaviour bulletBehaviour     = bulletObj.GetComponent<BulletBehaviour>();                             
                bulletObj.transform.position        = spawnPoint.position;
                // The direction comes from this object's own right vector and is flipped by a
                // negative x scale.
                Vector3 velocity                    = _transform.localScale.x * _transform.right * bulletVelocity;

                bulletBehaviour.SetBulletVelocity( velocity );
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot( new string[]{ "robotboss_RocketThrust_2", "robotboss_RocketThrust_3" }, 0.6f, 1f, 0f );
            }

            // With the defaults the gap between shots is 1.5 to 2.5 seconds. The wait also runs
            // when not shooting, so the flag is polled at that rate.
            yield return new WaitForSeconds( timeBetweenShots + Random.Range( 0.0f, 1.0f ) );        
        }
    }
}
