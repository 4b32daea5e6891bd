/*
 * Disables this object's hinge when part of a car hits it hard enough, with the hit measured as
 * squared relative speed times combined mass.
 */
using System;
using UnityEngine;

public class BreakableJoint : MonoBehaviour
{
	private void OnCollisionEnter2D(Collision2D collision)
	{
		GameObject other = collision.gameObject;
		if (other.transform.parent != null && other.transform.parent.tag.Equals("Car"))
		{
			Rigidbody2D ownBody = base.GetComponent<Rigidbody2D>();
			Rigidbody2D otherBody = other.GetComponent<Rigidbody2D>();
			// GetComponentInParent also checks this object itself.
			CarBehavior car = base.gameObject.GetComponentInParent<CarBehavior>();
			Vector2 relativeVelocity = otherBody.velocity - ownBody.velocity;
			float velocitySq = relativeVelocity.magnitude * relativeVelocity.magnitude;
			float massSum = otherBody.mass + ownBody.mass;
			// Example: a relative speed of 10 and masses of 1 and 2 give 100 × 3 = 300. The joint
			// breaks when this exceeds breakingForce times the car's total mass.
			float impact = velocitySq * massSum;
			if (impact > this.breakingForce * car.totalMass)
			{
				HingeJoint2D hinge = base.GetComponent<HingeJoint2D>();
				hinge.enabled = false;
			}
		}
	}
	
	public float breakingForce = 25000f;
}
