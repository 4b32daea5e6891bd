/*
 * Plays this object's particle system, and optionally a second one, while its 2D collider touches
 * something. When contact ends this system stops at once, and the second one stops
 * foreignSystemMinimumTime seconds later.
 */
using UnityEngine;

public class CollidingParticleEffect : MonoBehaviour
{
    public ParticleSystem playForeignSystem;
    public float foreignSystemMinimumTime;
    private ParticleSystem _particleSystem;
    private Collider2D _collider;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _collider = GetComponent<Collider2D>();
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        _particleSystem.Play();
        if(playForeignSystem != null)
        {
            playForeignSystem.Play();
        }
    }
    
    private void OnCollisionExit2D(Collision2D collision)
    {
        if(!_collider.IsTouchingLayers())
        {
            _particleSystem.Stop();
            if(playForeignSystem != null)
            {
                // Invoke finds the method by name, so renaming EndParticles breaks this call.
                Invoke("EndParticles", foreignSystemMinimumTime);
            }
        }
    }
    
    private void EndParticles()
    {
        playForeignSystem.Stop();
    }
}
