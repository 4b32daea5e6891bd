/*
 * Pauses an Animator for a given time and can deactivate its GameObject. The speed cached in Awake
 * is restored after each pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class AnimationUtilities : MonoBehaviour
{
    private Animator _animator;
    private float _speed;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _speed = _animator.speed;
    }

    private void OnEnable()
    {
        // Deactivating the object mid-pause stops the coroutine, so the cached speed is put back
        // here.
        _animator.speed = _speed;
    }

    IEnumerator PauseAnimation(float pauseDuration)
    {
        _animator.speed = 0f;
        yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(pauseDuration));
        _animator.speed = _speed;
    }

    void InactivateObject()
    {
        gameObject.SetActive(false);
    }
}
