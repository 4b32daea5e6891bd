/*
 * Shows a timed coin-multiplier offer. Show sets the prize to the last classic reward times 2, or
 * times 3 for the first classic win of the day, and starts a countdown taken from remote settings.
 * Update counts down in unscaled time. Timing out and Close both bump and save the interstitial
 * counter when an ad is ready, then run the close action and hide. Collect shows a rewarded ad for
 * coinPrize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverOffer : MonoBehaviour
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _durationLabel;

	[SerializeField]
	private Text _prizeLabel;

	private float _timer;
	private Action _closeAction;

	private int coinPrize;

	void Update()
	{
		if(_timer > 0)
		{
			_timer -= Time.unscaledDeltaTime;
			var currentTime = GameManager.Instance.GetServerOrDeviceTime();
			// The label shows truncated whole seconds, so 2.7 remaining shows "2".
			_durationLabel.text = ((int)_timer).ToString();
		}
		else
		{
			if (SingletonBase<AdsHelper>.Instance.IsAdReady()) {
				SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}

			InvokeCloseAction();
			gameObject.SetActive(false);
		}
	}

	public void Show(Action closeAction)
	{
		int multiplier = 2;
		// The first-win date is recorded as soon as the offer is shown. A lastClassicReward of 40
		// gives 120 here, or 80 otherwise.
		if(SingletonBase<PlayerDataManager>.Instance.CanBeFirstClassicWinOfDay()) {
			SingletonBase<PlayerDataManager>.Instance.SetFirstClassicWinDate();
			multiplier = 3;
		}

		coinPrize = SingletonBase<PlayerDataManager>.Instance.lastClassicReward * multiplier;
		_title.text = LocalizationManager.Instance.GetFormattedString("x_times_reward", new string[] { multiplier.ToString() });

		_closeAction = closeAction;
		_timer = SingletonBase<RemoteSettingsManager>.Instance.GameOverOfferViewTime;
		_prizeLabel.text = coinPrize.ToString();
		gameObject.SetActive(true);

		GetComponentInChildren<SmoothPositionAnimation>().Play();
	}

	public void OnClickClose()
	{
		if (SingletonBase<AdsHelper>.Instance.IsAdReady()) {
			SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
		}

		InvokeCloseAction();
		gameObject.SetActive(false);
	}

	public void OnClickCollectPrize()
	{
		ShowAd();
		InvokeCloseAction();
		gameObject.SetActive(false);
	}

	private void ShowAd()
	{
		AdsHelper adsHelper = SingletonBase<AdsHelper>.Instance;
		adsHelper.ShowRewardedAd(Utils.AdRewardType.Coins, "GameOverOffer", coinPrize);
	}

	private void InvokeCloseAction()
	{
		if(_closeAction != null)
			_closeAction();
	}
}
