/*
 * Runs a boss's destruction sequence. A looping coroutine scatters small explosion prefabs and
 * sounds around an effect source. After the given delay, one giant explosion spawns with a camera
 * shake and sound, and the small loop is stopped. After a short warm-up, the listed parts lose
 * their 2D joints, the helmet loses all but its hinge joints, and a radial force pushes
 * rigidbodies within a radius away from the force source. Positions fall back to this object's
 * transform when the source references are empty, and sounds go through the required BossSounds
 * component cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
    /// <summary>
    /// Spawns small and giant explosion effects. 
    /// Also detaches boss parts and forces.
    /// </summary>
    [RequireComponent(typeof(BossSounds))]
    public class BossExplosion : BossComponent
    {
        [SerializeField]
        private float explosionSpawnRate = 0.25f;
        /// <summary>
        /// Full width and height of the area small explosions scatter over; each axis offset
        /// reaches half of it on either side of the source.
        /// </summary>
        [SerializeField]
        private Vector2 explosionSpawnArea;
        [SerializeField]
        private GameObject smallExplosion;
        [HeaderAttribute("time from starting giant explosion to actually blowing up car")]
        [SerializeField]
        private float giantExplosionWarmUpTime = 0.1f;
        [SerializeField]
        private GameObject giantExplosion;
        [SerializeField]
        private Transform sourceOfExplosionEffects;
        [SerializeField]
        private GameObject[] detachParts;
        [SerializeField]
        private GameObject sourceOfExplosionForce;
        [SerializeField]
        private float explosionPower = 1000f;
        [SerializeField]
        private float explosionRadius = 100f;
        [SerializeField]
        [HeaderAttribute("Detach helmet works like detach parts but not remove hingejoints to avoid decapitations")]
        private GameObject detachHelmet;

        private BossSounds bossSounds;

        public void DeActivate()
        {

        }

        private void Start()
        {
            bossSounds = GetComponent<BossSounds>();
        }
        protected override IEnumerator ComponentsCoroutine(float duration = -1)
        {
            // A negative duration, including the default, means no wait before the giant
            // explosion. The small loop still spawns once, because StartCoroutine runs it up to
            // its first yield immediately.
            if (duration < 0)
                duration = 0;

            Coroutine explosions = StartCoroutine(SmallExplosions());
            yield return new WaitForSeconds(duration);
            SpawnGiantExplosion();
            // SmallExplosions loops forever, so this StopCoroutine is what ends it.
            StopCoroutine(explosions);
            yield return new WaitForSeconds(giantExplosionWarmUpTime);
            // Joints are turned off before the force is applied so the push acts on the freed
            // parts.
            DetachJoints();
            CarefullyDetachHelmet();
            AddExplosionForce();
        }

        private void SpawnGiantExplosion()
        {
            if (giantExplosion != null)
            {
                GameObject.Instantiate(giantExplosion,
                    sourceOfExplosionEffects == null ? this.transform.position : sourceOfExplosionEffects.position,
                    Quaternion.identity);
                // The shake and the big explosion sound happen only when a giant explosion prefab
                // is assigned.
                Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(1.5f, 66, 9.5f);
                bossSounds.PlaySound(BossSounds.BossSound.BigExplosion);
                
            }
        }

        private IEnumerator SmallExplosions()
        {
            while (true)
            {
                if (smallExplosion != null)
                {
                    Vector3 spawnPos = sourceOfExplosionEffects == null ? this.transform.position : sourceOfExplosionEffects.position;
                    // Random.Range(-x, x) / 2 keeps the offset within half the area each way; with
                    // an area of (10, 4) the x offset lies in [-5, 5] and the y offset in [-2, 2].
                    spawnPos.x += UnityEngine.Random.Range(-explosionSpawnArea.x, explosionSpawnArea.x) / 2;
                    spawnPos.y += UnityEngine.Random.Range(-explosionSpawnArea.y, explosionSpawnArea.y) / 2;
                    GameObject.Instantiate(smallExplosion, spawnPos, Quaternion.identity);
                }
                // The sound plays on every tick even when no small explosion prefab is set.
                bossSounds.PlaySound(BossSounds.BossSound.SmallExplosion);
                yield return new WaitForSeconds(explosionSpawnRate);
            }
        }

        private void DetachJoints()
        {

            foreach (GameObject part in detachParts)
            {
                // Every 2D joint on the part is disabled rather than removed, so the part hangs
                // free while keeping its components.
                Joint2D[] joints = part.GetComponents<Joint2D>();
                foreach (Joint2D joint in joints)
                {
                    joint.enabled = false;
                }
            }
        }
        private void CarefullyDetachHelmet()
        {
            if (detachHelmet == null) return;
            Joint2D[] joints = detachHelmet.GetComponents<Joint2D>();
            foreach (Joint2D joint in joints)
            {
                if (!(joint is HingeJoint2D))
                {
                    joint.enabled = false;
                }
            }
        }
        private void AddExplosionForce()
        {
            Vector2 position = sourceOfExplosionForce == null ? this.transform.position : sourceOfExplosionForce.transform.position;
            // Each collider in range is handled separately, so an object with several colliders
            // receives the force once per collider.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(position, explosionRadius);
            foreach (Collider2D col in colliders)
            {
                Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    // Force is the unit direction from the source to the collider's transform,
                    // times explosionPower, times mass, so every body gets the same speed change
                    // whatever its mass. For a collider 3 right and 4 up of the source, with power
                    // 1000 and mass 2, the force is (1200, 1600). A collider exactly at the source
                    // gets a zero direction and no push.
                    var direction = (Vector2)col.transform.position;
                    direction -= position;
                    direction = direction.normalized * explosionPower;
                    rb.AddForce(direction * rb.mass);
                }
            }
        }

    }
}
