/*
 * Works as a fuse. Each time the object is enabled it waits fuseLenght seconds, spawns the
 * explosion effect under the same parent and plays a sound. It then pushes every body with a
 * Rigidbody2D inside explosionRadius away from the centre and deactivates itself, so a later
 * re-enable arms it again.
 */
using System.Collections;
using UnityEngine;
using Utils;

public class TimedExplosion : MonoBehaviour
{
    public GameObject explosionPrefab;
    public float explosionForce;
    public float explosionRadius;
    public float fuseLenght;
    private Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    void OnEnable()
    {
        StartCoroutine(StartExplosion());
    }

    private IEnumerator StartExplosion()
    {
        yield return new WaitForSeconds(fuseLenght);
        Explode();
        gameObject.SetActive(false);
    }

    private void Explode()
    {
        GameObject explosion = Instantiate(explosionPrefab, _transform.position, Quaternion.identity);
        explosion.transform.parent = _transform.parent;
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));
        Vector3 explosionPosition = _transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPosition, explosionRadius);
        foreach(Collider2D collider in colliders) 
        {
            Rigidbody2D thisRb = collider.GetComponent<Rigidbody2D>();
            if(thisRb != null)
            {
                Vector2 explosionVector = thisRb.position - (Vector2)_transform.position;
                
                float distToCenter = explosionVector.magnitude;

                // Adding 40 to y tilts each push upward, and the vector is then scaled back to its
                // original length. A body exactly at the centre has length 0, so it gets no push.
                explosionVector = new Vector2(explosionVector.x, explosionVector.y + 40f);
                explosionVector = explosionVector.normalized * distToCenter;

                // Bodies nearer than 50 units all use a fixed divisor of 20, and farther ones fall
                // off as 1/distance. Example with explosionForce 1000, mass 2 and a time ratio of
                // 1: at distance 30 the impulse is 100, and at 100 it is 20.
                var distance = explosionVector.magnitude < 50f ? 20f : explosionVector.magnitude;
                // Dividing by the ratio of the current physics step to
                // GlobalConstants.FixedDeltaTime means a step twice as long halves the impulse.
                float computedExplosionStrength = explosionForce * thisRb.mass / (Time.fixedDeltaTime / GlobalConstants.FixedDeltaTime) / distance;

                var forceToApply = explosionVector.normalized * computedExplosionStrength; 
                thisRb.AddForce(forceToApply, ForceMode2D.Impulse);

                // A tyre within 50 units loses its joint one time in ten, because the integer
                // Random.Range(0, 10) returns 0 to 9.
                if(thisRb.name.StartsWith("Tyre") && Random.Range(0, 10) == 0 && explosionVector.magnitude < 50f)
                {
                    TyreBehaviour tyreBehaviour = thisRb.GetComponent<TyreBehaviour>();
                    if (tyreBehaviour != null)
                    {
                        tyreBehaviour.BreakJoint();
                    }
                }
                    
            }
        }
    }
}
