/*
 * Each frame, scales a particle system's start speed, lifetime and emission rate with the speed of
 * a linked Rigidbody2D. Awake records the base values. Update maps the clamped body speed to a
 * factor from 0 to 1 and applies that fraction of each maximum change to the bases.
 */
using UnityEngine;

public class IntensityByVelocity : MonoBehaviour
{
    public Rigidbody2D rigidbody;
    private ParticleSystem.EmissionModule _emissionModule;
    private ParticleSystem.MinMaxCurve _emissionRate;
    private ParticleSystem _particles;
    private float defaultStartSpeed;
    private float defaultLifetime;
    private float defaultEmission;
    public float startSpeedMaxIncrease = 30;
    public float lifetimeMaxDecrease = 0.3f;
    public float emissionMaxIncrease = 20;
    public float rigidbodyMinSpeed = 1;
    public float rigidbodyMaxSpeed = 30;
    
    // Use this for initialization
    void Awake () {
        _particles = GetComponent<ParticleSystem>();
        // Emission rate is read once; the curve copy is changed later and written back through
        // the module.
        _emissionModule = GetComponent<ParticleSystem>().emission;
        _emissionRate = _emissionModule.rate;
        
        defaultStartSpeed = _particles.startSpeed;
        defaultLifetime = _particles.startLifetime;
        defaultEmission = _emissionRate.curveMultiplier;

    }
	
	// Update is called once per frame
	void Update () {

		float rigidbodyMagnitude = rigidbody.velocity.magnitude;
		rigidbodyMagnitude = Mathf.Clamp(rigidbodyMagnitude, rigidbodyMinSpeed, rigidbodyMaxSpeed);
	  
	    // Example with the default bounds of 1 and 30: a speed of 15.5 gives (15.5 - 1) / 29 =
	    // 0.5. Start speed then rises by 15, lifetime falls by 0.15 and emission rises by 10.
	    // Equal minimum and maximum speeds would divide by zero.
	    float startSpeedIncrease = (rigidbodyMagnitude - rigidbodyMinSpeed) / (rigidbodyMaxSpeed - rigidbodyMinSpeed);
	    
	    Debug.Log(rigidbodyMagnitude + " -- " + startSpeedIncrease);
	    
	    _particles.startSpeed = defaultStartSpeed + startSpeedMaxIncrease * startSpeedIncrease;
	    _particles.startLifetime = defaultLifetime - lifetimeMaxDecrease * startSpeedIncrease;
	    _emissionRate.curveMultiplier = defaultEmission + emissionMaxIncrease * startSpeedIncrease;
	    _emissionModule.rate = _emissionRate;

	}
}
