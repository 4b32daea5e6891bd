/*
 * Drives a watch-ad-for-tickets button. Refresh disables it and checks again every two seconds
 * while there is no connection or no ad is loaded. Otherwise it compares the stored next-ad time
 * with server or device time. SetEnabled either shows the ticket reward or starts a countdown that
 * refreshes each minute and turns the button back on when the time arrives. Clicking pushes the
 * next-ad time forward before the ad is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Utils;

public class TicketAd : MonoBehaviour
{
    [SerializeField] private string adPlacementId = "RaidBossGetTicketsForAd";
    [SerializeField] private Text _adTimerText;
    [SerializeField] private GameObject _glow;
    [SerializeField] private GameObject _infoText;

    private SoundButton _adButton;
    private Coroutine TimerLoop;

    private void OnEnable()
    {
        _adButton = GetComponent<SoundButton>();
        Refresh();
    }

    public void Refresh()
    {
        bool isAdReady = SingletonBase<GameManager>.Instance.HasInternetConnection() && SingletonBase<AdsHelper>.Instance.IsAdReady();

        if (isAdReady == false)
        {
            _adButton.interactable = false;

            _infoText.SetActive(true);
            _adTimerText.text = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarTicketsFromAd.ToString();

            _glow.SetActive(false);

            // Each CheckAdStatus run calls Refresh again, so polling continues every two seconds
            // until an ad is ready.
            StartCoroutine(CheckAdStatus());
        }
        else
        {
            // Strict comparison: if the stored time equals now, the button stays locked and the
            // countdown starts.
            bool adReady = (SingletonBase<PlayerDataManager>.Instance.GetEventAdAvailableTime() < SingletonBase<GameManager>.Instance.GetServerOrDeviceTime());
            SetEnabled(adReady);
        }
    }

    private IEnumerator CheckAdStatus()
    {
        yield return new WaitForSeconds(2);
        Refresh();
    }

    private void SetEnabled(bool nextAdTimeReached)
    {
        _adButton.interactable = nextAdTimeReached;
        _glow.SetActive(nextAdTimeReached);
        _infoText.SetActive(nextAdTimeReached);

        if (nextAdTimeReached)
        {
            _adTimerText.text = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarTicketsFromAd.ToString();
        }
        else
        {
            DateTime targetTime = SingletonBase<PlayerDataManager>.Instance.GetEventAdAvailableTime();
            TimerLoop = StartCoroutine(UpdateTimer(targetTime));
        }
    }

    public void OnClickWatchAd()
    {
        // The wait starts when the button is clicked, before the ad is requested.
        SingletonBase<PlayerDataManager>.Instance.IncreaseEventAdAvailableTime(SingletonBase<RemoteSettingsManager>.Instance.EventCalendarHoursBetweenAds);

        SetEnabled(false);

        SingletonBase<AdsHelper>.Instance.ShowTicketAd(SingletonBase<RemoteSettingsManager>.Instance.EventCalendarTicketsFromAd, adPlacementId);
    }

    /// <summary>
    /// Shows the ad under a fixed placement name instead of the serialized adPlacementId.
    /// </summary>
    private void ShowRequestedAd()
    {
        int eventCalendarTicketsFromAd = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarTicketsFromAd;
        // Ticket ad
        string placementName = "EventCalendarTicketsFromAd";
        SingletonBase<AdsHelper>.Instance.ShowTicketAd(eventCalendarTicketsFromAd, placementName);
    }

    private IEnumerator UpdateTimer(DateTime targetTime)
    {
        while (true)
        {
            DateTime nowTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            TimeSpan timeUntilEvent = targetTime - nowTime;

            if (timeUntilEvent > TimeSpan.Zero)
            {
                _adTimerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimerShort(nowTime, targetTime);
            }
            else
            {
                SetEnabled(true);
                yield break;
            }

            // Real-time seconds, so the countdown ignores Time.timeScale and updates once a
            // minute.
            yield return new WaitForSecondsRealtime(60);
        }
    }
}
