using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches one replay video from Everyplay for a query built by ReplayVideoRequest.QueryString. A
/// found video fills Texture, Username, Title and VideoUrl and raises DoOnFetchComplete and
/// LoadComplete; a failed fetch raises LoadFailed. Everyplay's video service is not available in
/// this build, so every fetch fails. The answer comes on a later frame, never inside
/// FetchVideoWithFullQuery, so callers can register the fetch before hearing back.
/// </summary>
public class EveryplayVideoFetcher : MonoBehaviour
{
	public event Action DoOnFetchComplete;
	public event Action<EveryplayVideoFetcher> LoadComplete;
	public event Action<EveryplayVideoFetcher> LoadFailed;

	public Texture2D Texture { get; private set; }
	public string Username { get; private set; }
	public string Title { get; private set; }
	public string VideoUrl { get; private set; }

	/// <summary>
	/// worldRecord marks a query for a mission's world-record run.
	/// </summary>
	public void FetchVideoWithFullQuery(string query, bool worldRecord)
	{
		StartCoroutine(Fetch(query, worldRecord));
	}

	/// <summary>
	/// The Everyplay plugin here offers no video queries (it only plays URLs), so the fetch fails.
	/// </summary>
	private IEnumerator Fetch(string query, bool worldRecord)
	{
		yield return null;

		if (LoadFailed != null)
		{
			LoadFailed(this);
		}
	}
}
