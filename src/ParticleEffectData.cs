/*
 * Holds a particle effect ID that is set in the Unity inspector.
 */
using UnityEngine;

public class ParticleEffectData : MonoBehaviour
{
    [SerializeField]
    private ParticleEffectID _particleEffectID;
}
