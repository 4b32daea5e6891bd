/*
 * Maps each BossSound value to a serialized array of sound names and plays them through the shared
 * AudioManager cached in Start. Most values play one random clip from their array at a pitch
 * between 0.9 and 1.1. BigExplosion can instead play every clip in its array at once, and None
 * plays nothing.
 */
using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Plays specific sounds when animator sends boss_trigger
    /// </summary>
    public class BossSounds : MonoBehaviour
    {
        /// <summary>
        /// Each value except None has a matching array below, chosen by the switch in PlaySound.
        /// </summary>
        public enum BossSound
        {
            None,
            Damage,
            Escape,
            Death,
            Return,
            SmallExplosion,
            BigExplosion,
            EnergyShieldHit,
            Entrance,
            RocketThrusters
        }

        [SerializeField]
        private string[] SoundDamage;
        [SerializeField]
        private string[] SoundEscape;
        [SerializeField]
        private string[] SoundDeath;
        [SerializeField]
        private string[] SoundReturn;
        [SerializeField]
        private string[] SoundSmallExplosion;
        [SerializeField]
        private string[] SoundBigExplosion;
        [SerializeField]
        private string[] SoundEnergyShieldHit;
        [SerializeField]
        private string[] SoundEntrance;
        [SerializeField]
        private string[] SoundRocketThrusters;
        [SerializeField]
        [HeaderAttribute("Jos haluu oikein mehustella")]
        private bool PlayAllBigExplosionsSameTime = true;

        /// <summary>
        /// Set in Start; both play methods use it, so they need Start to have run first.
        /// </summary>
        AudioManager audioManager;

        private void Start()
        {
            audioManager = SingletonBase<AudioManager>.Instance;
        }

        public void PlaySound(BossSound sound = BossSound.None)
        {
            string[] selectedSounds = new string[0];
            // Volume stays 1 for every single-clip sound.
            float volume = 1;
            switch (sound)
            {
                case BossSound.None:
                    return;
                case BossSound.Damage:
                    selectedSounds = SoundDamage;
                    break;
                case BossSound.Escape:
                    selectedSounds = SoundEscape;
                    break;
                case BossSound.Death:
                    selectedSounds = SoundDeath;
                    break;
                case BossSound.Return:
                    selectedSounds = SoundReturn;
                    break;
                case BossSound.SmallExplosion:
                    selectedSounds = SoundSmallExplosion;
                    break;
                case BossSound.EnergyShieldHit:
                    selectedSounds = SoundEnergyShieldHit;
                    break;
                case BossSound.Entrance:
                    selectedSounds = SoundEntrance;
                    break;
                case BossSound.RocketThrusters:
                    selectedSounds = SoundRocketThrusters;
                    break;
                case BossSound.BigExplosion:
                    selectedSounds = SoundBigExplosion;
                    // With this flag on, every big explosion clip plays together and the single
                    // random pick below is skipped.
                    if (PlayAllBigExplosionsSameTime)
                    {
                        PlayAllSameTime(selectedSounds);
                        return;
                    }
                        break;
                
            }
            // An empty array plays nothing.
            if (selectedSounds.Length > 0)
            {
                audioManager.PlayRandomFXOneShot(selectedSounds, volume, UnityEngine.Random.Range(0.9f, 1.1f));
            }
        }
        /// <summary>
        /// Plays all given sounds in provided string array at the same time
        /// </summary>
        /// <param name="sounds"></param>
        public void PlayAllSameTime(string[] sounds)
        {
            foreach(string sound in sounds)
            {
                // Each clip gets its own random pitch in [0.9, 1.1] at volume 1.
                audioManager.FXPlayOneShot(sound, 1, UnityEngine.Random.Range(0.9f, 1.1f));
            }
        }
    }
}
