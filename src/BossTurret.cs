/*
 * Fires pooled bullets from this object on a repeating timer, with recoil, muzzle particles and a
 * sound. Start caches components and builds a bullet pool. The pool's color comes from the
 * serialized choice or from the sign of the x scale. Every pooled bullet gets its own inactive
 * impact-smoke object and the configured collision ignores. Start then launches FireBullet, which
 * loops for the object's lifetime and fires only while isActive is set; ToggleActive changes that
 * flag from outside. Bullet direction and recoil both come from the x scale times transform.right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class BossTurret : MonoBehaviour
{
    private enum AmmoColor
    {
        Automatic,
        Blue,
        Red
    }

    [SerializeField]
    private AmmoID _ammoToUse;

    [SerializeField]
    private AmmoColor _ammoColor = AmmoColor.Automatic;

    [SerializeField]
    private ParticleEffectID _impactSmoke = ParticleEffectID.FireworkImpactSmoke;

    private List<ParticleSystem> muzzleSmokes = new List<ParticleSystem>();
    [SerializeField]
    private Transform turretSmokeSpawnPoint;

    [SerializeField]
    private GameObject turretSmokePrefab;

    [SerializeField]
    private float initialDelay = 2.0f;

    [SerializeField]
    private float recoilForce = 200.0f;

    [SerializeField]
    private float bulletVelocity = 200.0f;

    [SerializeField]
    private string cannonSoundName = string.Empty;

    [SerializeField]
    private float firingSpeed = 2.0f;

    [SerializeField]
    private float firingSpeedRandomAmount = 0;

    [SerializeField]
    private bool turretStartsActive = true;

    private Transform _transform;
    private GameObject _smoke;
    private DynamicGameObjectPool _bulletPool;
    private bool isActive;
    private Rigidbody2D _rigidBody;
    private Collider2D _collider;

    [Header("Bullets do not collide with these objects")]
    [SerializeField]
    private Collider2D[] bulletsIgnoreCollisions;

    /// <summary>
    /// _transform must be cached before CreateBulletPool, because CheckIfBlue and the pool parent
    /// read it. isActive is reset here to turretStartsActive, so a ToggleActive call made before
    /// Start is overwritten.
    /// </summary>
    void Start() {
        _transform = transform;
        _rigidBody = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
        isActive = turretStartsActive;
        CreateBulletPool();
        CreateTurretSmoke();
        StartCoroutine(FireBullet());
    }

    private void CreateTurretSmoke() {
        if (turretSmokePrefab != null && turretSmokeSpawnPoint != null) {
            _smoke = Instantiate(turretSmokePrefab, turretSmokeSpawnPoint.position, Quaternion.identity);
            _smoke.transform.parent = turretSmokeSpawnPoint;
            muzzleSmokes.Add(_smoke.GetComponent<ParticleSystem>());
            // The particle system on the prefab root and on each direct child are collected, so
            // ShowMuzzleBlast can play them together.
            foreach (Transform child in _smoke.transform) {
                muzzleSmokes.Add(child.GetComponent<ParticleSystem>());
            }
        }
    }

    /// <summary>
    /// Takes effect at the coroutine's next check. Turning off during a wait cancels the next shot.
    /// Turning on does not shorten a wait that is already running.
    /// </summary>
    public void ToggleActive(bool value) {
        isActive = value;
    }

    private void CreateBulletPool() {
        bool blue = CheckIfBlue();
        var ammoContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetAmmoInfo(_ammoToUse);
        ParticleEffectContentInfoScriptable impactSmoke = SingletonBase<ResourceManagerMono>.Instance.GetParticleEffectInfo(_impactSmoke);
        _bulletPool = new DynamicGameObjectPool(blue ? ammoContentInfo.BluePrefab : ammoContentInfo.RedPrefab, CalculatePoolSize(), 1, _transform);

        foreach (var bullet in _bulletPool.GetPool()) {
            SetCollisionIgnores(bullet.GetComponent<Collider2D>());
            GameObject impactSmokeObject = GameObject.Instantiate(blue ? impactSmoke.BluePrefab : impactSmoke.RedPrefab, _transform) as GameObject;
            impactSmokeObject.SetActive(false);
            bullet.GetComponent<BulletBehaviour>().AssignImpactSmokeReference(impactSmokeObject.GetComponent<ImpactSmokeBehaviour>());
        }
    }

    private void SetCollisionIgnores(Collider2D bulletCollider) {
        if (bulletsIgnoreCollisions != null && bulletsIgnoreCollisions.Length > 0) {
            foreach (Collider2D coll in bulletsIgnoreCollisions) {
                Physics2D.IgnoreCollision(bulletCollider, coll);
            }
        }
    }

    /// <summary>
    /// Grows with shot frequency but never drops below 10. A firingSpeed of 2 gives round(0.5 * 10)
    /// = 5, which is raised to 10; a firingSpeed of 0.5 gives 20.
    /// </summary>
    private int CalculatePoolSize() {
        int calculated = Mathf.RoundToInt((1f / firingSpeed) * 10);
        return Mathf.Max(10, calculated);
    }

    /// <summary>
    /// With Automatic, a positive x scale picks blue, and a zero or negative one picks red.
    /// </summary>
    private bool CheckIfBlue() {
        if (_ammoColor == AmmoColor.Red) {
            return false;
        } else if (_ammoColor == AmmoColor.Blue) {
            return true;
        } else {
            return _transform.localScale.x > 0;
        }
    }
    private void ShowMuzzleBlast() {
        if (_smoke != null) {
            foreach (ParticleSystem smoke in muzzleSmokes) {
                smoke.Play();
            }
        }
    }

    #region Coroutines

    IEnumerator FireBullet() {
        yield return new WaitForSeconds(initialDelay);
        while (true) {
            if (isActive) {
                if (_rigidBody != null) {
                    // The impulse points opposite the firing direction. Because localScale.x
                    // multiplies it, a scale of -2 both flips and doubles the recoil.
                    _rigidBody.AddForce(-(_transform.localScale.x * _transform.right) * recoilForce, ForceMode2D.Impulse);
                }
                ShowMuzzleBlast();

                BulletBehaviour bullet = _bulletPool.AcquireObject().GetComponent<BulletBehaviour>();
                bullet.transform.position = _transform.position;
                // This local shadows the serialized speed, which is read through this. The x scale
                // sets the direction and also scales the speed.
                Vector2 bulletVelocity = _transform.localScale.x * _transform.right * this.bulletVelocity;
                bullet.SetBulletVelocity(bulletVelocity);
                if (!SingletonBase<MatchSettings>.Instance.demoMode && cannonSoundName != string.Empty) {
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot(cannonSoundName);
                }
                // firingSpeed is the number of seconds between shots. With 2 and a random amount
                // of 0.5, the wait falls between 1.5 and 2.5 seconds.
                yield return new WaitForSeconds(firingSpeed + Random.Range(-firingSpeedRandomAmount, firingSpeedRandomAmount));
            }
            // Yielding once per loop keeps an inactive turret from blocking the frame while it
            // polls isActive. After a shot, it adds one frame to the gap.
            yield return null;
        }
    }

    #endregion
}
