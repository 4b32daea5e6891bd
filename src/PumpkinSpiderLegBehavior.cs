/*
 * Each leg wiggles by random torque until it is cut off or the boss escapes. Any bullet, or a live
 * car's blade, cuts the leg: its hinge is disabled, the wiggle stops, its name is reported to the
 * boss, and it moves under the Arena. A bullet hitting the trigger also registers with the boss,
 * pushes the leg along the bullet's path and stops colliding with the leg's solid colliders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PumpkinSpiderLegBehavior : MonoBehaviour
{
    public bool Severed { get; private set; }

    private AudioManager _audioMan;
    private PumpkinSpider _bossScript;
    private HingeJoint2D _legJoint;
    private Rigidbody2D _rb;
    private Transform _levelTransform;
    private float _wiggleForce;

    void Start()
    {
        _audioMan = SingletonBase<AudioManager>.Instance;
        _levelTransform = GetComponentInParent<Arena>().transform;
        _bossScript = GetComponentInParent<PumpkinSpider>();
        _legJoint = GetComponent<HingeJoint2D>();
        _rb = GetComponent<Rigidbody2D>();

        // The torque is 70000 per unit of mass, so heavier legs swing like lighter ones.
        _wiggleForce = _rb.mass * 70000f;

        StartCoroutine(Wiggle());
    }

    public void RemoveLimits()
    {
        if (_legJoint != null)
        {
            _legJoint.useLimits = false;
        }
    }

    public void DisableJoint()
    {
        if (_legJoint != null)
        {
            _legJoint.enabled = false;
            // Severed is set only when a hinge exists to disable.
            Severed = true;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Already severed legs ignore further hits.
        if (Severed)
        {
            return;
        }
        
        var propertyList = coll.gameObject.GetComponent<PropertyList>();

        if (coll.gameObject.CompareTag("Bullet"))
        {
            HitConfirmed();
        }
        
        if (propertyList != null && propertyList.HasProperty(Utils.GameObjectProperties.Blade) &&
                coll.transform.parent != null && coll.transform.parent.CompareTag("Car") && coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive)
        {
            _bossScript.TryToPlayChainsawSound();

            HitConfirmed();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!Severed && other.gameObject.CompareTag("Bullet")) {
            HitConfirmed();

            _bossScript.BulletHitLeg(other.gameObject);

            // push the legs in the firing directions, so that all the bullets hit
            Vector2 bulletVelocity = other.gameObject.GetComponent<Rigidbody2D>().velocity.normalized;

            // The impulse follows the bullet's direction, with the velocity normalized so the push
            // strength does not depend on bullet speed.
            _rb.AddForce(bulletVelocity * 30000f, ForceMode2D.Impulse);

            // to make sure bullets actually hit, turn off collisions between the bullet and the leg's solid colliders
            var legColliders = GetComponents<PolygonCollider2D>();

            foreach (var legCollider in legColliders)
            {
                if (!legCollider.isTrigger) {
                    Physics2D.IgnoreCollision(other, legCollider);
                }
                
            }
        }
    }

    void HitConfirmed()
    {
        _audioMan.PlayRandomFXOneShot(new string[] { "halloween_Leg_Hit1",
                                              "halloween_Leg_Hit2",
                                              "halloween_Leg_Hit3" });
        _bossScript.TryPlayRandomBossSound();

        DisableJoint();
        // Stops the Wiggle coroutine.
        StopAllCoroutines();
        _bossScript.LegSevered(gameObject.name);

        // Moving the leg under the Arena takes it out of the boss's hierarchy, so it is not
        // destroyed with the boss.
        transform.parent = _levelTransform;
    }

    IEnumerator Wiggle()
    {
        // The condition is checked again after each wait, so the wiggle ends once the boss escapes
        // or the leg is cut.
        while (!_bossScript.IsEscaping() && !Severed)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));

            float force = Random.Range(0, 2) == 0 ? -_wiggleForce : _wiggleForce;
            _rb.AddTorque(force);
        }
    }
}
