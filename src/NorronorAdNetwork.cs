/*
 * Implements the ad network interface on the Mc.Ads library, using one rewarded-video placement
 * and one interstitial placement. Initialize registers this object as listener, then starts both
 * SDK setups; when both setup callbacks have arrived, both placements begin preloading. Failed
 * loads are retried up to a limit, and readiness checks restart preloading when nothing is loaded
 * or loading. Both Show methods store the caller's callbacks and placement id in shared fields,
 * which the listener methods invoke and then clear on dismissal.
 */
using System;
using Mc.Ads;
using UnityEngine;

public class NorronorAdNetwork : IAdNetwork, RewardedVideosListener, ConfiguratorListener, InterstitialsListener
{
    /// <summary>
    /// Rewarded ad unit id, passed to the setup call and used to create the rewarded placement.
    /// </summary>
    private const string mopubId = "YOUR_MOPUB_REWARDED_AD_UNIT_ID";
    private const string tapjoyId = "YOUR_TAPJOY_SDK_KEY";

    private const string interstitialId = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID";
    
    private RewardedVideosPlacement _videoPlacement;
    private InterstitialsPlacement _interstitialPlacement;
    
    /// <summary>
    /// Shared by Show and ShowInterstitial, so the most recent call wins. Both dismissal handlers
    /// clear all three callbacks.
    /// </summary>
    private Action _successCallback;
    private Action _failureCallback;
    private Action<string> _adClosedCallback;

    /// <summary>
    /// Handed back to the closed callback as its source label; it is not used to choose a
    /// placement.
    /// </summary>
    private string _placementId = string.Empty;

    private int reward;
    /// <summary>
    /// True from Preload() until OnRewardedVideoLoaded arrives. While this flag or _showingAd is
    /// set, IsAdReady does not start a new preload.
    /// </summary>
    private bool _preloading = false;
    private bool _showingAd = false;
    /// <summary>
    /// Counts consecutive failed loads and resets to 0 on success. With the limit of 3, a load
    /// fails and retries, fails and retries, then fails a third time with no retry. After that,
    /// each later PreloadAd call makes a single attempt.
    /// </summary>
    private int _failedAdLoadsInRow = 0;
    private int _failedAdLoadsLimit = 3;

    private bool _preLoadingInterstitial = false;
    private bool _showingInterstitial = false;
    /// <summary>
    /// Same counting and limit as the rewarded fields above, applied to interstitials.
    /// </summary>
    private int _failedIntersitialLoadsInRow = 0;
    private int _failedIntersitialLoadsLimit = 3;

    /// <summary>
    /// Each flag is set by its SDK's setup callback. Whichever callback arrives second starts both
    /// preloads.
    /// </summary>
    private bool _mopubInitialized = false;
    private bool _tapjoyInitialized = false;
    
    public NorronorAdNetwork()
    {
    }

    public void Initialize()
    {
        RewardedVideos.SetListener(this);
        Interstitials.SetListener(this);
        Configurator.SetListener(this);
        
        // Consent is applied from the stored data-collection setting before setup starts.
        Configurator.SetUserConsentGDPR(DataCollectionSettings.IsConsentGivenForDataCollection);
        Configurator.SetLoggingEnabled(true);
        Configurator.SetUserId(GetUserId());
        Configurator.SetupMoPub(mopubId);
        Configurator.SetupTapjoy(tapjoyId);
    }
    
    /// <summary>
    /// Returns false until the rewarded placement exists and reports ready. If no placement exists
    /// yet, this call creates one through PreloadAd.
    /// </summary>
    public bool IsAdReady()
    {
        if (_videoPlacement != null && _videoPlacement.IsReady())
        {
            return true;
        }

        // attempt to preload, this can happen if the previous load fails
        if (!_preloading && !_showingAd)
        {
            PreloadAd();
        }

        return false;
    }

    /// <summary>
    /// The caller must check IsAdReady first, because _videoPlacement stays null until the first
    /// PreloadAd call.
    /// </summary>
    public void Show(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback)
    {
        _successCallback = successCallback;
        _failureCallback = failureCallback;
        _adClosedCallback = adClosedCallback;
        _placementId = placementId;
        _showingAd = true;
        _videoPlacement.Show();
    }

    public void SetGdprConsent(bool value)
    {
        Mc.Ads.Configurator.SetUserConsentGDPR(value);
    }

    private void PreloadAd()
    {
        if (_videoPlacement == null)
        {
            // Created on the first preload and reused for every later ad.
            _videoPlacement = RewardedVideos.CreteMoPubPlacement(mopubId);
        }

        // Returns early while an ad is already loaded or loading, so extra calls from readiness
        // checks are harmless.
        if (_videoPlacement.IsReady() || _preloading)
        {
            Debug.Log("#McAds trying to preload a new ad while previous ad is loaded or loading");
            return;
        }
        
        Debug.Log("#McAds Calling preload()");
        _videoPlacement.Preload();
        _preloading = true;
    }

    private string GetUserId()
    {
        // Reuses a GUID saved in PlayerPrefs and generates and saves a new one when the stored
        // value is empty, so the user id stays the same across sessions.
        string userId = PlayerPrefs.GetString("DriveAheadNorronorUserID", string.Empty);
        if (string.IsNullOrEmpty(userId))
        {
            userId = Guid.NewGuid().ToString();
            PlayerPrefs.SetString("DriveAheadNorronorUserID", userId);
            Debug.Log("Generated norronor user id " + userId);
        }

        return userId;
    }
    
