/*
 * Base for boss parts that BossController's action lists start and stop. Every entry point runs
 * the overridable ComponentsCoroutine, which yields nothing here, and only Activate keeps the
 * coroutine handle that Deactivate later stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
	public class BossComponent : MonoBehaviour 
	{
		
		protected Coroutine ComponentCoroutine;
		/// <summary>
		/// Run time in seconds; a subclass such as BossEnergyShield replaces it when given a
		/// positive override, while the default -1 keeps it.
		/// </summary>
		protected float duration = 1f;
		/// <summary>
		/// Positions a spawning component places its objects at, filled in the inspector.
		/// </summary>
		[SerializeField]
		protected List<Vector2> SpawnLocations;

		public virtual Coroutine RunComponentsCoroutine(float overrideDuration = -1f)
		{
			return StartCoroutine (ComponentsCoroutine (overrideDuration));
		}

		public virtual void StartComponentCoroutine(float overrideDuration = -1f)
		{
			StartCoroutine (ComponentsCoroutine (overrideDuration));
		}

		public virtual void Activate()
		{
			ComponentCoroutine = StartCoroutine (ComponentsCoroutine (-1f));
		}

		public virtual void Deactivate()
		{
			if(ComponentCoroutine != null)
				StopCoroutine (ComponentCoroutine);
		}

		protected virtual IEnumerator ComponentsCoroutine(float duration = -1)
		{
			return null;
		}
	}
}
