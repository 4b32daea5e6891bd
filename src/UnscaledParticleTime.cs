/*
 * Keeps a ParticleSystem running at roughly real-time speed when Time.timeScale is slowed, by
 * adding extra simulation time each frame.
 */
using UnityEngine;

public class UnscaledParticleTime : MonoBehaviour {

	ParticleSystem _particleSystem;
	/// <summary>
	/// The 1000-element array is replaced on the first Update by one sized to the live particle
	/// count.
	/// </summary>
	ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[1000];

	void Start () {
	 	_particleSystem = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update () {
		// A new array sized to the current particle count is allocated every frame. GetParticles
		// then fills it and returns how many particles are alive.
		_particles = new ParticleSystem.Particle[_particleSystem.particleCount];
        int numOfParticleAlive = _particleSystem.GetParticles(_particles);

        // Extra simulation runs only when the time scale is below 0.95 and at least one particle
        // is alive.
        if (Time.timeScale < 0.95f && numOfParticleAlive > 0) {
			// Advances by the gap between real and scaled frame time. For example, at timeScale
			// 0.5 with a real frame of 0.02 seconds, the scaled delta is 0.01, so it adds 0.01
			// seconds and the particles move at the real-time rate.
			_particleSystem.Simulate(Time.unscaledDeltaTime - Time.deltaTime, true, false);
		}
	}
}
