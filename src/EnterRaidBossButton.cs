/*
 * Each time the button is enabled, decides whether the raid boss event can be entered and shows a
 * countdown. The button starts non-interactable, and players below level 2 or without internet
 * only get a message. Otherwise it waits for remote settings, checks the current time against the
 * event's start and end dates, and switches the button and its linked objects. It then starts a
 * timer toward whichever date comes next. The state is judged once per enable; the timer only
 * updates text.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnterRaidBossButton : MonoBehaviour
{

    [SerializeField] GameObject[] _objectsToDisableOutsideEvent;
    [SerializeField] Text _timerText = null;
    [SerializeField] Text _titleText = null;
    [SerializeField] TimeSpan _timer;
    [SerializeField] GameObject _disabled;

    SoundButton _btn;
    
    void OnEnable()
    {
        StartCoroutine(enableCoroutine());
    }

    IEnumerator enableCoroutine()
    {
        _btn = GetComponent<SoundButton>();
        _btn.interactable = false;

        if (GameManager.Instance.PlayerLevel < 2)
        {
            _titleText.text = LocalizationManager.Instance.GetFormattedString("opens_at_level_x", "" + 2);
            _timerText.enabled = false;
            yield break;
        }
        
        _titleText.text = LocalizationManager.Instance.GetString("boss_hunt");

        if (!GameManager.Instance.HasInternetConnection())
        {
            _titleText.text = LocalizationManager.Instance.GetString("boss_hunt");
            _timerText.enabled = false;
            _timerText.text = LocalizationManager.Instance.GetString("no_internet");
            yield break;
        }

        // Forces a remote settings refresh every 2 seconds until they load. Disabling the object
        // stops this coroutine, and OnEnable starts it again.
        while (!RemoteSettingsManager.Instance.RemoteSettingsLoaded)
        {
            RemoteSettings.ForceUpdate();
            yield return new WaitForSeconds(2);
        }

        // Debug builds take the time from GameManager.today instead of the server or device clock.
        DateTime now = (Debug.isDebugBuild ? GameManager.Instance.today : GameManager.Instance.GetServerOrDeviceTime());
        // The window includes the start instant and excludes the end instant.
        bool raidBossEventActive = (RemoteSettingsManager.Instance.RemoteSettingsLoaded && now >= RemoteSettingsManager.Instance.RaidBossStartDate && now < RemoteSettingsManager.Instance.RaidBossEndDate);
        setButtonActive(raidBossEventActive);
        if (!raidBossEventActive)
        {    
            // Before the event, the countdown shows only while the start is under 10 days away;
            // during the event, the end must be under 99 days away.
            StartCoroutine(UpdateTimer(RemoteSettingsManager.Instance.RaidBossStartDate, new TimeSpan(10, 0, 0, 0), LocalizationManager.Instance.GetString("starts_in")));
        }
        else
        {
            StartCoroutine(UpdateTimer(RemoteSettingsManager.Instance.RaidBossEndDate, new TimeSpan(99, 0, 0, 0), LocalizationManager.Instance.GetString("ends_in")));
        }
    }

    private void setButtonActive(bool value)
    {
        for (int i = 0; i < _objectsToDisableOutsideEvent.Length; i++)
        {
            _objectsToDisableOutsideEvent[i].SetActive(value);
        }
        _disabled.SetActive(!value);
        _btn.interactable = value;
    }

    /// <summary>
    /// Redraws every 60 real seconds. The loop ends and hides the text once the target has passed
    /// or is at least maxTimer away.
    /// </summary>
    private IEnumerator UpdateTimer(DateTime targetTime, TimeSpan maxTimer, string description)
    {
        _timerText.enabled = false;
        while (true)
        {
            DateTime now = (Debug.isDebugBuild ? GameManager.Instance.today : GameManager.Instance.GetServerOrDeviceTime());

            TimeSpan timeUntilEvent = targetTime - now;

            if (timeUntilEvent > TimeSpan.Zero && timeUntilEvent < maxTimer)
            {
                _timerText.enabled = true;
                _timerText.text = description + "\n" + LocalizationManager.Instance.GetLocalizedTimer(now, targetTime);
            }
            else
            {
                _timerText.enabled = false;
                break;
            }

            yield return new WaitForSecondsRealtime(60);
        }
    }
}
