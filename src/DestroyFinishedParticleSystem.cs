using UnityEngine;

public class DestroyFinishedParticleSystem : MonoBehaviour {
    private ParticleSystem _particles;

    // Use this for initialization
    void Start()
    {
        _particles = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame until the system and its children have no live particles, so a looping
        // system is never destroyed.
        if(!_particles.IsAlive())
            Destroy(this.gameObject);
    }
}
