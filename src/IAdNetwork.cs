/*
 * Ad provider contract with two ad kinds, each with a readiness check and a show call taking
 * success, failure and closed callbacks.
 */
using System;

public interface IAdNetwork
{
    void Initialize();
    void Show(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback);
    bool IsAdReady();
    void SetGdprConsent(bool value);
    bool IsInterstitialReady();
    void ShowInterstitial(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback);
}
