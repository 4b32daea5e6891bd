/*
 * Plays or stops a serialized list of particle systems, either through Activate and Deactivate
 * calls or for a span of seconds run by the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Toggles on and off given particle effect
    /// </summary>
    public class BossParticleEffectActivator : BossComponent
    {
        [SerializeField]
        private List<ParticleSystem> controlledParticleEffects = new List<ParticleSystem>();
        public override void Activate()
        {
            ToggleParticlesSystems(true);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            ToggleParticlesSystems(false);
        }

        private void ToggleParticlesSystems(bool value)
        {
            // Every listed system gets the same call. Stop() with no arguments stops emission and
            // lets particles already emitted finish.
            foreach (ParticleSystem particleSystem in controlledParticleEffects)
            {
                if (value)
                {
                    particleSystem.Play();
                }
                else
                {
                    particleSystem.Stop();
                }
                
            }
        }
        protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1)
        {
            // Only a positive override is used, and it is written into duration, so later runs
            // without an override keep that length.
            if (overrideDuration > 0)
            {
                duration = overrideDuration;
            }
            ToggleParticlesSystems(true);
            yield return new WaitForSeconds(duration);
            ToggleParticlesSystems(false);
        }
    }

}
