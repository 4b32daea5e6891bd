/*
 * Pulls every Rigidbody2D inside this trigger toward origoObj's position on each physics step,
 * except the two laser clone objects.
 */
using UnityEngine;

public class TractorBeam : MonoBehaviour
{
    public GameObject   origoObj;
    public float        pullForce;              
    private Transform   _origo;

    void Awake()
    {
        _origo  = origoObj.transform;
    }

    void OnTriggerStay2D( Collider2D other )
    {   
        Rigidbody2D rb  = other.GetComponent<Rigidbody2D>();

        if( rb != null )
        {
            Vector3 origoPos        = _origo.position;

            // pull racers toward the center vector
            Vector2 distance        = (Vector2)_origo.position - rb.position;
            Vector2 direction       = distance.normalized;
            // The direction is normalized, so the pull ignores distance; mass + 9 means a body of
            // mass 1 gets 10×pullForce.
            Vector2 forceVector     = direction * pullForce * ( rb.mass + 9 );
            
            if (rb.gameObject.name != "BlueLaser(Clone)" && rb.gameObject.name != "RedLaser(Clone)")
                rb.AddForce( forceVector );
        }
    }
}
