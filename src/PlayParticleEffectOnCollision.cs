/*
 * Emits one particle from a child particle system when a 2D collision or trigger involves an
 * object whose tag is in collidingTags. For collisions, it can first move the system to the first
 * contact point.
 */
using UnityEngine;

public class PlayParticleEffectOnCollision : MonoBehaviour {

    public string[] collidingTags;
    public bool playOnCollisionPosition;

    private ParticleSystem _particleSystem;

    void Awake ()
    {
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }
    
    void OnCollisionEnter2D(Collision2D col)
    {
        // The loop does not stop at the first match, so a tag listed twice emits twice for one
        // contact.
        for (int i = 0; i < collidingTags.Length; ++i)
        {
            if (col.gameObject.CompareTag(collidingTags[i]))
            {
                if (playOnCollisionPosition)
                {
                    _particleSystem.transform.position = col.contacts[0].point;
                }
                _particleSystem.Emit(1);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
		for (int i = 0; i < collidingTags.Length; ++i)
        {
            if (col.gameObject.CompareTag(collidingTags[i]))
            {
                _particleSystem.Emit(1);
            }
        }
    }
}
