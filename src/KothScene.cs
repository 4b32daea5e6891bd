/*
 * Runs a king-of-the-hill mode where player 1 faces AI enemies that keep spawning on a timer. Each
 * enemy helmet that is hit scores a point, raises the round's difficulty and pushes back the
 * sudden death. Update counts spawnTimer down and calls SpawnEnemy, which picks a random clear
 * spawn point. Enemy car and helmet IDs come from the active mission's pools, or 0 without a
 * mission. HandleHits processes enemy hits first and player 1's hit last. A hit on player 1
 * respawns them when another car is queued; otherwise it ends the round, adjusts the saved
 * difficulty and saves. EndGame awards coins for the final score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KothScene : BaseScene
{
	private int score;
	private float spawnTimer;
	/// <summary>
	/// When only the player's own car is left, the next spawn comes after this delay instead of the
	/// full interval.
	/// </summary>
	private float noOpponentsLeftSpawnDelay = 1f;
	private float _defaultSpawnTimer = 3f;
	private float _defaultSuddenDeathTimer = 5f;
	/// <summary>
	/// Counts enemies loaded this round, including the one placed at round start, and is checked
	/// against the mission's SpawnEnemies cap.
	/// </summary>
	private float _enemiesSpawned = 0;
	
	/// <summary>
	/// Holds player 1's delayed respawn so RestartRound can stop it before it loads a car into the
	/// new round.
	/// </summary>
	private Coroutine spawnRoutine;

	protected override void Update()
	{
		base.Update();

		if (!roundOver)
		{
			spawnTimer -= Time.deltaTime;

			// If the mission's custom interval is shorter than the time left, the countdown is cut
			// to it; a 3 s timer with a 1 s custom interval becomes 1 s.
			if (SingletonBase<MissionManager>.Instance.Mission != null &&
				SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval &&
				spawnTimer > SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval)
			{
				spawnTimer = SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval;
			}

			// Reaching zero rearms the timer first, so a SpawnEnemy call that finds no free spot
			// can still override it with its own 1 s retry.
			if (spawnTimer <= 0)
			{
				if (SingletonBase<MissionManager>.Instance.Mission != null &&
					SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval)
				{
					spawnTimer = SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval;
				}
				else
				{
					spawnTimer = _defaultSpawnTimer;
				}
				SpawnEnemy();
			}

			// A mission whose conditions are met ends the round as a win at once, checked every
			// frame while the round runs.
			if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
			{
				OnPlayerScored(1, 0, true);
				EndRound(true, "win");
			}
		}
	}

	protected override void RestartRound()
	{
		base.RestartRound();

		score = 0;
		_enemiesSpawned = 0;

		int P1CarID = SingletonBase<MatchSettings>.Instance.P1Car;
		int p1HelmetID = SingletonBase<MatchSettings>.Instance.p1Helmet;
		bool p1AIOn = SingletonBase<MatchSettings>.Instance.p1AIOn;

		LoadCar(P1CarID, p1HelmetID, 1, p1AIOn, Level.SpawnPositionP1);
		// The round starts with the player and one AI enemy on the two fixed spawn points, and
		// that enemy counts toward the spawn cap.
		LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, Level.SpawnPositionP2);
		_enemiesSpawned++;

		// Counts human players from the AI flags, giving 0, 1 or 2; it is used only in the
		// recording metadata.
		int humanPlayerCount = SingletonBase<MatchSettings>.Instance.p1AIOn ? 0 : 1;
		if (!SingletonBase<MatchSettings>.Instance.p2AIOn)
			humanPlayerCount++;

		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			_gman.EveryplayManager.ResetMetaData();
			_gman.EveryplayManager.metadata.car1Id = cars[0].id;
			_gman.EveryplayManager.metadata.levelId = Level.id;
			_gman.EveryplayManager.metadata.gameMode = Utils.GameMode.Koth;
			_gman.EveryplayManager.metadata.humanPlayers = humanPlayerCount;
			_gman.EveryplayManager.metadata.helmet1Id = cars[0].GetHelmetId();
		}

		SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.IncreasePlayTimesToCar(cars[0].id);

		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.SpawnInterval > 0.01f)
		{
			// A mission interval above 0.01 s also replaces _defaultSpawnTimer, so every later
			// reset in this scene instance uses it, even for rounds without a mission.
			spawnTimer = _defaultSpawnTimer = SingletonBase<MissionManager>.Instance.Mission.SpawnInterval;
		}
		else
		{
			spawnTimer = _defaultSpawnTimer;
		}

		if (spawnRoutine != null) StopCoroutine(spawnRoutine);
	}

	protected override void HandleHits()
	{
		if (_aiHelmetsHit.Count > 0)
		{
			Serializer.Statistics statistics = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
			foreach (var hit in _aiHelmetsHit)
			{
				// The car is the parent of the hit helmet's transform, so this relies on the
				// helmet being a direct child of its car.
				GameObject car = hit.transform.parent.gameObject;

				// remove it from the scene
				RemoveCar(car, 1f);

				// Missions that are won by collecting items score nothing per kill, but stats,
				// difficulty and the end checks below still run.
				if (SingletonBase<MissionManager>.Instance.Mission == null || !SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
				{
					score++;
					OnPlayerScored(1, score, false);
				}

				statistics.HelmetSmashed++;
				Debug.Log("stats added: 1 helmet smashed");

				if (hit.GetComponent<HelmetBehavior>().helmetID == (int)HelmetID.unicorn)
				{
					statistics.UnicornsKilled++;
					Debug.Log("stats added: unicorn killed");
				}

				// The per-round difficulty rises by one per kill while the round is live, up to
				// 10.
				if (!roundOver && _currentGameDifficulty < 10)
				{
					_currentGameDifficulty++;
					Debug.Log("Current game difficulty set to " + _currentGameDifficulty);
				}

				// The mission's KothScore condition is raised to the current score rather than
				// incremented.
				SetMissionEndConditionUpTo(Utils.EndConditionType.KothScore, score);

				if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.ScoreToEndGame > 0 && score >= SingletonBase<MissionManager>.Instance.Mission.ScoreToEndGame)
				{
					OnPlayerScored(2, 0, true);
					EndRound(true, "win");
				}

				// Killing the mission's target helmet or target car wins. The roundOver checks
				// stop a second win if an earlier check in this same pass has already ended the
				// round.
				if (SingletonBase<MissionManager>.Instance.Mission != null && 
					(SingletonBase<MissionManager>.Instance.Mission.SpecificHelmetToKill > 0 || 
						SingletonBase<MissionManager>.Instance.Mission.SpecificCarToKill > 0))
				{
					HelmetBehavior helmet = hit.GetComponent<HelmetBehavior>();
					CarBehavior carScript = car.GetComponent<CarBehavior>();

					if (!roundOver && helmet.helmetID == SingletonBase<MissionManager>.Instance.Mission.SpecificHelmetToKill)
					{
						SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillSpecificEnemy, 1);
						OnPlayerScored(2, 0, true);
						EndRound(true, "win");
					}

					if (!roundOver && carScript.id == SingletonBase<MissionManager>.Instance.Mission.SpecificCarToKill)
					{
						SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillSpecificEnemy, 1);
						OnPlayerScored(2, 0, true);
						EndRound(true, "win");
					}
				}
			}
			SingletonBase<PlayerDataManager>.Instance.SaveGame();

			// there are no cars left to hit, speed up the spawn
			if (cars.Count == 1)
			{
				spawnTimer = noOpponentsLeftSpawnDelay;
			}

			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] 
			{ 
				"Crowd_Goal_01", 
				"Crowd_Goal_02",
				"Crowd_Miss_01",
				"Crowd_Miss_02" ,
				"CrowdSad" 
			}, 0.3f);


			if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
			{
				_gman.EveryplayManager.metadata.kothScore = score;
			}
		}

		// Any enemy kill retracts the sudden death. The timer goes back to 5 s without a mission,
		// and with a mission only when it allows resets, using the mission's reset time.
		if (_aiHelmetsHit.Count > 0)
		{
			if (SingletonBase<MissionManager>.Instance.Mission == null)
			{
				Level.RetractSuddenDeath();
				_suddenDeathTimer = _defaultSuddenDeathTimer;
			}
			else if (SingletonBase<MissionManager>.Instance.Mission.SuddenDeathResets)
			{
				Level.RetractSuddenDeath();
				_suddenDeathTimer = SingletonBase<MissionManager>.Instance.Mission.SuddenDeathResetTime;
			}
		}

		// When player 1 has another car queued, the hit car is removed and a respawn is started.
		// _helmet1Hit is then cleared, so the losing branch below doesn't run for this hit.
		if (SingletonBase<MatchSettings>.Instance.useMultipleCars && _helmet1Hit && SingletonBase<MatchSettings>.Instance.HasNextP1Car())
		{
			GameObject car = _helmet1HitGameObject.transform.parent.gameObject;

			RemoveCar(car, 0.2f);

			spawnRoutine = StartCoroutine(SpawnCarAfterDelay());

			_helmet1Hit = false;
		}

		if (_helmet1Hit)
		{
			OnPlayerScored(2, 0, true);

			Level.StopSuddenDeath();

			// With a score of zero, statistics are updated here before EndRound. In both branches,
			// a mission failure is logged with the mission name, or for generated missions with a
			// year-month-day tag that has no zero padding.
			if (score == 0)
			{
				UpdatePlayerStatistics();
				EndRound(false, "lose");
				if (SingletonBase<MissionManager>.Instance.Mission != null)
				{
					string checkPointString = string.Empty;
					if (SingletonBase<MissionManager>.Instance.Mission.IsGeneratedMission)
					{
						checkPointString = "GeneratedMission_" + SingletonBase<MissionManager>.Instance.Mission.Date.Year + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Month + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Day;
					}
					else
					{
						checkPointString = SingletonBase<MissionManager>.Instance.Mission.MissionName;
					}
					List<KeyValuePair<string, object>> missionParams = new List<KeyValuePair<string, object>>()
					{
						new KeyValuePair<string, object>("Mission_name", checkPointString)
					};
					AnalyticsController.GenericAnalyticsEvent("MissionFailed", missionParams);
				}
			}
			else
			{
				EndRound(true, "lose");
				if (SingletonBase<MissionManager>.Instance.Mission != null)
				{
					string checkPointString = string.Empty;
					if (SingletonBase<MissionManager>.Instance.Mission.IsGeneratedMission)
					{
						checkPointString = "GeneratedMission_" + SingletonBase<MissionManager>.Instance.Mission.Date.Year + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Month + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Day;
					}
					else
					{
						checkPointString = SingletonBase<MissionManager>.Instance.Mission.MissionName;
					}
					List<KeyValuePair<string, object>> missionParams = new List<KeyValuePair<string, object>>()
					{
						new KeyValuePair<string, object>("Mission_name", checkPointString)
					};
					AnalyticsController.GenericAnalyticsEvent("MissionFailed", missionParams);
				}
			}

			if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
			{
				_gman.EveryplayManager.metadata.winner = 2;
			}

			// increase or decrease game difficulty
			if (score < 1 && SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty > 1)
			{
				// The saved difficulty, kept between 1 and 10, drops after a round with no kills,
				// rises after two or more and stays the same after exactly one.
				SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty--;
			}
			else if (score >= 2 && SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty < 10)
			{
				SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty++;
			}
			Debug.Log("Game difficulty set to " + SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty);

			// Player 1's own smashed helmet also counts toward HelmetSmashed.
			SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HelmetSmashed++;
			Debug.Log("stats added: 1 helmet smashed");

			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}
	}

	private IEnumerator SpawnCarAfterDelay()
	{
		// GetFreeSpawnPoint returns Vector3.zero when no point is free, so it is polled every 0.3
		// s until one opens. After a further 1 s the point is looked up again and may differ.
		while (GetFreeSpawnPoint() == Vector3.zero)
		{
			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(1f);

		GameObject spawnEffect = (GameObject)Instantiate(Resources.Load("Level Items/CarSpawnEffect_Blue"));
		Vector3 freePoint = GetFreeSpawnPoint();

		spawnEffect.transform.position = freePoint;
		CarBehavior car = LoadCar(SingletonBase<MatchSettings>.Instance.P1Car, SingletonBase<MatchSettings>.Instance.p1Helmet, 1, SingletonBase<MatchSettings>.Instance.p1AIOn, freePoint);
		HelmetBehavior helmetBh = car.Helmet.GetComponent<HelmetBehavior>();
		// The new car is immune for the settings' p1CarSpawnImmunityTime and then becomes
		// vulnerable again.
		helmetBh.SetImmunity(true, true);

		yield return new WaitForSeconds(SingletonBase<MatchSettings>.Instance.p1CarSpawnImmunityTime);
		helmetBh.SetImmunity(false, true);
	}

	private int GetEnemyCar()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		if(mission != null)
		{
			if (mission.CarPoolP2 == null || mission.CarPoolP2.Length == 0)
			{
				return 0;
			}

			if (mission.SummonP2CarsAndHelmetsInOrder && mission.CarPoolP2 != null && mission.CarPoolP2.Length > 0)
			{
				// Ordered pools are read at P2PoolIndex, clamped to the last entry, so a 3-entry
				// pool at index 5 keeps returning entry 2. The index is not advanced here;
				// GetEnemyHelmet advances it, and arguments are evaluated left to right, so the
				// car is read before the helmet moves the index.
				return (int)mission.CarPoolP2[Mathf.Min(mission.CarPoolP2.Length - 1, mission.P2PoolIndex)];
			}
			else if (mission.UseAlternativeCarPool && mission.AlternativeCarPoolP2 != null && mission.AlternativeCarPoolP2.Length > 0)
			{
				return (int)mission.AlternativeCarPoolP2[UnityEngine.Random.Range(0, mission.AlternativeCarPoolP2.Length)];
			}
			else
			{
				return (int)mission.CarPoolP2[UnityEngine.Random.Range(0, mission.CarPoolP2.Length)];
			}
		}
		else
		{
			return 0;
		}
	}

	private int GetEnemyHelmet()
	{
		RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
		if (mission != null && mission.HelmetPoolP2 != null && mission.HelmetPoolP2.Length > 0)
		{
			if (mission.SummonP2CarsAndHelmetsInOrder)
			{
				// The post-increment advances the shared index for the next spawn, and Mathf.Min
				// keeps reusing the last helmet once the pool runs out.
				return (int)mission.HelmetPoolP2[Mathf.Min(mission.HelmetPoolP2.Length - 1, mission.P2PoolIndex++)];
			}
			else
			{
				return (int)mission.HelmetPoolP2[UnityEngine.Random.Range(0, mission.HelmetPoolP2.Length)];
			}
		}
		else
		{
			return 0;
		}
	}

	private void SpawnEnemy()
	{
		if (SingletonBase<MissionManager>.Instance.Mission != null)
		{
			// A negative SpawnEnemies means no cap. With a cap of 4, the fifth spawn is skipped
			// unless the alternative car pool is in use.
			if (SingletonBase<MissionManager>.Instance.Mission.SpawnEnemies >= 0 &&
				_enemiesSpawned >= SingletonBase<MissionManager>.Instance.Mission.SpawnEnemies &&
				!SingletonBase<MissionManager>.Instance.Mission.UseAlternativeCarPool)
			{
				return;
			}
		}

		List<Vector3> freeSpots = new List<Vector3>();
		int colliderLayer = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle"));
		// Stays 0 if player 1 has no car, so points are then taken only from the negative-x side.
		float playerX = 0;

		if (Level.onlySpawnAwayFromPlayer)
		{
			foreach (var car in cars)
			{
				if (car.GetPlayer() == 1)
				{
					playerX = car.Helmet.position.x;
				}
			}
		}

		List<Vector3> spawnPositions;

		if (Level.useMinionSpawnPoints)
		{
			spawnPositions = Level.GetFreeMinionSpawnPositions();
		}
		else
		{
			spawnPositions = Level.GetFreeSpawnPositions();
		}

		// In away-from-player mode, a point must be clear within 40 units and on the opposite side
		// of x = 0 from player 1's helmet. Levels that allow spawning above the player need a
		// 50-unit clear circle. Otherwise a 60-wide box from 30 above to 1500 below the point must
		// be empty, so no enemy lands on a car beneath it.
		foreach (Vector3 spawnPosition in spawnPositions)
		{
			if (Level.onlySpawnAwayFromPlayer)
			{
				if (Physics2D.OverlapCircleAll(spawnPosition, 40f, colliderLayer).Length == 0)
				{
					if (playerX < 0)
					{
						if (spawnPosition.x > 0)
						{
							freeSpots.Add(spawnPosition);
						}
					}
					else if (spawnPosition.x < 0)
					{
						freeSpots.Add(spawnPosition);
					}
				}
			}
			else if (Level.allowSpawningAbovePlayer)
			{
				if (Physics2D.OverlapCircleAll(spawnPosition, 50f, colliderLayer).Length == 0)
				{
					freeSpots.Add(spawnPosition);
				}
			}
			else if (Physics2D.OverlapAreaAll(new Vector2(spawnPosition.x - 30f, spawnPosition.y + 30f), new Vector2(spawnPosition.x + 30f, spawnPosition.y - 1500f), colliderLayer).Length == 0)
			{
				freeSpots.Add(spawnPosition);
			}
		}

		if (freeSpots.Count == 0)
		{
			// With no free spot, the spawn is retried in 1 s. If only one car is left, the sudden
			// death is pushed back and its timer reset, so the player isn't squeezed while nothing
			// can spawn.
			spawnTimer = 1;

			if (cars.Count <= 1)
			{
				_suddenDeathTimer = SingletonBase<MissionManager>.Instance.Mission != null ? SingletonBase<MissionManager>.Instance.Mission.SuddenDeathResetTime : _defaultSuddenDeathTimer;
				OnSuddenDeathTimerTick(Mathf.FloorToInt(_suddenDeathTimer));
				Level.RetractSuddenDeath(true);
			}
			
			return;
		}

		_enemiesSpawned++;
		int idx = UnityEngine.Random.Range(0, freeSpots.Count);

		LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, freeSpots[idx]);
	}

	protected override void UpdatePlayerStatistics()
	{
		base.UpdatePlayerStatistics();

		Serializer.Statistics stats = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;

		stats.GamesPlayed1PKot++;
		// Running mean: after two games averaging 4, a score of 7 gives (2 × 4 + 7) / 3 = 5.
		stats.KotAverageScore = ((stats.GamesPlayed1PKot - 1) * stats.KotAverageScore + score) / stats.GamesPlayed1PKot;
		if (SingletonBase<MissionManager>.Instance.Mission == null)
		{
			// High scores per level are kept only for play outside missions.
			int currentHighscore = _gman.GetKothHighScoreForLevel(Level.id);
			if (currentHighscore < score)
			{
				_gman.SetKothHighScoreForLevel(Level.id, score);
			}
		}

		_gman.HandleRateUsPopupWinstreak(score >= 3);

		Debug.Log("updated stats for king of the hill");

		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	protected override void EndGame()
	{
		base.EndGame();

		// generate (flying) coins
		int coins = 1;

		// Coins are 1 plus one for each checkpoint reached; a score of 7 passes 1, 3 and 5, giving
		// 4 coins before the multiplier.
		int[] checkpoints = { 1, 3, 5, 10, 15, 20 };
		foreach (var cp in checkpoints)
		{
			if (score >= cp)
			{
				coins++;
			}
		}

		coins *= _gman.GetRewardMultiplier();

		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(
			coins,
			Utils.CoinSinkOrSource.KothModeReward);

		string ftxRewardEvent = string.Empty;
		if (SingletonBase<MissionManager>.Instance.Mission == null)
		{
			ftxRewardEvent = "KothReward";
		}
		else
		{
			ftxRewardEvent = "MissionReward";
		}

		_gman.PlayFlyingCoins(coins, true);

		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}
}
