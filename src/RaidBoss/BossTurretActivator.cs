/*
 * Switches a list of BossTurret objects on and off as one group, either directly through Activate
 * and Deactivate or for a timed window in ComponentsCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RaidBoss
{
    public class BossTurretActivator : BossComponent
    {
        [SerializeField]
        private List<BossTurret> controlledTurrets = new List<BossTurret>();

        public override void Activate() {
            ToggleTurrets(true);
        }

        public override void Deactivate() {
            base.Deactivate();
            ToggleTurrets(false);
        }

        private void ToggleTurrets(bool value) {
            foreach (BossTurret turret in controlledTurrets) {
                turret.ToggleActive(value);
            }
        }

        /// <summary>
        /// A positive override is written into duration, so it persists for later runs. Passing -1
        /// or 0 keeps the current duration.
        /// </summary>
        protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1) {
            if (overrideDuration > 0) {
                duration = overrideDuration;
            }
            ToggleTurrets(true);
            yield return new WaitForSeconds(duration);
            ToggleTurrets(false);
        }
    }
}
