using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAttraction : MonoBehaviour
{
    public Transform target;
    private ParticleSystem _particleSystem;
    private float _particleTotalLifetime;
    public RectTransform coinImage;
    private CoinSize _coinSize;

    private ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[1000];
    public float _maxSpeed = 12f;
    public float _speed = 70f;

    public bool useRemoveDistance;
    public float particleRemoveDistance;

    private Vector3 _defaultPosition;
    private Vector3 _targetPosition;
    private Vector3 _direction;
    private Vector3 _movement;

    public void RestoreDefaultPosition()
    {
        transform.position = _defaultPosition;
        CalculateTargetPosition();
    }

    // Use this for initialization
    void Start()
    {
        if (coinImage != null)
        {
            _coinSize = coinImage.GetComponent<CoinSize>();
        }
        _defaultPosition = transform.position;
        // Get the particle system attached to this game object
        _particleSystem = GetComponent<ParticleSystem>();
        _particleTotalLifetime = _particleSystem.startLifetime;
        CalculateTargetPosition();
    }

    private void CalculateTargetPosition()
    {
        // check if the target was set, if not use the parent
        if (target == null)
        {
            // Throws if there is no target and no parent; the target needs a RectTransform.
            target = transform.parent.transform;
        }
        // calculate the target destination
        var rectTransformTargetCenter = (Vector3)target.GetComponent<RectTransform>().rect.center;
        _targetPosition = target.GetComponent<RectTransform>().TransformPoint(rectTransformTargetCenter);
        // center the destination according to the particle system time
        _targetPosition -= transform.position;
        _targetPosition.z = 0; // I work with canvas with orthographic camera
    }

    public void UpdatePosition(Vector3 position)
    {
        transform.position = position;
        CalculateTargetPosition();
    }

    // Update is called once per frame
    void Update()
    {
        // Reallocated every frame to fit the current count, so the 1000-slot initial array is
        // replaced on the first Update.
        _particles = new ParticleSystem.Particle[_particleSystem.particleCount];
        var particlesCount = _particleSystem.GetParticles(_particles);
        for (var i = 0; i < particlesCount; i++)
        {
            var currentParticle = _particles[i];
            _direction = (_targetPosition - currentParticle.position).normalized;
            // The step grows with particle age. With _speed 70, a 0.5 s age and a 1/60 s frame the
            // step is about 0.58, capped at _maxSpeed. particleRemoveDistance also adds to the
            // age.
            var magnitude = Mathf.Clamp(Time.unscaledDeltaTime * (_particleTotalLifetime - currentParticle.remainingLifetime + particleRemoveDistance) * _speed, 0, _maxSpeed);
            _movement = _direction * magnitude;

            var shouldRemoveParticle = false;
            // check if this is the last frame for this particle

            float distance = Vector3.Distance(_targetPosition, currentParticle.position);
            if (!useRemoveDistance)
            {
                // Without a remove distance, a particle is removed when its next step would
                // overshoot the target.
                if (_movement.magnitude > distance)
                {
                    shouldRemoveParticle = true;
                }
            } else
            {
                if (distance < particleRemoveDistance)
                {
                    shouldRemoveParticle = true;
                }
            }

            if (!shouldRemoveParticle)
            {
                currentParticle.position += _movement;
            }
            else // finalize the last frame of this particle
            {
                currentParticle.position = _targetPosition;
                currentParticle.velocity = Vector3.zero;
                // Driving lifetime negative makes the system drop the particle on its next update.
                currentParticle.remainingLifetime -= 999; // set this property so this particle will expire
                if (coinImage != null) // this is when the particle absorbs the distance
                {
                    // Only _coinSize is used here, which is null if coinImage has no CoinSize.
                    _coinSize.IncreaseSize();
                }
            }
            // save the particle state
            _particles[i] = currentParticle;
        }
        // apply the particle changes to the Particle System
        _particleSystem.SetParticles(_particles, particlesCount);
    }
}
