/*
 * Runs a football match mode on top of ClassicScene, where the first player to reach MatchLength
 * goals (set to 3 here) wins. GoalScored only sets a per-player goal flag; the HandleHits override
 * reads the flag, checks the scores held on GameManager, ends the game or reports the goal, and
 * then clears the flag. Each goal also starts two coroutines. After 0.3 s they explode and hide
 * the ball, end the slow motion, put the ball back and respawn any dead cars. Cars that leave the
 * field are destroyed at once and come back through TryToSpawn, which waits until a spawn point is
 * clear.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class FootballScene : ClassicScene
{
	protected AudioSource _crowdLoop;
	/// <summary>
	/// Static, so the count carries over from one scene instance to the next; starting at 1 means
	/// the second EndGame is the first to show an interstitial.
	/// </summary>
	protected static int adCounter = 1;

	protected AdsHelper _ssHelper;
	/// <summary>
	/// The helper is found by the "Supersonic" tag on first read and cached, so an object with that
	/// tag and an AdsHelper must exist before ShowInterstitial runs.
	/// </summary>
	protected AdsHelper SSHelper
	{
		get
		{
			if (_ssHelper == null)
			{
				_ssHelper = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<AdsHelper>();
			}

			return _ssHelper;
		}
		set
		{
			_ssHelper = value;
		}
	}

	/// <summary>
	/// Set by GoalScored and consumed and cleared by HandleHits; when both are set, HandleHits
	/// handles player 1 first and player 2 on a later call.
	/// </summary>
	protected bool _p1Goal = false;
	protected bool _p2Goal = false;

	/// <summary>
	/// Seconds since the last goal. GoalScored sets it to -10, so the crowd-singing window opens 25
	/// s after a goal instead of 15 s.
	/// </summary>
	private float gameTime = 0;
	private bool crowdSinging = false;
	private float crowdSingTime = 0;

	protected Coroutine _explodeWithDelayRoutine;
	protected Coroutine _hideBallWithDelayRoutine;

	protected override void OnEnable()
	{
		SingletonBase<MatchSettings>.Instance.demoMode = false;
		MatchLength = 3;
		base.OnEnable();

		SingletonBase<GameManager>.Instance.footballScore1 = 0;
		SingletonBase<GameManager>.Instance.footballScore2 = 0;
	}

	protected override void Update()
	{
		base.Update();

		gameTime += Time.deltaTime;

		// The singing flag stays on for 18 s and then turns off. Because gameTime keeps growing,
		// it turns back on at the next frame unless a goal has reset gameTime.
		if (gameTime > 15f && !crowdSinging)
		{
			crowdSinging = true;
		}

		if (crowdSinging)
		{
			crowdSingTime += Time.deltaTime;

			if (crowdSingTime > 18f)
			{
				crowdSinging = false;
				crowdSingTime = 0;
			}
		}
	}

	public override void Retry()
	{
		base.Retry();

		// Stops the pending ball and respawn coroutines so they don't hide the ball or load a car
		// into the round that is restarting.
		if (_explodeWithDelayRoutine != null) StopCoroutine(_explodeWithDelayRoutine);
		if (_hideBallWithDelayRoutine != null) StopCoroutine(_hideBallWithDelayRoutine);
		if (_tryToSpawn != null) StopCoroutine(_tryToSpawn);
	}

	protected Coroutine _tryToSpawn;

	/// <summary>
	/// The spawn coroutine starts before the car is destroyed because it reads the player index
	/// from the car's CarBehavior when it begins.
	/// </summary>
	public virtual void CarOutOfBounds(Transform car)
	{
		_tryToSpawn = StartCoroutine(TryToSpawn(car));

		RemoveCar(car.gameObject, 0);
	}

	private IEnumerator TryToSpawn(Transform car)
	{
		// The overlap test also treats the ball's layer as blocking, so a car is never dropped on
		// top of the ball.
		int colliderLayer = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle")) | (1 << LayerMask.NameToLayer("Football"));
		// The car, helmet and AI settings are read once, before the waiting loop, so changes made
		// while waiting are not picked up.
		int P1CarID = SingletonBase<MatchSettings>.Instance.P1Car;
		int P2CarID = SingletonBase<MatchSettings>.Instance.P2Car;
		int p1HelmetID = SingletonBase<MatchSettings>.Instance.p1Helmet;
		int p2HelmetID = SingletonBase<MatchSettings>.Instance.p2Helmet;
		bool p1AIOn = SingletonBase<MatchSettings>.Instance.p1AIOn;
		bool p2AIOn = SingletonBase<MatchSettings>.Instance.p2AIOn;

		int playerIndex = car.GetComponent<CarBehavior>().GetPlayer();
		Vector3 spawnPos;

		if (playerIndex == 1)
		{
			spawnPos = Level.SpawnPositionP1;
		}
		else
		{
			spawnPos = Level.SpawnPositionP2;
		}

		while (true)
		{
			// The player's own spawn point is tried first; if anything lies within 30 units, the
			// first clear point from the level's free list is used. If no point is clear, the
			// check repeats until one is.
			if (Physics2D.OverlapCircleAll(spawnPos, 30f, colliderLayer).Length == 0)
			{
				if (playerIndex == 1)
				{
					LoadCar(P1CarID, p1HelmetID, 1, p1AIOn, spawnPos);
				}
				else
				{
					LoadCar(P2CarID, p2HelmetID, 2, p2AIOn, spawnPos);
				}
				yield break;
			}
			else
			{
				foreach (var freePosition in Level.GetFreeSpawnPositions())
				{
					if (Physics2D.OverlapCircleAll(freePosition, 30f, colliderLayer).Length == 0)
					{
						if (playerIndex == 1)
						{
							LoadCar(P1CarID, p1HelmetID, 1, p1AIOn, freePosition);
						}
						else
						{
							LoadCar(P2CarID, p2HelmetID, 2, p2AIOn, freePosition);
						}
						yield break;
					}
				}

				// An unscaled wait keeps the retry at 0.3 real seconds even while goal slow motion
				// has scaled time down.
				yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
			}
		}
	}

	public virtual void GoalScored(int player)
	{
		if(player == 1)
		{
			_p1Goal = true;
		}
		else if(player == 2)
		{
			_p2Goal = true;
		}

		gameTime = -10;
		// The ball explodes and hides after the same delay; hiding also ends the goal slow motion,
		// puts the ball back on its spawn point after ballRespawnTime and respawns the driver the
		// goal killed.
		_explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
		_hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.3f));

		PlayGoalSoundEffects();
		StartSlowMotion();
	}

	/// <summary>
	/// The car is destroyed at once, whatever delay is passed in.
	/// </summary>
	protected override void RemoveCar(GameObject car, float delay)
	{
		CarBehavior cb = car.GetComponent<CarBehavior>();
		cars.Remove(cb);
		OnCarRemoved(cb);

		Destroy(car);
	}

	protected override void RestartRound()
	{
		base.RestartRound();
		StopSlowMotion();

		if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
		{
			SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.None, "Football");
		}

		HandleFootballSoundReset();
	}

	protected void HandleFootballSoundReset()
	{
		SingletonBase<AudioManager>.Instance.ChangeMusic("rage" ?? SingletonBase<AudioManager>.Instance.basicMusicFile);

		_crowdLoop = GetComponent<AudioSource>();
		if (_crowdLoop == null)
		{
			gameObject.AddComponent<AudioSource>();
			_crowdLoop = GetComponent<AudioSource>();
		}
		_crowdLoop.clip = SingletonBase<AudioManager>.Instance.GetAudioClip("Crowd_BasicLoop");
		_crowdLoop.volume = 0.8f;
		_crowdLoop.loop = true;
		_crowdLoop.playOnAwake = false;
		// Only the first mixer group whose path matches "CarEngine" receives the crowd loop.
		_crowdLoop.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
		_crowdLoop.Play();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_crowdLoop.Stop();
	}

	protected override void HandleHits()
	{
		if (_p1Goal)
		{
			bool endRound = false;

			// Reaching MatchLength wins; with MatchLength 3, a score of 3 ends the game and
			// reports endRound true to OnPlayerScored.
			if (SingletonBase<GameManager>.Instance.footballScore1 >= MatchLength)
			{
				endRound = true;
				IncreaseMissionEndCondition(Utils.EndConditionType.WinGames, 1);
				EndGame();
			}

			OnPlayerScored(1, SingletonBase<GameManager>.Instance.footballScore1, endRound);
			_p1Goal = false;
		}
		else if (_p2Goal)
		{
			bool endRound = false;

			// Every goal against player 1 counts as a lost round, and a mission with any
			// LoseRounds end condition ends on the first such goal.
			IncreaseMissionEndCondition(Utils.EndConditionType.LoseRounds, 1);
			if (SingletonBase<MissionManager>.Instance.Mission != null)
			{
				foreach (var endCondition in SingletonBase<MissionManager>.Instance.Mission.EndConditions)
				{
					if (endCondition.type == Utils.EndConditionType.LoseRounds)
					{
						EndGame();
					}
				}
			}
			if (SingletonBase<GameManager>.Instance.footballScore2 >= MatchLength)
			{
				endRound = true;
				IncreaseMissionEndCondition(Utils.EndConditionType.LoseGames, 1);
				EndGame();
			}

			OnPlayerScored(2, SingletonBase<GameManager>.Instance.footballScore2, endRound);
			_p2Goal = false;
		}
	}

	protected override void EndGame()
	{
		base.EndGame();
		StartSlowMotion();

		// With adCounter starting at 1, ads fall on the 2nd, 4th, 6th… EndGame: the counter is
		// reset to 0 here and then raised to 1 below.
		if (adCounter >= 2)
		{
			adCounter = 0;
			// Invoked by name, so renaming ShowInterstitial silently stops the ad.
			Invoke("ShowInterstitial", 2f);
		}

		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			// The game timer is stored in milliseconds, so 42.5 s becomes 42500.
			_gman.EveryplayManager.metadata.gameTime = (int)(_gameTimer * 1000);
		}

		adCounter++;
	}

	protected virtual void ShowInterstitial()
	{
		if (SingletonBase<MissionManager>.Instance.Mission == null)
		{
			SSHelper.ShowRewardedAd(Utils.AdRewardType.None, "football");
		}
	}

	protected IEnumerator ExplodeBallWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		BallExplosion ballExplosion = _scoreCounter.ball.GetComponent<BallExplosion>();
		if (ballExplosion != null)
		{
			ballExplosion.Explode();
		}
	}

	/// <summary>
	/// The ball is deactivated and moved to the hidden point before RespawnBall is called, so it
	/// leaves the field in the same frame it explodes.
	/// </summary>
	protected IEnumerator HideBallWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		_scoreCounter.ball.SetActive(false);
		if (_scoreCounter.ballHiddenPosition != null)
		{
			_scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
		}

		StopSlowMotion();
		_scoreCounter.RespawnBall();
		// Each car not marked alive, such as the driver the goal killed, is removed and goes
		// through the same respawn path as a car that left the field.
		cars.FindAll(car => !car.alive).ForEach(car => CarOutOfBounds(car.transform));
	}

	public void BallOutOfBounds()
	{
		_scoreCounter.RespawnBall();
	}

	protected override void UpdatePlayerStatistics()
	{
	}

	protected void PlayGoalSoundEffects()
	{
		// If either score has reached MatchLength (3-1 with MatchLength 3, for example), the end
		// whistle and victory crowd play instead of the goal sounds.
		if (SingletonBase<GameManager>.Instance.footballScore1 < MatchLength && SingletonBase<GameManager>.Instance.footballScore2 < MatchLength)
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle1");
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Goal_01", "Crowd_Goal_02" });
		}
		else
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle_End");
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Victory");
		}
	}
}
