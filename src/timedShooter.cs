/*
 * Runs a one-shot launch sequence from Start. After loadTime it releases switchSpring, starts the
 * smoke and removes toastBlock. launchTime later it frees this body from its spring and slider and
 * swaps in darkToast, then a frame after that launches itself upward and pushes body back.
 */
using System.Collections;
using UnityEngine;

public class timedShooter : MonoBehaviour {

	public float			loadTime = 2;
	public float			launchTime = 3.5f;
	public float 			power = 200;
	public float 			recoilForce = 10;
	public GameObject		toastBlock;
	public SpringJoint2D	spring;
	public SliderJoint2D toastSlider;
	public SpringJoint2D	switchSpring;
	public ParticleSystem 	smoke;
	public Rigidbody2D		body;
	public Sprite			darkToast;
	public ParticleSystem	launchParticles;

	void Start ()
	{
		StartCoroutine(Shooter());
	}

	private IEnumerator Shooter()
	{
		// The emission module is a handle onto the particle system, so setting enabled on this
		// copy still switches the smoke.
		var emmision = smoke.emission;
		emmision.enabled = false;
		yield return new WaitForSeconds(loadTime);
		switchSpring.enabled = false;
		emmision.enabled = true;
		if(toastBlock != null)
		{
			Destroy(toastBlock);
		}
		yield return new WaitForSeconds(launchTime);

		spring.enabled = false;
		toastSlider.enabled = false;
		switchSpring.enabled = true;
		GetComponent<SpriteRenderer>().sprite = darkToast;
		yield return null;

		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		// The impulse gives a velocity change of power whatever the mass; the recoil on body uses
		// the default force mode, not an impulse.
		rigidbody.AddForce(transform.up * rigidbody.mass * power, ForceMode2D.Impulse);
		body.AddForce(-body.transform.up* body.mass * recoilForce);

		launchParticles.Play();
	}
}
