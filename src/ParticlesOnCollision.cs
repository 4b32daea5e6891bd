/*
 * On a 2D collision, plays the particles and optionally shakes the camera and plays a named sound,
 * at most once per delay seconds.
 */
using UnityEngine;

public class ParticlesOnCollision : MonoBehaviour
{
	public ParticleSystem particles;
	public bool shakeScreen;
	private float nextPossibleHit;
	public float delay = 1.0f;
    public string playAudio = string.Empty;

    void OnCollisionEnter2D(Collision2D coll) 
	{
		// nextPossibleHit starts at 0, so the first hit triggers; any hit within delay seconds of
		// a triggering hit is ignored.
		if(Time.time > nextPossibleHit)
		{
			if(shakeScreen)
			{
				Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(0.7f, 20f, 5f);
			}

            if (playAudio != string.Empty)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot(playAudio);
            }

            nextPossibleHit = Time.time + delay;
			particles.Play();
		}
    }

}
