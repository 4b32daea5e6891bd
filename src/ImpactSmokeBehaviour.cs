/*
 * Plays the particle system once, then deactivates the object after it stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImpactSmokeBehaviour : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    public void PlayImpactSmokeAnimation()
    {
        StartCoroutine(ImpactSmokeRoutine());
    }
    
    private IEnumerator ImpactSmokeRoutine()
    {
        this._particleSystem.Play();
        // Checked once per frame at end of frame; deactivating the object also ends this
        // coroutine.
        while (this._particleSystem.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }
}
