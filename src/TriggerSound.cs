/*
 * Plays soundName when a collider tagged colliderTag enters this trigger, at most once every
 * quarter second.
 */
using UnityEngine;

public class TriggerSound : MonoBehaviour
{
    [SerializeField]
    private string soundName;
    [SerializeField]
    private string colliderTag = "Helmet";

    /// <summary>
    /// Starting at -1 lets the first entry play, since Time.time is never below zero.
    /// </summary>
    private float lastPlayed = -1f;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (colliderTag != null && col.gameObject.tag == colliderTag && soundName != null && Time.time > lastPlayed + .25f)
        {
            lastPlayed = Time.time;
            SingletonBase<AudioManager>.Instance.FXPlayOneShot(soundName);
        }
    }
}
