/*
 * Shows the daily challenge popup during a match and keeps it up to date. Start opens it only for
 * AI matches that have no mission and are not raid boss mode. RefreshContent switches between an
 * in-progress view (description, coin prize, status/requirement progress) and a completed view
 * that counts down to the next challenge. The countdown runs in a once-per-second coroutine on
 * unscaled time. When the deadline passes, the countdown asks GameManager to update the challenge
 * and then refreshes the view. ShowCompleted is a separate path that shows the finished challenge
 * for 4.5 seconds and then hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Utils;

public class DailyChallengeUI : MonoBehaviour {
	public Animator popUpAnimator;
	/// <summary>
	/// Hash of the animator bool "show", computed once in Awake so SetBool skips the string lookup
	/// on every call.
	/// </summary>
	private int _showParam;

	public Text progressText;
	public LocalizedLabel challengeTitleText;
	public LocalizedLabel challengeNameText;
	public LocalizedLabel challengeDescriptionText;
	public Text prizeText;
	public GameObject prizeImage;

	public GameObject extraPopup;

	public float timeToShow = 2f;
	
	/// <summary>
	/// Starts true and is cleared by HidePopup, which makes repeated hides no-ops; while false, the
	/// countdown stops writing to the description label.
	/// </summary>
	bool _dailyChallengeUIVisible = true;

	void Awake() {
		_showParam = Animator.StringToHash("show");
		if (extraPopup != null) {
			extraPopup.SetActive(false);
		}
	}

	void Start () {
		GameManager _gman = GameManager.Instance;

		if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && _gman.CurrentDailyChallenge != null && _gman.selectedGameMode != Utils.GameMode.RaidBoss) {
			ShowDailyChallengePopUp();
		}

	}

	public void ShowDailyChallengePopUp () {
		GameManager _gman = GameManager.Instance;
		// Completion means status has reached requirement, e.g. 3 of 3 counts as complete, and so
		// does 4 of 3.
		RefreshContent(_gman.CurrentDailyChallenge.status >= _gman.CurrentDailyChallenge.requirement);
		popUpAnimator.SetBool(_showParam, true);
	}

	void RefreshContent (bool challengeCompleted) {
		if (!challengeCompleted) {
			challengeTitleText.SetKey("daily_challenge");

			if (GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null) {
				// Each replace string is a localization key, so it is translated before being
				// passed as an argument to the description key.
				string[] replaces = new string[GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length];
				for (int i = 0; i < GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length; ++i) {
					var key = GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings[i];
					replaces[i] = LocalizationManager.Instance.GetString(key);
				}

				challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey, replaces);
			}
			else {
				challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey);
			}
			
			// When the player's openHelmetIds contain 999, the displayed prize is twice
			// CoinRewardAmount.
			if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(999))
			{
				prizeText.text = (GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount() * 2).ToString();
			}
			else
			{
				prizeText.text = GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
			}
			
			prizeText.gameObject.SetActive(true);
			prizeImage.SetActive(true);

			// Shows raw counts, e.g. status 2 with requirement 5 reads "2/5".
			progressText.text = GameManager.Instance.CurrentDailyChallenge.status + "/" + GameManager.Instance.CurrentDailyChallenge.requirement;
			progressText.gameObject.SetActive(true);
		} else {
			challengeTitleText.SetKey("daily_challenge_complete");

			prizeText.gameObject.SetActive(false);
			prizeImage.SetActive(false);

			progressText.gameObject.SetActive(false);

			// Sets the label right away so it does not stay blank for the first second before the
			// coroutine's next tick.
			SetTimerLabel();
			StartCoroutine(UpdateTimeField());
		}
	}

	public void ShowCompleted () {
		challengeTitleText.SetKey("daily_challenge_complete");
		if (GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null) {
			challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey, GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings);
		}
		else {
			challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey);
		}
		
		prizeText.text = GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
		prizeText.gameObject.SetActive(true);
		prizeImage.SetActive(true);

		// Shows the requirement on both sides, e.g. "5/5", whatever the stored status is.
		progressText.text = GameManager.Instance.CurrentDailyChallenge.requirement + "/" + GameManager.Instance.CurrentDailyChallenge.requirement;
		progressText.gameObject.SetActive(true);

		popUpAnimator.SetBool(_showParam, true);
		StartCoroutine(HideMissionPopUp(4.5F));
	}
	
	
	
	public void ShowPopup() {
		_dailyChallengeUIVisible = true;
		GameManager _gman = GameManager.Instance;
		RefreshContent(_gman.CurrentDailyChallenge.status >= _gman.CurrentDailyChallenge.requirement);
		popUpAnimator.SetBool(_showParam, true);
	}
	
	public void HidePopup() {
		if (!_dailyChallengeUIVisible) {
			return;
		}
		
		_dailyChallengeUIVisible = false;
		GameManager _gman = GameManager.Instance;

		// The animator is reset only under the same conditions Start uses to show the popup,
		// except that raid boss mode is not checked here.
		if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && _gman.CurrentDailyChallenge != null) {
			popUpAnimator.SetBool(_showParam, false);
		}
		
		if (extraPopup != null) {
			SimplePopup extra = extraPopup.GetComponent<SimplePopup>();
			extra.ClosePopup();
		}
	}
	
	/// <summary>
	/// Counts unscaled frame time, so the delay still runs out while the game is paused with
	/// timeScale zero.
	/// </summary>
	private IEnumerator HideMissionPopUp(float delay){
		float timeElapsed = 0;
		while (timeElapsed < delay) {
			timeElapsed += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		popUpAnimator.SetBool(_showParam, false);
	}
	

	IEnumerator UpdateTimeField () {
		// Loops for as long as the coroutine runs; Unity stops it when this object is disabled or
		// destroyed.
		while (true) {
			SetTimerLabel();
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(1));
		}
	}

	void SetTimerLabel() {
		// Prefers server time, so the countdown depends less on the device clock.
		DateTime currTime = GameManager.Instance.GetServerOrDeviceTime();

		TimeSpan challengeTime;

		if (DateTime.Compare(GameManager.Instance.CurrentDailyChallenge.deadline, currTime) < 0) {
			challengeTime = TimeSpan.Zero;

			GameManager _gman = GameManager.Instance;
			// Once the deadline has passed, the challenge is updated and the view rebuilt from its
			// new status.
			_gman.UpdateDailyChallenge(false);
			RefreshContent(_gman.CurrentDailyChallenge.status >= _gman.CurrentDailyChallenge.requirement);
		} else {
			challengeTime = GameManager.Instance.CurrentDailyChallenge.deadline - currTime;

			if (_dailyChallengeUIVisible) {
				// The remaining span is turned into a DateTime, so only its time-of-day part is
				// shown; for example, 5h 3m 7s left shows as "05:03:07".
				string timeStr = new DateTime(challengeTime.Ticks).ToString("HH:mm:ss");
				string timerString = LocalizationManager.Instance.GetFormattedString("new_daily_challenge_in", timeStr);
				challengeDescriptionText.gameObject.GetComponent<Text>().text = timerString;
			}
		}
	}
}
