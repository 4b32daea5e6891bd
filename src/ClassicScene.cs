/*
 * Runs the classic two-car mode on top of BaseScene. RestartRound spawns both cars from
 * MatchSettings. HandleHits turns helmet hits into scores, difficulty changes, mission progress
 * and analytics, and EndGame pays out coins. p1Score and p2Score carry over from round to round
 * and are cleared only by Retry, so a match is the run of rounds until one score reaches winLimit.
 * When multiple cars per player are on, a hit player's car is removed and a coroutine respawns the
 * next one at a free spawn point. RestartRound stops those coroutines so a pending spawn does not
 * land in the new round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stats = Serializer.Statistics;
using UnityEngine;
using Utils;

public class ClassicScene : BaseScene
{
    /// <summary>
    /// Rounds won by each player in the current match: p1Score rises when helmet 2 is hit, and
    /// p2Score rises when helmet 1 is hit.
    /// </summary>
    int p1Score;
    int p2Score;
    /// <summary>
    /// Score at which HandleHits flags the match as won. The check is an equality, so it fires on
    /// the exact round a score reaches this value.
    /// </summary>
    public int winLimit = 5;

    /// <summary>
    /// Handles of the pending respawn coroutines started by HandleHits, kept so RestartRound can
    /// stop them.
    /// </summary>
    private Coroutine p1SpawnCoroutine;
    private Coroutine p2SpawnCoroutine;

    public override void Retry()
    {
        // Starts a fresh match: the base reset runs first, then both scores and the mission
        // progress are cleared.
        base.Retry();
        p1Score = 0;
        p2Score = 0;
        ResetMission();
    }

    protected override void RestartRound()
    {
        base.RestartRound();
        int _p1Car = MatchSettings.Instance.P1Car;
        int _p2Car = MatchSettings.Instance.P2Car;
        int p1Helmet = MatchSettings.Instance.p1Helmet;
        int p2Helmet = MatchSettings.Instance.p2Helmet;
        bool player1AIOn = MatchSettings.Instance.p1AIOn;
        bool player2AIOn = MatchSettings.Instance.p2AIOn;

        // Stop any respawn still waiting for a free spawn point, so it cannot add an extra car
        // after this round's own spawns.
        if (p1SpawnCoroutine != null)
        {
            StopCoroutine(p1SpawnCoroutine);
        }

        if(p2SpawnCoroutine != null)
        {
            StopCoroutine(p2SpawnCoroutine);
        }

        // In debug builds with random mirror matches on and both players human, player 1 spawns
        // with car id 0 and player 2 is given spawnedCar.id, so both drive the same car.
        if (Debug.isDebugBuild && _gman.randomMirrorMatchesOn && !player2AIOn && !player1AIOn)
        {
            // Sides swap only when a level exists, player 2 is human, the level allows it and
            // Range(0, 100) returns 51..99, which is 49 of 100 outcomes. Otherwise each player
            // uses its own spawn position.
            if (Level != null && !MatchSettings.Instance.p2AIOn && Level.randomizeSpawnPositionsInMultiplayer && UnityEngine.Random.Range(0, 100) > 50)
            {
                CarBehavior spawnedCar = LoadCar(0, p1Helmet, 1, player1AIOn, Level.SpawnPositionP2);
                LoadCar(spawnedCar.id, p2Helmet, 2, player2AIOn, Level.SpawnPositionP1);
            }
            else
            {
                CarBehavior spawnedCar = LoadCar(0, p1Helmet, 1, player1AIOn, Level.SpawnPositionP1);
                LoadCar(spawnedCar.id, p2Helmet, 2, player2AIOn, Level.SpawnPositionP2);
            }
        }
        else
        {
            Debug.Log("laoded level: "+Level.nameKey);
            // Same side-swap rule as the debug branch, but each player spawns with the car chosen
            // in MatchSettings.
            if (Level != null && !MatchSettings.Instance.p2AIOn && Level.randomizeSpawnPositionsInMultiplayer && UnityEngine.Random.Range(0, 100) > 50)
            {
                LoadCar(_p1Car, p1Helmet, 1, player1AIOn, Level.SpawnPositionP2);
                LoadCar(_p2Car, p2Helmet, 2, player2AIOn, Level.SpawnPositionP1);
            }
            else
            {
                LoadCar(_p1Car, p1Helmet, 1, player1AIOn, Level.SpawnPositionP1);
                LoadCar(_p2Car, p2Helmet, 2, player2AIOn, Level.SpawnPositionP2);
            }
        }

        // Counts non-AI players: a human player 1 against an AI player 2 gives 1, and two humans
        // give 2.
        int humanPlayers = MatchSettings.Instance.p1AIOn ? 0 : 1;
        if (!MatchSettings.Instance.p2AIOn) humanPlayers++;

        // Resets and refills the recording metadata for the new round with car, helmet and level
        // ids, the mode and the human count, read from cars[0] and cars[1].
        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
        {
            _gman.EveryplayManager.ResetMetaData();
            _gman.EveryplayManager.metadata.car1Id = cars[0].id;
            _gman.EveryplayManager.metadata.car2Id = cars[1].id;
            _gman.EveryplayManager.metadata.levelId = Level.id;
            _gman.EveryplayManager.metadata.gameMode = GameMode.Classic;
            _gman.EveryplayManager.metadata.humanPlayers = humanPlayers;
            _gman.EveryplayManager.metadata.helmet1Id = cars[0].GetHelmetId();
            _gman.EveryplayManager.metadata.helmet2Id = cars[1].GetHelmetId();
        }
    }

    /// <summary>
    /// Resets the round through BaseScene only, skipping this class's car spawning, coroutine
    /// stopping and metadata update.
    /// </summary>
    protected void RestartRoundWithoutSpawning()
    {
        base.RestartRound();
    }

    /// <summary>
    /// Polls every 0.3 s until GetFreeSpawnPoint returns something other than Vector3.zero, which
    /// counts as no free point. It then spawns player 1's next car, calling GetFreeSpawnPoint again
    /// for the actual position.
    /// </summary>
    IEnumerator SpawnP1CarAfterDelay()
    {
        while(GetFreeSpawnPoint() == Vector3.zero)
        {
            yield return new WaitForSeconds(0.3f);
        }
        LoadCar(
            MatchSettings.Instance.P1Car,
            MatchSettings.Instance.p1Helmet,
            1,
            MatchSettings.Instance.p1AIOn,
            GetFreeSpawnPoint()
        );
    }

    /// <summary>
    /// Player 2 counterpart of SpawnP1CarAfterDelay, with the same 0.3 s polling for a free spawn
    /// point.
    /// </summary>
    IEnumerator SpawnP2CarAfterDelay()
    {
        while (GetFreeSpawnPoint() == Vector3.zero)
        {
            yield return new WaitForSeconds(0.3f);
        }
        LoadCar(
            MatchSettings.Instance.P2Car,
            MatchSettings.Instance.p2Helmet,
            2,
            MatchSettings.Instance.p2AIOn,
            GetFreeSpawnPoint()
        );
    }

    /// <summary>
    /// Reads the _helmet1Hit and _helmet2Hit flags and handles them in order: statistics first,
    /// then optional car replacement, then scoring and the end of the round.
    /// </summary>
    protected override void HandleHits()
    {
        UpdateStatistics();

        // With multiple cars, a hit player who still has a next car loses only that car. It is
        // passed to RemoveCar with 0.2, a replacement spawn is queued, and the hit flag is cleared
        // so the hit does not score.
        if (MatchSettings.Instance.useMultipleCars)
        {
            if(_helmet1Hit && MatchSettings.Instance.HasNextP1Car())
            {
                // The helmet's parent object is taken as the car's root.
                GameObject oldCarGo = _helmet1HitGameObject.transform.parent.gameObject;
                RemoveCar(oldCarGo, 0.2f);
                p1SpawnCoroutine = StartCoroutine(SpawnP1CarAfterDelay());
                _helmet1Hit = false;
            }

            if (_helmet2Hit && MatchSettings.Instance.HasNextP2Car())
            {
                GameObject oldCarGo = _helmet2HitGameObject.transform.parent.gameObject;
                RemoveCar(oldCarGo, 0.2f);
                p2SpawnCoroutine = StartCoroutine(SpawnP2CarAfterDelay());
                _helmet2Hit = false;
            }
        }

        // Nothing is left to score, either because no helmet was hit or because every hit was
        // absorbed by a car replacement.
        if (!_helmet1Hit && !_helmet2Hit)
        {
            return;
        }

		bool playerWins = false;
		// Both helmets hit: a tie, reported as player 0 with no score change, and it can never win
		// the match.
		if (_helmet1Hit && _helmet2Hit) {
			OnPlayerScored (0, p2Score, playerWins);
		} else if (_helmet1Hit) {
			// Helmet 1 hit means player 2 scores. Example with winLimit 5: p2Score goes from 4 to
			// 5 and playerWins is set.
			p2Score++;
            if(p2Score == winLimit)
            {
                playerWins = true;
            }

			// Losing to the AI lowers difficulty by one, with 1 as the floor.
			if (MatchSettings.Instance.p2AIOn && PlayerDataManager.Instance.PlayerData.gameDifficulty > 1) {
				PlayerDataManager.Instance.PlayerData.gameDifficulty--;
                Debug.Log("Game difficulty set to "+ PlayerDataManager.Instance.PlayerData.gameDifficulty);                
			}

            // Round losses always count toward the mission. A game loss also sends a MissionFailed
            // analytics event when a mission is active.
            IncreaseMissionEndCondition(EndConditionType.LoseRounds, 1);
			if (playerWins)
            {
                IncreaseMissionEndCondition(EndConditionType.LoseGames, 1);
                if (MissionManager.Instance.Mission != null)
                {
                    string missionName = string.Empty;
                    // Generated missions are named from the mission date's year, month and day,
                    // without zero padding.
                    if (MissionManager.Instance.Mission.IsGeneratedMission)
                    {
                        missionName =
                            "GeneratedMission_" + MissionManager.Instance.Mission.Date.Year + "-"
                            + MissionManager.Instance.Mission.Date.Month + "-"
                            + MissionManager.Instance.Mission.Date.Day;
                    }else
                    {
                        missionName = MissionManager.Instance.Mission.MissionName;
                    }
                    var eventData = new List<KeyValuePair<string, object>>
                    {
                        new KeyValuePair<string, object>("Mission_name", missionName)
                    };
                    AnalyticsController.GenericAnalyticsEvent("MissionFailed", eventData);
                }
            }
		
			OnPlayerScored(2, p2Score, playerWins);
		} else if (_helmet2Hit) {
			p1Score++;
            if(p1Score == winLimit)
            {
                playerWins = true;
            }

			// Beating the AI raises difficulty by one, capped at 10.
			if (MatchSettings.Instance.p2AIOn && PlayerDataManager.Instance.PlayerData.gameDifficulty < 10) {
				PlayerDataManager.Instance.PlayerData.gameDifficulty++;
                Debug.Log("Game difficulty set to "+ PlayerDataManager.Instance.PlayerData.gameDifficulty);
            }

            IncreaseMissionEndCondition(EndConditionType.WinRounds, 1);
            if (playerWins)
            {
                IncreaseMissionEndCondition(EndConditionType.WinGames, 1);
                // Winning a game during the PlayClassicMatch tutorial step makes the main menu the
                // only initial menu and advances the tutorial.
                if (TutorialSteps.CurrentStep is PlayClassicMatch)
                {
                    _gman.initialMenuOrder.Clear();
                    _gman.initialMenuOrder.Add(Menus.Main);
                    TutorialSteps.CurrentStep.NextPhase();
                }
            }


            OnPlayerScored(1, p1Score, playerWins);
		}

        string player = MatchSettings.Instance.p2AIOn ? "1p" : "2p";
        string hitPlayer = _helmet1Hit ? "p2" : "p1";

        // Recording metadata stores winner 0 for a tie and otherwise 1 or 2 for the player who
        // scored, followed by both current scores.
        if (_helmet1Hit && _helmet2Hit) {
            hitPlayer = "tie";
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled()) { _gman.EveryplayManager.metadata.winner = 0; }
        }
        else
        {
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled()) { _gman.EveryplayManager.metadata.winner = _helmet1Hit ? 2 : 1; }        
        }
        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
        {
            _gman.EveryplayManager.metadata.blueStars = p1Score;
            _gman.EveryplayManager.metadata.redStars = p2Score;
        }
        
        // resultStatus is seen from player 1's side: a helmet 1 hit is a loss and a helmet 2 hit
        // is a win. At least one flag is always set here, so "undefined" is never passed on.
        string resultStatus = "undefined";

        if (_helmet1Hit && _helmet2Hit)
        {
            resultStatus = "tie";
        }
        else if (_helmet1Hit)
        {
            resultStatus = "lose";
        }
        else if (_helmet2Hit)
        {
            resultStatus = "win";
        }
        
        // playerWins is true only when a score has just reached winLimit. Sudden death on the
        // level is stopped after the round ends.
        EndRound(playerWins, resultStatus);        
        
        Level.StopSuddenDeath();
    }
    

    /// <summary>
    /// Runs before any hit flag can be cleared by car replacement, so replaced cars still count.
    /// cars[0] is counted as played on every call.
    /// </summary>
    private void UpdateStatistics()
    {
        Serializer.Statistics stats = PlayerDataManager.Instance.PlayerData.statistics;

        stats.IncreasePlayTimesToCar(cars[0].id);

        int otherCarId = cars[1].id;
        // A tie counts two smashed helmets. Car id 25 on cars[1] adds to UnicornsKilled when
        // helmet 2 is among those hit.
        if (_helmet1Hit && _helmet2Hit)
        {
            stats.HelmetSmashed += 2;
            if (otherCarId.Equals(25))
            {
                stats.UnicornsKilled++;
            }
        }
        else if (_helmet1Hit)
        {
            stats.HelmetSmashed++;
            // Against the AI, a lost round records a kill for cars[1]'s id through
            // AddKillToNemesis.
            if (MatchSettings.Instance.p2AIOn)
            {
                stats.AddKillToNemesis(cars[1].id);
            }
        }
        else if (_helmet2Hit)
        {
            stats.HelmetSmashed++;
            if (otherCarId.Equals(25))
            {
                stats.UnicornsKilled++;
            }
        }
    }

    /// <summary>
    /// Per-match statistics. With a human player 1 against the AI, plays and wins are counted, and
    /// a win with p2Score 0 (for example 5-0) is also a flawless victory. Two humans only count
    /// plays. The result then feeds the rate-us win streak and the game is saved.
    /// </summary>
    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        if (PlayerDataManager.Instance.PlayerData.statistics != null)
        {
            Serializer.Statistics st = PlayerDataManager.Instance.PlayerData.statistics;

            if (!MatchSettings.Instance.p1AIOn && MatchSettings.Instance.p2AIOn)
            {
                st.GamesPlayed1PScore++;
                if (p1Score > p2Score)
                {
                    st.GamesWon1PScore++;
                    if (p2Score == 0)
                    {
                        Debug.Log("flawless victory");
                        st.FlawlessVictories++;
                    }
                }
            }
            else if (!MatchSettings.Instance.p1AIOn && !MatchSettings.Instance.p2AIOn)
            {
                st.GamesPlayed2PScore++;
            }
        }

        _gman.HandleRateUsPopupWinstreak(p1Score > p2Score);

        PlayerDataManager.Instance.SaveGame();
    }

    /// <summary>
    /// Coin reward, each amount times GetRewardMultiplier. Against the AI, a p1Score of at least 5
    /// pays 25, and a loss pays max(2*p1Score, 2). Two-human games pay 5, and anything else pays 0.
    /// Example: losing 3-5 with multiplier 1 gives 6 coins, while losing 0-5 gives 2.
    /// </summary>
    protected override void EndGame()
    {
        int reward = 0;

		// Cleared first so that it is true only after an AI game in which player 1 reached 5.
		PlayerDataManager.Instance.wonClassic = false;
        if (MatchSettings.Instance.p2AIOn && p1Score >= 5)
        {   
            reward += 25 * _gman.GetRewardMultiplier();
			PlayerDataManager.Instance.wonClassic = true;
            Debug.Log("player won: "+PlayerDataManager.Instance.wonClassic);
        }
        else if (MatchSettings.Instance.p2AIOn && p2Score >= 5)
        {
            reward += Mathf.Max(p1Score * 2, 2)  * _gman.GetRewardMultiplier();
        }
        else if (!MatchSettings.Instance.p2AIOn)
        {
            reward += 5 * _gman.GetRewardMultiplier();
        }
        print("coins rewarded "+reward);
        // The reward is stored, credited, shown and saved before base.EndGame runs.
        PlayerDataManager.Instance.lastClassicReward = reward;
        PlayerDataManager.Instance.PlayerData.AddCoins(reward, CoinSinkOrSource.ClassicModeReward);
        _gman.PlayFlyingCoins(reward);
        PlayerDataManager.Instance.SaveGame();

        base.EndGame();
    }
}
