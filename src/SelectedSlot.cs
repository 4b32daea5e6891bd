/*
 * Places a UI slot at a world position and can replay a scale-up animation from spawnEasing.
 * StartSpawnRoutine stops any running animation before starting another, so two never overlap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectedSlot : MonoBehaviour
{
    [Header("Easing")]
    public AnimationCurve spawnEasing;
    IEnumerator _spawnAnimation;
    public float spawnSpeed = 5;

    public void MoveToPosition(Vector3 newPosition)
    {
        this.gameObject.transform.position = newPosition;
    }
    void StartSpawnRoutine()
    {
        if (_spawnAnimation != null)
        {
            StopCoroutine(_spawnAnimation);
        }
        _spawnAnimation = SpawnAnimationRoutine();
        StartCoroutine(_spawnAnimation);
    }

    IEnumerator SpawnAnimationRoutine()
    {
        bool continueEasing = true;
        float timeMark = 0;
        float delta;
        while (continueEasing)
        {
            // timeMark is not clamped, so the last frame reads the curve a little past 1. With
            // spawnSpeed 5, the animation lasts about 0.2 seconds.
            timeMark += Time.deltaTime * spawnSpeed;
            delta = spawnEasing.Evaluate(timeMark);
            transform.localScale = new Vector3(delta, delta, delta);

            if (timeMark >= 1)
            {
                continueEasing = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
