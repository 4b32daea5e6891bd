/*
 * Wraps one particle system created from a prefab so it can be reused. Init makes the instance
 * once, as a child of this object, and scales its emission rate and start speed by an intensity.
 * Emit moves the system to a position and starts it. While IsPlaying is set, Update post-processes
 * the live particles each frame: it can kill particles below a height and turn each particle to
 * face its velocity. IsPlaying clears only after the system has stopped and no particles remain,
 * so callers can poll it to see when the wrapper is free again.
 */
using UnityEngine;

public class ParticleSystemWrapper : MonoBehaviour {

    public bool IsPlaying { get; private set; }
    private ParticleSystem _particleSystem;
    private int _maxParticles;
    private ParticleSystem.Particle[] _particles;
    private float _targetRotation;
    private bool _rotate;
    private bool _dieBelowSpecifiedHeight;
    private float _dieBelowHeight;
    private float _baseEmissionRate;
    private float _baseStartSpeed;

    void Update()
    {
        if (IsPlaying)
        {
            // The buffer is sized to maxParticles in Init, so GetParticles fills at most that many
            // and returns the live count.
            var numParticlesAlive = _particleSystem.GetParticles(_particles);
            for (var i = 0; i < numParticlesAlive; i++)
            {
                // Check for gravity handling
                if (_dieBelowSpecifiedHeight)
                {
                    if (_particles[i].position.y < _dieBelowHeight)
                    {
                        // A negative remaining lifetime makes the system drop the particle once
                        // SetParticles writes the buffer back.
                        _particles[i].remainingLifetime = -1;
                    }
                }

                if (_rotate)
                {
                    // Update rotation to reflect velocity
                    var angle = Mathf.Atan2(_particles[i].velocity.y, _particles[i].velocity.x);
                    // Atan2 gives the heading in radians; for example, velocity (0, 1) is 90
                    // degrees, so the rotation becomes -90 minus targetRotation.
                    _particles[i].rotation = (-angle * Mathf.Rad2Deg) - _targetRotation;
                }

                _particleSystem.SetParticles(_particles, numParticlesAlive);
            }

            if (!_particleSystem.isPlaying && numParticlesAlive == 0)
            {
                IsPlaying = false;
            }
        }
    }

    public void Init(GameObject particleSystemPrefab, bool rotate, float targetRotation, bool dieBelowSpecifiedHeight, float dieBelowHeight, float intensity)
    {
        if (_particleSystem == null)
        {
            // Only the first Init instantiates the prefab; later calls reuse the same system and
            // only reapply the settings.
            _particleSystem = ((GameObject)Instantiate(particleSystemPrefab)).GetComponent<ParticleSystem>();
            _particleSystem.transform.parent = transform;
            _baseEmissionRate = _particleSystem.emission.rate.constantMax;
            _baseStartSpeed = _particleSystem.startSpeed;
        }
        _particleSystem.enableEmission = true;
        var emissionModule = _particleSystem.emission;
        var emissionRate = emissionModule.rate;
        // Intensity multiplies the base rate and speed captured on the first Init, so calling
        // Init again does not compound the scaling.
        emissionRate.constantMax = _baseEmissionRate * intensity;
        emissionModule.rate = emissionRate;
        _particleSystem.startSpeed = _baseStartSpeed * intensity;

        // The buffer is reallocated on every Init so it matches the system's current maxParticles.
        _particles = new ParticleSystem.Particle[_particleSystem.maxParticles];
        _targetRotation = targetRotation;
        _rotate = rotate;
        _dieBelowSpecifiedHeight = dieBelowSpecifiedHeight;
        _dieBelowHeight = dieBelowHeight;
    }

    public void Emit(Vector3 position)
    {
        _particleSystem.transform.position = position;
        IsPlaying = true;
        _particleSystem.Play();
    }
}
