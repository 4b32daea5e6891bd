/*
 * Spawns saw blade prefabs one at a time at positions taken from SpawnLocations, applying
 * per-entry flips and rotations, scheduling up to two sound effects per blade, and waiting between
 * blades and between rounds. Positions can be shuffled, cycled in order, or reversed in place
 * together with the flip and rotation lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
namespace RaidBoss
{
    /// <summary>
    /// Spawns given amount of sawblades and sets them in order on background
    /// </summary>
    public class BossSawBladeAttack : BossComponent
    {
        [SerializeField]
        private GameObject BossSawBlade;

        [SerializeField]
        private bool SwitchOrderBackwardsRandomly = false;
        [SerializeField]
        private List<bool> flipped;
        [SerializeField]
        private List<float> rotation;
        [SerializeField]
        private bool useRotationsRandomly = false;
        [SerializeField]
        private int SpawnAmount = 3;
        [SerializeField]
        private bool spawnInRandomOrder = false;
        [SerializeField]
        private float TimeBetweenSpawns = 5f;
        [SerializeField]
        private int repeats = 1;
        [SerializeField]
        private float timeBetweenrepeats = 0f;

        [SerializeField]
        private string[] SpawnsoundEffect;
        [SerializeField]
        private float soundEffectDelay = 0;
        [SerializeField]
        private float volume = 0.3f;

        [SerializeField]
        private string[] SecondarySoundEffect;
        [SerializeField]
        private float SecondarySoundEffectDelay = 0;
        [SerializeField]
        private float secondaryVolume = 0.3f;
        private List<GameObject> objects;
        /// <summary>
        /// Sets starting lists and values; Unity's serialization replaces serialized fields with
        /// the inspector's values after construction.
        /// </summary>
        public BossSawBladeAttack()
        {
            SpawnLocations = new List<Vector2>();
            flipped = new List<bool>();
            rotation = new List<float>();
            SpawnAmount = 3;
            TimeBetweenSpawns = 5;
            repeats = 1;
            volume = 0.3f;
            secondaryVolume = 0.3f;
            objects = new List<GameObject>();
        }

        protected override IEnumerator ComponentsCoroutine(float duration = -1)
        {
            // Counts down from repeats, so the pattern runs repeats times and not at all when
            // repeats is zero or less.
            for (int j = repeats; j > 0; j--) {
                List<Vector2> locations = new List<Vector2>();
                if (spawnInRandomOrder)
                {
                    // Shuffling builds a new list, so SpawnLocations keeps its own order.
                    locations = SpawnLocations.OrderBy(x => UnityEngine.Random.value).ToList();
                }
                else
                {
                    // Here locations is the same list object as SpawnLocations, so the reversal
                    // below changes the stored lists and carries over into later rounds and runs.
                    // flipped and rotation are reversed with it so each index still matches its
                    // position. Random.Range(0, 100) < 50 gives an even chance.
                    locations = SpawnLocations;
                    if (SwitchOrderBackwardsRandomly && UnityEngine.Random.Range(0, 100) < 50)
                    {
                        locations.Reverse();
                        flipped.Reverse();
                        rotation.Reverse();
                    }
                }

            Vector2 spawnLocation = Vector2.zero;
                int orderIndex = 0;

                for (int i = 0; i < SpawnAmount; i++)
                {
                    spawnLocation = Vector2.zero;
                    spawnLocation = locations[orderIndex];
                    int entryIndex = orderIndex;
                    orderIndex += 1;
                    // orderIndex wraps to the start, so more blades than positions cycle through
                    // them: with 3 positions and SpawnAmount 5 the entries used are 0, 1, 2, 0, 1.
                    // At least one position is needed when SpawnAmount is above zero.
                    if (orderIndex >= locations.Count)
                    {
                        orderIndex = 0;
                    }
                    GameObject obj = GameObject.Instantiate(BossSawBlade, spawnLocation, Quaternion.identity);
                
                    // The flip and rotation come from the entry of the position this blade was
                    // spawned at.
                    if (flipped.Count > entryIndex && flipped[entryIndex])
                    {
                        Vector3 localScale = obj.transform.localScale;
                        localScale.x = -localScale.x;
                        obj.transform.localScale = localScale;
                    }
                    // The else branch also runs when ordered rotations are wanted but the list is
                    // too short for this entry, so such a blade gets a random rotation from the
                    // list; an empty list leaves the blade unrotated.
                    if (!useRotationsRandomly && rotation.Count > entryIndex)
                        obj.transform.Rotate(new Vector3(0, 0, rotation[entryIndex]));
                    else if (rotation.Count > 0)
                        obj.transform.Rotate(new Vector3(0, 0, rotation[UnityEngine.Random.Range(0, rotation.Count)]));

                    yield return null;
                    obj.transform.position = spawnLocation;
                    if (SpawnsoundEffect.Length > 0)
                        Invoke("playSound", soundEffectDelay);
                    if (SecondarySoundEffect.Length > 0)
                        Invoke("playSound2", SecondarySoundEffectDelay);

                    yield return new WaitForSeconds(TimeBetweenSpawns);
                }
                // The last blade already waited TimeBetweenSpawns, so only the remainder is added:
                // with timeBetweenrepeats 8 and TimeBetweenSpawns 5 the extra wait is 3, and a
                // shorter gap adds nothing.
                yield return new WaitForSeconds(Mathf.Max(timeBetweenrepeats - TimeBetweenSpawns,0));
            }
            yield break;
        }

        private void playSound()
        {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(SpawnsoundEffect, volume, 1 + UnityEngine.Random.Range(-0.1f, 0.1f), 0);
        }
        private void playSound2()
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(SecondarySoundEffect, secondaryVolume, 1 + UnityEngine.Random.Range(-0.1f, 0.1f), 0);
        }
    }

}
