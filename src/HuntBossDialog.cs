/*
 * Shows a countdown to a given time, redrawn every 60 real seconds from the server or device
 * clock. Once that time is reached the loop ends and the last text stays on screen. Each SetTimer
 * call starts another independent loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HuntBossDialog : MonoBehaviour
{
    [SerializeField] private Text _timerText = null;

    public void SetTimer(DateTime targetTime)
    {
        StartCoroutine(UpdateTimer(targetTime));
    }
    private IEnumerator UpdateTimer(DateTime targetTime)
    {
        while (true)
        {

            var now = GameManager.Instance.GetServerOrDeviceTime();

            TimeSpan timeUntilEvent = targetTime - now;

            if (timeUntilEvent > TimeSpan.Zero)
            {
                _timerText.text = "" + LocalizationManager.Instance.GetLocalizedTimer(now, targetTime);
            }
            else
            {
                break;
            }

            yield return new WaitForSecondsRealtime(60);
        }
    }
}
