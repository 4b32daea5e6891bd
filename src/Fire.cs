/*
 * Puts out a fire when a collider on the Water layer enters its trigger: emission stops, the frame
 * animation and collision particles are disabled, the sprite is swapped and smoke plays.
 */
using UnityEngine;

public class Fire : MonoBehaviour {
    public Sprite distinquished;
    public ParticleSystem fireParticleSystem;
    public SimpleFrameAnimation stopSpriteAnimation;
    public ParticleSystem extinguishSmoke;
    public ParticlesOnCollision disableCollisionParticles;

    private int _waterLayerMask;

    private void Start() {
        // Holds the layer index, which is compared directly with the other object's layer.
        _waterLayerMask = LayerMask.NameToLayer("Water");
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == _waterLayerMask) {
            if (fireParticleSystem != null) {
                fireParticleSystem.enableEmission = false;
            }

            if (stopSpriteAnimation != null) {
                stopSpriteAnimation.enabled = false;
            }

            var spriteRenderer = GetComponent<SpriteRenderer>();
            // The sprite is replaced only when one is already shown.
            if (spriteRenderer != null && spriteRenderer.sprite != null) {
                spriteRenderer.sprite = distinquished;
            }

            if (extinguishSmoke != null) {
                extinguishSmoke.Play();
            }

            if (disableCollisionParticles != null) {
                disableCollisionParticles.enabled = false;
            }
        }
    }
}
