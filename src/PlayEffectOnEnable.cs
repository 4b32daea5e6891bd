/*
 * Plays the attached particle system every time this object is enabled.
 */
using UnityEngine;

public class PlayEffectOnEnable : MonoBehaviour
{
    ParticleSystem _effect;

    void OnEnable()
    {
        _effect = GetComponent<ParticleSystem>();
        _effect.Play();
    }
}
