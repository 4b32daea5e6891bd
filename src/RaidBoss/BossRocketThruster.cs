/*
 * Drives a boss part upward with per-frame rocket force while thruster particles and sound run.
 * The coroutine pushes the part's rigidbody up and toward x = 0 until it reaches a height cap,
 * then holds it there by zeroing its vertical velocity. It stops the particles when the time runs
 * out. Activate and Deactivate start and stop the same effects without applying any force.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Simulates rocket boosters on the rider koopa shell to be able to fly above the screen during raid boss attack.
    /// </summary>
    [RequireComponent(typeof(BossSounds))]
    public class BossRocketThruster : BossComponent
    {
        [SerializeField]
        private bool particlesStartStopped = false;
        [SerializeField]
        private GameObject partToGiveForce;
        [SerializeField]
        private float maxVelocity = 70f;
        [SerializeField]
        private float forceY = 130000;
        [SerializeField]
        private float forceX = 40000f;
        [SerializeField]
        private float maxPositionY = 230;
        [SerializeField]
        private ParticleSystem[] thrusters;
        private Rigidbody2D rb2d;

        private BossSounds bossSounds;
        private void Awake()
        {
            bossSounds = GetComponent<BossSounds>();
            if (particlesStartStopped)
            {
                StopRocketParticleEffect();
            }
        }
        public void Activate()
        {
            base.Activate();
            bossSounds.PlaySound(BossSounds.BossSound.RocketThrusters);
            StartRocketParticleEffect();
        }
        public override void Deactivate()
        {
            base.Deactivate();
            StopRocketParticleEffect();
        }

        protected override IEnumerator ComponentsCoroutine(float duration = -1)
        {
            // The sound and particles start before the checks below; a failed check stops the
            // particles again but not the sound.
            bossSounds.PlaySound(BossSounds.BossSound.RocketThrusters);
            StartRocketParticleEffect();

            // A negative duration, including the default, becomes 9999 seconds of thrust.
            if (duration < 0)
                duration = 9999;

            if (partToGiveForce == null)
            {
                Debug.LogError("Boss rocket thrusters dont have assigned part to give force!");
                StopRocketParticleEffect();
                yield break;
            }
            if (partToGiveForce.GetComponent<Rigidbody2D>() == null)
            {
                Debug.LogError("Boss rocket thrusters assigned part dont have rigidbody!");
                StopRocketParticleEffect();
                yield break;
            }
            rb2d = partToGiveForce.GetComponent<Rigidbody2D>();

            while (duration > 0)
            {
                duration -= Time.deltaTime;
                // Force is added only below maxPositionY and while upward speed is under
                // maxVelocity. Above the cap, the vertical velocity is zeroed each frame and no
                // horizontal force is added.
                if (rb2d.position.y < maxPositionY)
                {
                    if (rb2d.velocity.y < maxVelocity)
                    {
                        // The sign of forceX is set to point toward x = 0 and stored back in the
                        // field, so at exactly x = 0 the last direction is kept, including across
                        // runs.
                        if (partToGiveForce.transform.position.x > 0)
                        {
                            forceX = -Mathf.Abs(forceX);
                        }
                        else if (partToGiveForce.transform.position.x < 0)
                        {
                            forceX = Mathf.Abs(forceX);
                        }
                        // Force scales with mass and frame time, so acceleration does not depend
                        // on mass; with mass 2, forceY 130000 and a 0.02 s frame, the upward force
                        // this frame is 5200.
                        rb2d.AddForce(new Vector2(
                            rb2d.mass * forceX * Time.deltaTime,
                            rb2d.mass * forceY * Time.deltaTime));
                    }
                }
                else
                {
                    Vector2 velocity = rb2d.velocity;
                    velocity.y = 0;
                    rb2d.velocity = velocity;
                }
                yield return null;
            }
            StopRocketParticleEffect();
        }

        private void StartRocketParticleEffect()
        {
            foreach(ParticleSystem particle in thrusters)
            {
                if (particle != null)
                {
                    var emission = particle.emission;
                    emission.enabled = true;
                    particle.Play();
                }
            }
        }
        private void StopRocketParticleEffect()
        {
            foreach (ParticleSystem particle in thrusters)
            {
                if (particle != null)
                {
                    var emission = particle.emission;
                    emission.enabled = false;
                    particle.Stop();
                }
            }
        }
    }
}
