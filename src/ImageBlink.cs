/*
 * Each time the object is enabled, blinks the attached Image on and off after a random start delay
 * of up to half a second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageBlink : MonoBehaviour
{
    [SerializeField]
    private float _speed = 0.5f;

    private void OnEnable()
    {
        StartCoroutine(blink());    
    }

    private IEnumerator blink()
    {
        Image image = GetComponent<Image>();

        yield return new WaitForSeconds(Random.Range(0f, 0.5f));

        while(true)
        {
            // Each half of the cycle lasts _speed plus up to 0.1 seconds of random extra time.
            yield return new WaitForSeconds(_speed + Random.Range(0f, 0.1f));
            image.enabled = false;
            yield return new WaitForSeconds(_speed + Random.Range(0f, 0.1f));
            image.enabled = true;
        }
    }
}