    public void OnMoPubInitialized()
    {
        _mopubInitialized = true;

        if (_tapjoyInitialized)
        {
            PreloadAd();
            PreloadInsterstitial();
        }
    }

    public void OnTapJoyInitialized(bool success)
    {
        _tapjoyInitialized = true;

        if (_mopubInitialized)
        {
            PreloadAd();
            PreloadInsterstitial();
        }
    }
    
    public void OnRewardedVideoLoaded(RewardedVideosPlacement placement, string providerName, bool success)
    {
        Debug.Log("#McAds RewardedVideosListener OnRewardedVideoLoaded. Success " + success);
        // Cleared before any retry, so the guard in PreloadAd does not reject the retry.
        _preloading = false;

        if (!success)
        {
            _failedAdLoadsInRow++;
            if (_failedAdLoadsInRow < _failedAdLoadsLimit)
            {
                // retry
                PreloadAd();
            }
        }
        else
        {
            _failedAdLoadsInRow = 0;
        }
    }

    public void OnRewardedVideoShown(RewardedVideosPlacement placement, string providerName, bool success)
    {
        Debug.Log("#McAds RewardedVideosListener OnRewardedVideoShown");
        // The closed callback runs on this "shown" notification, before the success check. On
        // failure, the failure callback runs after it.
        _adClosedCallback(_placementId);
        if (!success)
        {
            _failureCallback();
        }
    }

    public void OnRewardedVideoDismissed(RewardedVideosPlacement placement, string providerName)
    {
        Debug.Log("#McAds RewardedVideosListener OnRewardedVideoDismissed");

        // Clearing the flag lets readiness checks preload again. The callbacks are dropped before
        // the next ad is preloaded.
        _showingAd = false;
        
        ClearCallbacks();

        // preload the next ad
        PreloadAd();
    }

    public void OnRewardedVideoRewarded(RewardedVideosPlacement placement, string providerName, string currency, int amount)
    {
        Debug.Log("#McAds RewardedVideosListener OnRewardedVideoRewarded");
        // Success
        _successCallback();
    }

    private void ClearCallbacks()
    {
        _successCallback = null;
        _failureCallback = null;
        _adClosedCallback = null;
    }

    public bool IsInterstitialReady()
    {
        if (_interstitialPlacement != null && _interstitialPlacement.IsReady())
        {
            return true;
        }

        // attempt to preload, this can happen if the previous load fails
        if (!_preLoadingInterstitial && !_showingInterstitial)
        {
            // Only retried when nothing is loading or being shown, mirroring IsAdReady.
            PreloadInsterstitial();
        }

        return false;
    }

    private void PreloadInsterstitial()
    {
        if (_interstitialPlacement == null)
        {
            _interstitialPlacement = Interstitials.CreateMoPubPlacement(interstitialId);
        }

        // Same early return as PreloadAd, applied to the interstitial placement.
        if (_interstitialPlacement.IsReady() || _preLoadingInterstitial)
        {
            Debug.Log("#McAds trying to preload a new interstitial while previous interstitial is loaded or loading");
            return;
        }

        Debug.Log("#McAds Calling interstitial preload()");
        _interstitialPlacement.Preload();
        _preLoadingInterstitial = true;
    }

    /// <summary>
    /// Same precondition as Show: check IsInterstitialReady first, because the placement stays null
    /// until the first preload.
    /// </summary>
    public void ShowInterstitial(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback)
    {
        _successCallback = successCallback;
        _failureCallback = failureCallback;
        _adClosedCallback = adClosedCallback;
        _placementId = placementId;
        _showingInterstitial = true;
        _interstitialPlacement.Show();
    }

    public void OnInterstitialClicked(InterstitialsPlacement placement, string providerName)
    {
        Debug.Log("#McAds InterstitialsListener OnInterstitialClicked");
    }

    public void OnInterstitialDismissed(InterstitialsPlacement placement, string providerName)
    {
        Debug.Log("#McAds InterstitialsListener OnInterstitialDismissed");
        // Unlike rewarded ads, the closed callback for an interstitial runs on dismissal. After it
        // runs, the state is reset and the next interstitial is preloaded.
        _adClosedCallback(_placementId);
        _showingInterstitial = false;
        ClearCallbacks();

        // preload the next ad
        PreloadInsterstitial();
    }

    public void OnInterstitialLoaded(InterstitialsPlacement placement, string providerName, bool success)
    {
        Debug.Log("#McAds InterstitialsListener OnInterstitialLoaded. Status: " + success + " Provider: " + providerName + " Placement: " + placement);
        // Cleared before any retry, so the guard in PreloadInsterstitial does not reject the
        // retry.
        _preLoadingInterstitial = false;

        if (!success)
        {
            _failedIntersitialLoadsInRow++;
            if (_failedIntersitialLoadsInRow < _failedIntersitialLoadsLimit)
            {
                // retry
                PreloadInsterstitial();
            }
        }
        else
        {
            _failedIntersitialLoadsInRow = 0;
        }
    }

    public void OnInterstitialShown(InterstitialsPlacement placement, string providerName, bool success)
    {
        Debug.Log("#McAds InterstitialsListener OnInterstitialShown");
        // A successful show calls the success callback, which grants the caller's coin reward; the
        // closed callback waits for dismissal.
        if (!success)
        {
            _failureCallback();
        }
        else
        {
            _successCallback();
        }
    }
}
