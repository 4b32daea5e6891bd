/*
 * Plays a named sound effect on each 2D collision, repeating no more often than once per
 * soundTreshold real-time seconds.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour
{
    public string collisionEnterSoundName;
    public float soundTreshold = -1;
    
    private float _lastPlayTime;

    private void OnCollisionEnter2D()
    {
        float timeSincePlaySound = Time.realtimeSinceStartup - _lastPlayTime;
        // With the default of -1 the check always passes and the time is never stored, so every
        // collision plays.
        if(timeSincePlaySound >= soundTreshold)
        {
            if(collisionEnterSoundName != null)
            {
                AudioManager.Instance.FXPlayOneShot(collisionEnterSoundName, false);
                if(soundTreshold > 0)
                {
                    _lastPlayTime = Time.realtimeSinceStartup;
                }
            }
        }
    }
}
