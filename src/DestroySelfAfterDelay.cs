/*
 * Destroys its own GameObject once delay seconds have passed after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroySelfAfterDelay : MonoBehaviour
{

    public float delay;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DestroySelf());
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}
