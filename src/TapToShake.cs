/*
 * Shakes this object and knocks nearby physics bodies away from it when Shake is called. Shake
 * starts ShakeHead, which starts Shaking. Shaking moves the transform sideways over four frames
 * and then snaps it back to the position recorded in Start. Over two frames, ShakeHead sends
 * impulses to bodies near a random point below the object. _isShaking blocks overlapping shakes.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TapToShake : MonoBehaviour
{
    private Transform _transform;
    private bool _isShaking;
    private Vector3 _originalPosition;

    private void Awake()
    {
        _transform = transform;
    }

    private void Start()
    {
        _originalPosition = transform.position;
    }

    public void Shake()
    {
        // StartCoroutine runs Shaking up to its first yield during this call, so _isShaking is
        // already true and a second tap in the same frame is ignored.
        if (_isShaking == false)
        {
            StartCoroutine(ShakeHead());
        }
    }

    private IEnumerator Shaking()
    {
        _isShaking = true;
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Loot machine heavy");
        float offset = 1.5f;
        _transform.position += new Vector3(offset, 0, 0);
        yield return null;
        _transform.position += new Vector3(offset, 0, 0);
        yield return null;
        _transform.position += new Vector3(-offset, 0, 0);
        yield return null;
        _transform.position += new Vector3(-offset, 0, 0);
        yield return null;
        // Snaps back to the Start position rather than undoing the offsets, so any other movement
        // made during the shake is dropped.
        _transform.position = _originalPosition;
        _isShaking = false;
    }

    private IEnumerator ShakeHead()
    {
        StartCoroutine(Shaking());
        int remainingPulses = 2;
        float radius = 40.0f;
        float forceMagnitude = 444.0f;
        int layer = 0;
        while (remainingPulses > 0)
        {
            Vector3 offset = _transform.position;
            offset.y -= 40.0f;
            // Random.Range with ints excludes the maximum, so the centre lands 125 left to 124
            // right of the object.
            offset.x += -125 + UnityEngine.Random.Range(0, 250);
            remainingPulses -= 1;
            // Flips between 1 and 0, so the first pulse affects layer 22 and the second affects
            // layer 23.
            layer = 1 - layer;
            Collider2D[] cols = Physics2D.OverlapCircleAll(offset, radius);
            foreach (Collider2D col in cols)
            {
                Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    if (col.gameObject.layer == (23 - layer))
                    {
                        Vector2 dir = offset - col.transform.position;
                        dir = dir.normalized;
                        // Dir points from the body toward the centre, so negating it pushes the
                        // body away. Multiplying by mass gives every body the same speed change of
                        // 444, whatever its mass.
                        rb.AddForce(-dir * rb.mass * forceMagnitude, ForceMode2D.Impulse);
                    }
                }
            }
            yield return null;
        }
    }
}
