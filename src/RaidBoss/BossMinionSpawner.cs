/*
 * Switches the current mission to its alternative car pool and custom spawn interval while the
 * boss attack runs, either for a timed span through the coroutine or between Activate and
 * Deactivate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Handles enemy cars spawning durind boss attack
    /// </summary>
    public class BossMinionSpawner : BossComponent
    {

        public void Activate()
        {
            SpawnMinions(true);
        }
        public override void Deactivate()
        {
            base.Deactivate();
            SpawnMinions(false);
        }

        private void SpawnMinions(bool toggle)
        {
            // With no active mission the toggle does nothing.
            if (MissionManager.Instance.Mission != null)
            {
                MissionManager.Instance.Mission.UseAlternativeCarPool = toggle;
                MissionManager.Instance.Mission.UseCustomSpawnInterval = toggle;
            }
        }

        protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1)
        {
            // A positive override is stored into duration, so it also becomes the length of later
            // runs that pass no override.
            if (overrideDuration > 0)
            {
                duration = overrideDuration;
            }
            SpawnMinions(true);
            yield return new WaitForSeconds(duration);
            SpawnMinions(false);
        }
    }

}
