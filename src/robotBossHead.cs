/*
 * Turns collisions with the boss head into damage for the parent MasterComputer, and plays hit
 * effects when that damage is accepted. Start creates a separate copy of hurtEffect, parents it to
 * the head and parks it, stopped, far off at x = 1000 until HandleDamage moves it and plays it.
 */
using UnityEngine;

public class robotBossHead : MonoBehaviour
{
    MasterComputer          _bossScript;
    Transform               _transform;
    ParticleSystem          _particleSystem;
    ParticleSystem          _particleSystem2;
    public GameObject       hurtEffect;
    public ParticleSystem   smallPieces;
    GameManager             _gman;
    BaseScene               _sceneScript;

    void Start () 
    {               
        _gman               = SingletonBase<GameManager>.Instance;
        _sceneScript        = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();        
        _bossScript         = GetComponentInParent<MasterComputer>();
        _transform          = transform;
        _particleSystem     = Instantiate( hurtEffect ).GetComponent<ParticleSystem>();
        _particleSystem.transform.parent    = transform;
        _particleSystem.transform.position  = new Vector3( 1000, 0, 0 );
        _particleSystem.Stop();
    }

    // On collision, break a piece off
    void OnCollisionEnter2D( Collision2D coll )
    {
        if( _sceneScript.roundOver )
        {
            // no more damage yo
            return;
        }

        // Mission version 1 counts only objects tagged Bullet. Any other version counts parts of a
        // car tagged Car whose CarBehavior is alive, except the part tagged Helmet. Effects play
        // only when TakeDamage returns true.
        if( SingletonBase<MissionManager>.Instance.Mission.MissionVersion == 1 )
        {    
            if (coll.gameObject.CompareTag ("Bullet"))
            {
                if( _bossScript.TakeDamage() )
                {
                    HandleDamage( coll );
                }
            }
        }
        else
        {
            if( coll.transform.parent != null)
            {
                if ( coll.transform.parent.CompareTag("Car") 
                  && coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive
                  && coll.transform.tag != "Helmet" )
                {
                   if( _bossScript.TakeDamage() )
                   {
                       HandleDamage( coll );
                   }
                }
            }
        }
    }

    void HandleDamage( Collision2D coll )
    {
        Vector3 pos     = coll.transform.position; 
        Vector3 head    = transform.position;
        Vector3 dir     = pos - head;
        // The effect goes 10% of the way from the hitting object toward the head's centre: a hit
        // at (2,0) with the head at (0,0) gives (1.8,0).
        _particleSystem.transform.position = pos + 0.1f * ( head - pos );
        _particleSystem.Play();
        smallPieces.Play();
    }
}
