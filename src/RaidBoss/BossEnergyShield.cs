/*
 * Boss component that shows an energy shield object with hit particles and a sound. A timed run
 * turns the shield on, waits `duration` seconds and turns it off again, while Deactivate hides it
 * at once. Activate here does not override the base method, so calls through a BossComponent
 * reference, as ActionLoop makes them, run the base Activate and start the timed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
	[RequireComponent(typeof(BossSounds))]
	public class BossEnergyShield : BossComponent 
	{
		[SerializeField] private GameObject energyShieldObject;
		[SerializeField] private ParticleSystem hitParticles;

		private BossSounds bossSounds;
		void Start()
		{
			bossSounds = GetComponent<BossSounds> ();
		}

		public void Activate()
		{
			energyShieldObject.SetActive (true);
			ToggleEffect (true);
		}

		public override Coroutine RunComponentsCoroutine (float overrideDuration = -1)
		{
			return StartCoroutine (ComponentsCoroutine (overrideDuration));
		}

		public override void Deactivate()
		{
			energyShieldObject.SetActive (false);
			ToggleEffect (false);
		}

		private void ToggleEffect(bool value)
		{
			// Without hit particles assigned, neither the particles nor the shield-hit sound play.
			if (hitParticles != null) 
			{
				if (value) 
				{
					bossSounds.PlaySound (BossSounds.BossSound.EnergyShieldHit);
					hitParticles.Play ();
				} 
				else 
				{
					hitParticles.Stop ();
				}
			}
		}

		protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1)
		{
			if (overrideDuration > 0) 
			{
				// The override is stored in the field, so it persists: a run with 5 followed by a
				// run with -1 lasts 5 seconds both times.
				duration = overrideDuration;
			}
			energyShieldObject.SetActive (true);
			ToggleEffect (true);
			yield return new WaitForSeconds (duration);
			energyShieldObject.SetActive (false);
			ToggleEffect (false);
		}

	}
}
