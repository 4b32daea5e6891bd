/*
 * Shows the ticket count and manages the rewarded-ad button that grants tickets. Refresh runs on
 * every TicketsChanged event while enabled. Without internet or a ready ad, the button is disabled
 * and Refresh retries after 2 seconds. While the ad cooldown runs, a countdown to
 * ticketAdAvailableTime is shown and the button is re-enabled when it ends. Watching an ad pushes
 * the cooldown forward before the ad is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaidTicketIndicator : MonoBehaviour
{
    [SerializeField]
    private Text _ticketCountText;

    [SerializeField]
    private Text _adText;

    [SerializeField]
    private Button _adButton;

    [SerializeField]
    private Text _adTimerText;

    private void OnEnable()
    {
        PlayerDataManager.TicketsChanged += OnTicketsChanged;
    }

    private void OnDisable()
    {
        PlayerDataManager.TicketsChanged -= OnTicketsChanged;
    }

    private void OnTicketsChanged(int amount)
    {
        Debug.Log("Ticket amount changed");
        Refresh();
    }

    public void Refresh()
    {
        _ticketCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency.ToString();

        int ticketRewardForAd = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossAdTicketReward;

        // Both conditions must hold: internet must be reachable and an ad must be loaded.
        bool hasConnection = SingletonBase<GameManager>.Instance.HasInternetConnection() && SingletonBase<AdsHelper>.Instance.IsAdReady();

        if (!hasConnection)
        {
            _adTimerText.text = ticketRewardForAd + "";
            _adButton.interactable = false;
            // CheckAdStatus calls Refresh again, which schedules another check while no ad is
            // ready. This forms a repeating 2-second poll that uses scaled time.
            StartCoroutine(CheckAdStatus());
            return;
        }

        // An ad time still in the future means the cooldown is running, so the button stays off
        // and the countdown starts.
        if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime > SingletonBase<GameManager>.Instance.GetServerOrDeviceTime())
        {
            _adButton.interactable = false;
            StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime));
        }
        else
        {
            _adButton.interactable = true;
            _adTimerText.text = ticketRewardForAd + "";
        }
    }

    private IEnumerator CheckAdStatus()
    {
        yield return new WaitForSeconds(2f);
        Refresh();
    }

    public void OnClickMoreTickets()
    {
        // Forwards to the parent menu's purchase popup only when that menu is active. Otherwise
        // the click does nothing.
        RaidBossMenu raidBossMenu = GetComponentInParent<RaidBossMenu>();
        if (raidBossMenu != null && raidBossMenu.gameObject.activeInHierarchy)
        {
            raidBossMenu.ShowEventCurrencyPopup();
        }
    }

    public void OnClickWatchAd()
    {
        Debug.Log("Watch ticket ad");

        _adButton.interactable = false;

        // The cooldown is advanced and the countdown started before the ad is shown, so the button
        // stays off whatever the ad's outcome.
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.IncreaseTicketAdAvailableTime();
        StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime));

        int ticketRewardForAd = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossAdTicketReward;
        SingletonBase<AdsHelper>.Instance.ShowTicketAd(ticketRewardForAd, "RaidBossGetTicketsForAd");
    }

    /// <summary>
    /// Updates every 60 real seconds. When time runs out, it enables the button and clears the
    /// text; the reward number returns on the next Refresh.
    /// </summary>
    private IEnumerator UpdateTimer(DateTime targetTime)
    {
        while (true)
        {
            var now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

            TimeSpan timeUntilEvent = targetTime - now;

            if (timeUntilEvent > TimeSpan.Zero)
            {
                _adTimerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimerShort(now, targetTime);
            }
            else
            {
                //refresh button, remove timer, enable button
                _adButton.interactable = true;
                _adTimerText.text = string.Empty;

                yield break;
            }

            yield return new WaitForSecondsRealtime(60f);
        }
    }
}
