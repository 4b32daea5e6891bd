/*
 * Keeps the attached Button clickable only while the game reports an internet connection and an ad
 * ready. It polls every three seconds from enable until disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdButton : MonoBehaviour
{
    private Button adButton;
    private IEnumerator adStatusCoroutine;

    private void OnEnable()
    {
        adButton = GetComponent<Button>();
        Debug.Log("Watch ad button start from: " + gameObject.name, null);
        // The coroutine instance is kept so that OnDisable stops this exact instance. Each enable
        // starts a fresh one.
        adStatusCoroutine = CheckAdStatus();
        StartCoroutine(adStatusCoroutine);
    }

    private void OnDisable()
    {
        StopCoroutine(adStatusCoroutine);
    }

    private IEnumerator CheckAdStatus()
    {
        while (true)
        {
            var adsEnabled = GameManager.Instance.HasInternetConnection() && AdsHelper.Instance.IsAdReady();
            Debug.Log("Watch ad button checkAdStatus from: " + gameObject.name + ". AdsEnabled: " + adsEnabled, null);
            if (!adsEnabled)
            {
                adButton.interactable = false;
            }
            else
            {
                adButton.interactable = true;
            }

            // A change in connection or ad state can show up to three seconds late. WaitForSeconds
            // uses scaled time, so polling pauses while Time.timeScale is 0.
            yield return new WaitForSeconds(3f);
        }
    }
}
