/*
 * Sends head collisions to the boss: bullets always, and car blades only when the blade's parent
 * is a live car. When TakeDamage accepts the hit, the head plays its Hit animation, which freezes
 * at zero lives, and places and aims a hurt particle effect at the contact point.
 */
using UnityEngine;

public class PumpkinSpiderHeadBehavior : MonoBehaviour
{
    public GameObject hurtEffect;

    private ParticleSystem _particleSystem;
    private AudioManager _audioMan;
    private PumpkinSpider _bossScript;
    private Animator _animator;

    void Start()
    {
        _audioMan = SingletonBase<AudioManager>.Instance;
        _bossScript = GetComponentInParent<PumpkinSpider>();
        _animator = GetComponent<Animator>();

        var particleObj = Instantiate(hurtEffect);
        _particleSystem = particleObj.GetComponent<ParticleSystem>();
        _particleSystem.transform.parent = transform;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        var propertyList = coll.gameObject.GetComponent<PropertyList>();

        if (coll.gameObject.CompareTag("Bullet"))
        {
            if (_bossScript.TakeDamage(coll))
            {
                HitConfirmed(coll);
            }
        }
        else if (propertyList != null && propertyList.HasProperty(Utils.GameObjectProperties.Blade) &&
                coll.transform.parent != null && coll.transform.parent.CompareTag("Car") && coll.transform.parent.gameObject.GetComponent<CarBehavior>().alive &&
                _bossScript.TakeDamage(coll))
        {
            _bossScript.TryToPlayChainsawSound();

            HitConfirmed(coll);
        }
    }

    void HitConfirmed(Collision2D coll)
    {
        _animator.SetTrigger("Hit");

        if (_bossScript.Lives <= 0)
        {
            _animator.speed = 0f;
        }

        Vector3 pos = coll.transform.position;
        Vector3 headPos = transform.position;
        Vector3 delta = pos - headPos;
        // The effect sits 10% of the way from the contact point toward the head.
        _particleSystem.transform.position = pos + 0.1f * (headPos - pos);

        // Vector2.Angle gives 0–180 degrees from straight up. Contacts left of the head are mapped
        // into 180–360 to cover the full circle; for example, delta (-1, 0) gives 90, which
        // becomes 270.
        float angleToCollision = Vector2.Angle(new Vector2(0, 1), delta);

        if (pos.x < headPos.x)
        {
            angleToCollision = 180f + (180f - angleToCollision);
        }

        Debug.Log("angleToCollision: " + angleToCollision);

        _particleSystem.transform.eulerAngles = new Vector3(angleToCollision - 90f, 90f, 0);

        _particleSystem.Play();
    }
}
