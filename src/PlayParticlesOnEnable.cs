/*
 * Spawns a copy of the assigned particle effect at this object's position each time it is enabled.
 */
using UnityEngine;

public class PlayParticlesOnEnable : MonoBehaviour
{
	public ParticleSystem particleEffect;

	private void OnEnable()
	{
		if (particleEffect != null)
		{
			Instantiate(particleEffect, transform.position, Quaternion.identity);

		}
	}
}
