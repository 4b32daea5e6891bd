/*
 * Shows a localized label followed by either a live countdown or a fixed end-time text. In
 * countdown mode, Awake reads the starter pack start time from player data. A coroutine then
 * recomputes the remaining time every second as STARTER_PACK_DURATION minus the time elapsed since
 * that start. "Now" comes from GameManager and is converted with networkTimeToPst.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class IAPOfferTimeCounter : MonoBehaviour
{
    public TimeSpan countdownTime = new TimeSpan(48, 0, 0);
    public string static_end_time;
    public Text CounterText;

    public string Counter_Text_Key = "offer_ends_in";

    private string _localizedCounterText = string.Empty;
    public bool useCountDown = true;


    private void Awake ()
    {
        _localizedCounterText = LocalizationManager.Instance.GetString(Counter_Text_Key);

        // When useCountDown is false, static_end_time chooses between label-plus-end-time and the
        // label alone.
        if (useCountDown)
        {
            _time = PlayerDataManager.Instance.PlayerData.StarterPackStartTime;
            
            StartCoroutine(UpdateTimeField());
        }
        else if(!static_end_time.Equals(String.Empty))
        {
            String bt_text = _localizedCounterText + " " + static_end_time;
            CounterText.text = bt_text;
        }
        else
        {
            CounterText.text = _localizedCounterText;
        }
    }

    private void OnEnable ()
    {
        if (useCountDown)
        {
            // On first activation Awake and then OnEnable both start the loop. Stopping here keeps
            // only one running, and it restarts after re-enabling because Unity stops coroutines
            // on disable.
            StopAllCoroutines();
            StartCoroutine(UpdateTimeField());
        }
    }

    /// <summary>
    /// The offer's start time, set only in Awake in countdown mode.
    /// </summary>
    private DateTime _time;

    private IEnumerator UpdateTimeField()
    {
        while (true)
        {
            DateTime timeNow = GameManager.Instance.GetServerOrDeviceTime();

            DateTime adjustedTimeNow = TimeManager.networkTimeToPst(timeNow);
            // Example: a 48h duration with 47h30m elapsed leaves 30 minutes, shown as
            // 00:00:30:00!.
            TimeSpan timeUntilInvalid = Utils.GlobalConstants.STARTER_PACK_DURATION - adjustedTimeNow.Subtract(_time);

            // The loop ends once the time is negative, leaving the last text on screen.
            if (timeUntilInvalid.Ticks < 0)
            {
                //should never happen anymore since the counter is set dynamically, but wont break the app, so keeping it anyway
                Debug.Log("Negative time. Returning");
                yield break;
            }

            string textPart = _localizedCounterText;

            string formatedTime =  FormatTimePart(timeUntilInvalid);

            CounterText.text = textPart + " " + formatedTime;

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Example: 1 day 2h 3m 4s becomes "01:02:03:04!". Days above 99 print more than two digits.
    /// </summary>
    private string FormatTimePart(TimeSpan timeLeft)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append(string.Format("{0:D2}", timeLeft.Days));
        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Hours));
        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Minutes));
        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Seconds));
        sb.Append("!");

        return sb.ToString();
    }
}
