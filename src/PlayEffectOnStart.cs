/*
 * Plays the particle system on this object at start and, when destroyWhenFinished is set, destroys
 * the object once the system is no longer alive.
 */
using UnityEngine;

public class PlayEffectOnStart : MonoBehaviour
{
    public bool destroyWhenFinished;

    private ParticleSystem _effect;

	void Start()
	{
	    _effect = GetComponent<ParticleSystem>();
	    _effect.Play();
	}

    void Update()
    {
        if (destroyWhenFinished && !_effect.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
