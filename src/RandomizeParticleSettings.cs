/*
 * On awake, sets the particle system's duration and start speed to random values. Each vector
 * gives a minimum in x and a maximum in y.
 */
using UnityEngine;

public partial class RandomizeParticleSettings : MonoBehaviour
{
	public Vector2 duration;
	public Vector2 startSpeed;

	void Awake ()
	{
		ParticleSystem P1 = GetComponent<ParticleSystem>();
		var main = P1.main;

		main.duration = Random.Range(duration.x, duration.y);
		main.startSpeed = Random.Range(startSpeed.x, startSpeed.y);
	}
}
