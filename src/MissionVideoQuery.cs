/*
 * Builds a replay-video query for a mission and passes it to the EveryplayVideoFetcher on the same
 * GameObject; when that fetcher reports LoadComplete, the listed components are enabled. The
 * handler is attached in OnEnable and detached in OnDisable, so a fetch that finishes while this
 * component is disabled enables nothing.
 */
using System;
using UnityEngine;

public class MissionVideoQuery : MonoBehaviour
{
	public MonoBehaviour[] componentsToActivate;

	public AnimationCurve viralityRatio;

	public int testMission;

	private EveryplayVideoFetcher _fetcher;

	private void Start()
	{
	}

	private void OnEnable()
	{
		if (_fetcher == null)
		{
			_fetcher = GetComponent<EveryplayVideoFetcher>();
		}
		_fetcher.LoadComplete += LoadComplete;
	}

	private void OnDisable()
	{
		if (_fetcher != null)
		{
			_fetcher.LoadComplete -= LoadComplete;
		}
	}

	public void GetVideoForMission(Serializer.Mission mission)
	{
		if (mission == null)
		{
			return;
		}
		ReplayVideoRequest replayVideoRequest = new ReplayVideoRequest();
		replayVideoRequest.limit = 20;
		replayVideoRequest.missionId = mission.id;
		bool usesPopularitySort = mission.id >= 20000;
		float fastestRunsChance = 0.5f;
		// Time-based missions with playerToWinByTime 2 get, half the time, the three fastest
		// completed runs: ascending gameTime, filtered to gameTime above 0.
		if (mission.roundSettingsOverride != null && mission.roundSettingsOverride.winByTime && mission.roundSettingsOverride.playerToWinByTime == 2 && UnityEngine.Random.Range(0f, 1f) < fastestRunsChance)
		{
			replayVideoRequest.sortElement = ReplayVideoRequest.SortElement.Custom;
			replayVideoRequest.customSortElement = "metadata.gameTime";
			replayVideoRequest.sortAscending = true;
			replayVideoRequest.limit = 3;
			replayVideoRequest.filters = "\"metadata.missionCompleted\":\"true\",\"metadata.gameTime\":{\"gt\":\"0\"}";
		}
		else if (usesPopularitySort)
		{
			DateTime serverOrDeviceTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			// Example: at 18:00 midnight is 21600 s away, so dayLeftRatio is 0.25 and the curve is
			// read at 0.75, the share of the day already elapsed.
			DateTime value = serverOrDeviceTime.Date.AddDays(1.0);
			TimeSpan timeSpan = value - serverOrDeviceTime;
			// Whole seconds left until midnight.
			long secondsToMidnight = timeSpan.Ticks / TimeSpan.TicksPerSecond;
			long secondsPerDay = 86400L;
			float dayLeftRatio = (float)secondsToMidnight / (float)secondsPerDay;
			float popularityChance = viralityRatio.Evaluate(1f - dayLeftRatio);
			// The same chance is rolled twice: with 0.6, views sorting has 0.36, likes 0.24 and
			// newest-first 0.4.
			if (UnityEngine.Random.Range(0f, 1f) < popularityChance)
			{
				if (UnityEngine.Random.Range(0f, 1f) < popularityChance)
				{
					replayVideoRequest.sortElement = ReplayVideoRequest.SortElement.Views;
				}
				else
				{
					replayVideoRequest.sortElement = ReplayVideoRequest.SortElement.Likes;
				}
			}
			else
			{
				replayVideoRequest.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
			}
		}
		else
		{
			replayVideoRequest.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
		}
		// The request is built even when IsEveryplayEnabled reports false, but it is only sent
		// when that check passes.
		if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
		{
			GetVideoForRequest(replayVideoRequest);
		}
	}

	public void GetVideoForRequest(ReplayVideoRequest request)
	{
		_fetcher.FetchVideoWithFullQuery(request.QueryString(), false);
	}

	private void LoadComplete(EveryplayVideoFetcher fetcher)
	{
		if (componentsToActivate != null)
		{
			MonoBehaviour[] array = componentsToActivate;
			foreach (MonoBehaviour monoBehaviour in array)
			{
				monoBehaviour.enabled = true;
			}
		}
	}
}
