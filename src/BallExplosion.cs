/*
 * Explode spawns the explosion prefab and plays a sound. When the resource manager reports the
 * feature on, it also increments a mines counter in game-manager metadata. It then pushes every
 * Rigidbody2D whose collider lies within explosionRadius with an impulse, and may detach hard-hit
 * tyres through TyreBehaviour.BreakJoint.
 */
using UnityEngine;

public class BallExplosion : MonoBehaviour
{
	public GameObject explosionPrefab;
	public float explosionForce;
	public float explosionRadius;

	public void Explode()
	{
		GameObject instance = Instantiate(explosionPrefab, transform.position, Quaternion.identity);

		SingletonBase<AudioManager>.Instance.FXPlayOneShot("BallExplo");

		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			GameManager.Instance.EveryplayManager.metadata.minesExploded++;
		}

		Vector3 explosionPos = transform.position;
		Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, explosionRadius);
		foreach (Collider2D hit in colliders)
		{
			Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();

			if (rb != null)
			{
				Vector2 distance = rb.position - (Vector2)transform.position;
				float distanceF = distance.magnitude;
				// Adding 40 to y biases the push upward, and the vector is then rescaled to the
				// original distance; for example an offset of (30, 0) becomes (30, 40), which
				// normalised times 30 is (18, 24).
				distance = new Vector2(distance.x, distance.y + 40);
				distance = distance.normalized * distanceF;
				// Bodies closer than 50 use a fixed arm of 20, so a near or zero distance does not
				// blow up the division.
				float forceArm = (distance.magnitude < 50f) ? 20 : distance.magnitude;
				// Multiplying by mass gives every body the same velocity change; the divisor is 2
				// when Time.fixedDeltaTime equals GlobalConstants.FixedDeltaTime and grows with a
				// longer physics step.
				float finalForce = explosionForce * rb.mass / (Time.fixedDeltaTime*2/Utils.GlobalConstants.FixedDeltaTime) / forceArm;
				var forceDir = distance.normalized * finalForce;

				rb.AddForce(forceDir, ForceMode2D.Impulse);

				// Only strong pushes above 50 have a one-in-ten chance to break a tyre off.
				if ((hit.name.StartsWith("Tyre") && UnityEngine.Random.Range(0,10) == 0 && forceDir.magnitude > 50f))
				{
					var tyreScript = hit.GetComponent<TyreBehaviour>();
					if (tyreScript != null)
					{
						tyreScript.BreakJoint();
					}
				}
			}
		}

		Debug.Log("Ball Exploded");
	}
}
