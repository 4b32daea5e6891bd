/*
 * Runs a raid boss fight as inspector-configured lists of BossActions played by ActionLoop. Start
 * sets the mission event timer, then plays the entrance actions followed by the looping continuous
 * actions. Each TakeHit lowers local and shared health and starts the death, escape or after-hit
 * sequence; escape and death raise InterruptContinuousLoop so the continuous loop ends after its
 * current action. When the event time drops below 3 seconds while the boss still has shared health
 * and its helmet is not immune, the final escape sequence starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RaidBoss
{
	[RequireComponent(typeof(BossSounds))]
	public class BossController : MonoBehaviour 
	{
		[SerializeField] private DebugSettings debugSettings;
		[SerializeField] private GameObject hitStars;

		private int health;
		/// <summary>
		/// Counts hits that don't kill. With 3 and a health of 5, hits 1 and 2 play after-hit
		/// actions, hit 3 starts an escape and resets the count, hit 4 plays after-hit actions, and
		/// hit 5 brings health to 0 and starts death.
		/// </summary>
		[SerializeField] private int HitsBetweenEscapes = 3;

		[SerializeField] private BossAction[] EntranceActions;
		[SerializeField] private BossAction[] ContinuousActions;
		[SerializeField] private BossAction[] AfterHitActions;
		[SerializeField] private BossAction[] EscapeActions;
		[SerializeField] private BossAction[] DeathActions;
		[SerializeField] private BossAction[] FinalEscapeActions;


		private Coroutine EntranceCoroutine;
		private Coroutine ContinuosCoroutine;
		private Coroutine AfterHitCoroutine;
		private Coroutine EscapeCoroutine;
		private Coroutine DeathCoroutine;
		private Coroutine FinalEscapeCoroutine;

		private bool isImmune = false;

		/// <summary>
		/// Raised by escape and death, and read only by a stoppable ActionLoop (the continuous
		/// one), which clears it and stops after finishing its current action.
		/// </summary>
		private bool InterruptContinuousLoop = false;
		private int hitsTaken;

		private BossHelmet bossHelmet;
		private BossSounds bossSounds;


		// Use this for initialization
		void Start () 
		{
			bossSounds = GetComponent<BossSounds> ();
			bossHelmet = GetComponent<BossHelmet> ();
			CheckDebugSettings ();

			// Event time is the mission's WinTime, or 60 seconds when there is no mission; Update
			// watches it to trigger the final escape.
			if (MissionManager.Instance.Mission != null)
				MissionManager.Instance.SetEventTime (MissionManager.Instance.Mission.WinTime);
			else
				MissionManager.Instance.SetEventTime (60f);

			MissionManager.Instance.ToggleEventTimer (true);

			if (EntranceActions == null || EntranceActions.Length == 0) 
			{
				StartContinuousActions ();
			}
			else 
			{
				EntranceCoroutine = StartCoroutine (DoEntranceActions ());
			}
		}

		// Update is called once per frame
		void Update () 
		{
			float eventTime = MissionManager.Instance.EventTime;
			// StartFinalEscape makes the helmet immune, so this condition fails on later frames
			// and the final escape isn't restarted every frame while immunity lasts.
			if (eventTime < 3f && !bossHelmet._immuneHelmet && PlayerDataManager.Instance.RaidBossInfo.health > 0) 
			{
				StartFinalEscape ();
			}
		}

		private void StartFinalEscape()
		{
			bossHelmet.SetImmunity (true, true);
			SetPlayerImmunity (true);
			FinalEscapeCoroutine = StartCoroutine (ActionLoop (FinalEscapeActions));
		}

		private void CheckDebugSettings ()
		{
			// Local health starts from the shared raid boss record; TakeHit lowers both, but only
			// this local value decides when the boss dies.
			health = PlayerDataManager.Instance.RaidBossInfo.health;
		}

		public void TakeHit ()
		{
			// Hits are ignored while the helmet is immune, which immunity actions, death and the
			// final escape switch on.
			if (bossHelmet._immuneHelmet) 
			{
				return;
			}

			if (hitStars != null) 
			{
				Instantiate (hitStars, transform.position, Quaternion.identity);
			}
			bossSounds.PlaySound (BossSounds.BossSound.Damage);

			Camera.main.transform.GetComponent<CameraPerlinShake> ().shakeScreen();
			PlayArenaEffects ();

			hitsTaken++;
			health--;
			// With debug settings on, only the local health drops and the shared record is left
			// unchanged.
			if (!debugSettings.useDebugSettings) 
			{
				PlayerDataManager.Instance.RaidBossInfo.DecreaseHealth (1);
			}

			if (health <= 0) 
			{
				DeathCoroutine = StartCoroutine (DoDeathActions ());
			} 
			else if (hitsTaken % HitsBetweenEscapes == 0) 
			{
				hitsTaken = 0;
				EscapeCoroutine = StartCoroutine (DoEscapeActions ());
			} 
			else 
			{
				AfterHitCoroutine = StartCoroutine (ActionLoop (AfterHitActions));
			}
		}

		private void EndMission()
		{
			MissionManager.Instance.IncreaseConditionTypeBy (Utils.EndConditionType.KillBoss, 1);
			PlayerDataManager.Instance.RaidBossDefeated ();
		}

		private void PlayArenaEffects()
		{
			BaseScene bScene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
			if (bScene != null && bScene.Level != null) 
			{
				bScene.Level.PlayArenaEffects ();
			}
		}

		private void StartContinuousActions()
		{
			if (ContinuousActions == null || ContinuousActions.Length == 0) 
			{
				return;
			}
			// Stoppable and looping: the list repeats until an escape or death raises
			// InterruptContinuousLoop.
			ContinuosCoroutine = StartCoroutine (ActionLoop (ContinuousActions, true, true));
		}

		#region Boss Routines

		IEnumerator DoEntranceActions()
		{
			yield return new WaitForSeconds (.05f);
			bossSounds.PlaySound (BossSounds.BossSound.Entrance);
			yield return StartCoroutine (ActionLoop (EntranceActions));
			StartContinuousActions ();
		}

		IEnumerator DoEscapeActions()
		{
			bossSounds.PlaySound (BossSounds.BossSound.Escape);
			// Ends the continuous loop after its current action; stopping the entrance coroutine
			// keeps its trailing StartContinuousActions from starting a second continuous loop.
			InterruptContinuousLoop = true;
			if (EntranceCoroutine != null) 
				StopCoroutine (EntranceCoroutine);
			// The event timer is off while the escape actions run and switched back on afterwards.
			MissionManager.Instance.ToggleEventTimer (false);
			yield return StartCoroutine (ActionLoop (EscapeActions));
			MissionManager.Instance.ToggleEventTimer (true);
			bossSounds.PlaySound (BossSounds.BossSound.Return);
			StartContinuousActions ();
		}

		IEnumerator DoDeathActions()
		{
			bossHelmet.SetImmunity (true, false);
			bossSounds.PlaySound (BossSounds.BossSound.Death);
			MissionManager.Instance.ToggleEventTimer (false);
			SetPlayerImmunity (true);
			CarBehavior car = GetComponentInParent<CarBehavior>();
			if (car != null) 
			{
				car.setController (null);
			}
			InterruptContinuousLoop = true;
			if (EntranceCoroutine != null) 
				StopCoroutine (EntranceCoroutine);
			
			// EndMission runs only after every death action has finished.
			yield return StartCoroutine (ActionLoop (DeathActions));
			EndMission ();
		}

		void SetPlayerImmunity(bool immunity)
		{
			BaseScene bScene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
			var cars = bScene.cars;
			foreach (var car in cars) 
			{
				// Only the first car whose GetPlayer() returns 1 gets the immunity change.
				if (car.GetPlayer () == 1) 
				{
					car.Helmet.GetComponent<HelmetBehavior>().SetImmunity (immunity, true);
					break;
				}
			}
		}

		/// <summary>
		/// Plays actions in order, each optionally waiting. Null or empty lists end at once; loops
		/// repeats the list; stoppable checks InterruptContinuousLoop after each action.
		/// </summary>
		IEnumerator ActionLoop(BossAction[] actions, bool stoppable = false, bool loops = false)
		{
			if (actions == null || actions.Length == 0) 
			{
				yield break;
			}
			bool islooping = true;
			while (islooping) 
			{
				// Without loops the while body runs exactly once.
				islooping = loops;
				foreach (BossAction action in actions) 
				{
					switch (action.actionType) 
					{
						case BossActionType.StartComponentAndWaitItToFinish:
							if (hasComponent (action))
							{
								// Yielding the returned Coroutine waits for the component to
								// finish; a non-positive duration is sent as -1 so the component
								// keeps its own duration.
								yield return action.component.RunComponentsCoroutine (action.duration > 0 ? action.duration : -1);
							}
							break;
						case BossActionType.StartComponentAndContinue:
							if (hasComponent (action))
							{
								action.component.RunComponentsCoroutine (action.duration > 0 ? action.duration : -1);
							}
							break;
						case BossActionType.StartComponentAndRunInDefinately:
							if (hasComponent (action))
							{
								// Activate stores the coroutine, so a later StopComponent action
								// on the same component can stop it.
								action.component.Activate ();
							}
							break;
						case BossActionType.StopComponent:
							if (hasComponent (action))
							{
								action.component.Deactivate ();
							}
							break;
						case BossActionType.ActivateImmunity:
							bossHelmet.SetImmunity (true, true);
							yield return new WaitForSeconds (action.duration);
							break;
						case BossActionType.DeactivateImmunity:
							bossHelmet.SetImmunity (false, true);
							yield return new WaitForSeconds (action.duration);
							break;
						case BossActionType.None:
							yield return new WaitForSeconds (action.duration);
							break;
						case BossActionType.Wait:
							yield return new WaitForSeconds(action.duration);
							break;
					}
					// Clearing the flag here lets the next continuous loop, started after an
					// escape, run without being stopped at once.
					if (stoppable && InterruptContinuousLoop) 
					{
						InterruptContinuousLoop = false;
						yield break;
					}
					
				}
				if (loops)
					yield return null;
			}
		}

		private bool hasComponent(BossAction action)
		{
			if (action.component == null) 
			{
				Debug.LogWarning ("Some boss action is missing component, ignores action");
				return false;
			}
			return true;
		}

		[System.Serializable]
		public class BossAction
		{
			public BossComponent component;
			/// <summary>
			/// Seconds to wait or run; for component actions only positive values are passed on.
			/// </summary>
			public float duration = 3f;
			public BossActionType actionType = BossActionType.StartComponentAndWaitItToFinish;

		}

		public enum BossActionType
		{
			None,
			StartComponentAndWaitItToFinish,
			StartComponentAndContinue,
			StartComponentAndRunInDefinately,
			StopComponent,
			ActivateImmunity,
			DeactivateImmunity,
			Wait
		}

		#endregion


		[System.Serializable]
		private class DebugSettings
		{
			/// <summary>
			/// When true, hits lower only the controller's own health and leave the shared boss
			/// health unchanged.
			/// </summary>
			public bool useDebugSettings = false;
			public int health = 25;
		}
	}
}
