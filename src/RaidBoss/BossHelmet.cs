using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Boss singleplayer protection decesions are done here. If boss is dying killplayer methods works normally
    /// </summary>
    [RequireComponent(typeof(BossController))]
    public class BossHelmet : HelmetBehavior
    {
        private BossController bossController;
        /// <summary>
        /// Set this to true once the boss is dying, so that kill calls work normally again.
        /// </summary>
        public bool isDead = false;

        protected override void Start()
        {
            base.Start();
            bossController = GetComponent<BossController>();
        }
        /// <summary>
        /// While the boss is alive an instant kill turns into one hit on the boss, so it cannot be
        /// one-shot.
        /// </summary>
        public override void KillPlayer()
        {
            if (isDead)
            {
                base.KillPlayer();
            }
            else
            {
                bossController.TakeHit();
            }
        }
    }
}
