/*
 * While thrust is active, pushes a rocket part upward and toward x = 0 each frame, and turns
 * thruster emission on and off with it. At the height cap, vertical speed is zeroed, and with
 * comeBack set the thrust stops itself.
 */
using UnityEngine;
using System.Collections;

public class RocketThrust : MonoBehaviour
{
	public GameObject partToGiveForce;
	public ParticleSystem[] thrusters;

	private Rigidbody2D rb2d;
	private float maxVelocity = 70;
	private float forceY = 130000;
	private float forceX = 40000;
	private float maxPositionY = 230;
	private Coroutine thrust;

	// Use this for initialization
	void Start () 
	{
		rb2d = partToGiveForce.GetComponent<Rigidbody2D>();
		StopRocketParticleEffect();
	}

	public void StartRocketThrust(bool comeBack = true)
	{
		// Only the newest coroutine is stored in thrust, so StopRocketThrust stops only that one.
		thrust = StartCoroutine(GiveForceToPart(comeBack));
		StartRocketParticleEffect();
	}

	public void StopRocketThrust()
	{
		if (thrust != null)
		{
			StopCoroutine(thrust);
		}
		StopRocketParticleEffect();
	}

	IEnumerator GiveForceToPart(bool comeBack)
	{
		while (true)
		{
			if (rb2d.position.y < maxPositionY)
			{
				//Add Forces
				if (rb2d.velocity.y < maxVelocity)
				{
					// The horizontal force always points toward x = 0. At exactly 0 it keeps its
					// previous sign.
					if (partToGiveForce.transform.position.x > 0)
					{
						forceX = -Mathf.Abs(forceX);
					}
					else if (partToGiveForce.transform.position.x < 0)
					{
						forceX = Mathf.Abs(forceX);
					}

					// Scaling by deltaTime ties the push to frame time. For example, forceY 130000
					// at 0.02 s gives 2600 per unit of mass.
					rb2d.AddForce(new Vector2(rb2d.mass * forceX * Time.deltaTime, rb2d.mass * forceY * Time.deltaTime));
				}
			}
			else
			{
				Vector3 temp = rb2d.velocity;
				temp.y = 0;
				rb2d.velocity = temp;

				if (comeBack)
				{
					// Stops this coroutine. With comeBack false, it keeps zeroing vertical speed
					// at the cap every frame.
					StopRocketThrust();
				}				
			}
			yield return null;
		}		
	}

	private void StartRocketParticleEffect()
	{
		foreach (ParticleSystem P1 in thrusters)
		{
			var emission = P1.emission;
			emission.enabled = true;
		}
	}

	private void StopRocketParticleEffect()
	{
		foreach (ParticleSystem P1 in thrusters)
		{
			var emission = P1.emission;
			emission.enabled = false;
		}
	}
}
