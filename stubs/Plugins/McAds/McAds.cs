// Stand-in for Mc.Ads (ad mediation): SDK setup, rewarded-video and interstitial placements that load and show at later frames; no ad is shown.
using UnityEngine;

namespace Mc.Ads
{
	public interface ConfiguratorListener
	{
		void OnMoPubInitialized();
		void OnTapJoyInitialized(bool success);
	}

	public interface RewardedVideosListener
	{
		void OnRewardedVideoLoaded(RewardedVideosPlacement placement, string providerName, bool success);
		void OnRewardedVideoShown(RewardedVideosPlacement placement, string providerName, bool success);
		void OnRewardedVideoDismissed(RewardedVideosPlacement placement, string providerName);
		void OnRewardedVideoRewarded(RewardedVideosPlacement placement, string providerName, string currency, int amount);
	}

	public interface InterstitialsListener
	{
		void OnInterstitialLoaded(InterstitialsPlacement placement, string providerName, bool success);
		void OnInterstitialShown(InterstitialsPlacement placement, string providerName, bool success);
		void OnInterstitialClicked(InterstitialsPlacement placement, string providerName);
		void OnInterstitialDismissed(InterstitialsPlacement placement, string providerName);
	}

	/// <summary>Sets the networks up; each setup answers its listener callback at a later frame.</summary>
	public static class Configurator
	{
		static ConfiguratorListener s_Listener;
		static bool s_LoggingEnabled;
		static bool s_MoPubSetUp, s_TapjoySetUp;

		/// <summary>True once MoPub was set up with an ad unit id: placements load only then.</summary>
		internal static bool MoPubInitialized { get; private set; }

		internal static void Log(string message) { if (s_LoggingEnabled) Debug.Log("[Mc.Ads] " + message); }

		public static void SetListener(ConfiguratorListener listener) { s_Listener = listener; }
		public static void SetUserConsentGDPR(bool consent) { Log("GDPR consent " + consent); }
		public static void SetLoggingEnabled(bool enabled) { s_LoggingEnabled = enabled; }
		public static void SetUserId(string userId) { Log("user id " + userId); }

		/// <summary>Initialises MoPub; OnMoPubInitialized follows at a later frame, again on a repeated setup (a new app session in the same process).</summary>
		public static void SetupMoPub(string adUnitId)
		{
			Log(s_MoPubSetUp ? "MoPub already set up" : "setting up MoPub");
			s_MoPubSetUp = true;
			Engine.NextFrame(() =>
			{
				MoPubInitialized = !string.IsNullOrEmpty(adUnitId);
				Log("MoPub initialized: " + MoPubInitialized);
				s_Listener?.OnMoPubInitialized();
			});
		}

		/// <summary>Initialises Tapjoy; OnTapJoyInitialized(success) follows at a later frame, again on a repeated setup.</summary>
		public static void SetupTapjoy(string sdkKey)
		{
			Log(s_TapjoySetUp ? "Tapjoy already set up" : "setting up Tapjoy");
			s_TapjoySetUp = true;
			Engine.NextFrame(() =>
			{
				bool success = !string.IsNullOrEmpty(sdkKey);
				Log("Tapjoy initialized: " + success);
				s_Listener?.OnTapJoyInitialized(success);
			});
		}
	}

	public static class RewardedVideos
	{
		internal static RewardedVideosListener s_Listener;
		public static void SetListener(RewardedVideosListener listener) { s_Listener = listener; }
		public static RewardedVideosPlacement CreteMoPubPlacement(string adUnitId) { return new RewardedVideosPlacement(adUnitId); }
	}

	public static class Interstitials
	{
		internal static InterstitialsListener s_Listener;
		public static void SetListener(InterstitialsListener listener) { s_Listener = listener; }
		public static InterstitialsPlacement CreateMoPubPlacement(string adUnitId) { return new InterstitialsPlacement(adUnitId); }
	}

	/// <summary>A rewarded-video ad unit: Preload → Loaded; Show → Shown, Rewarded, Dismissed (each at a later frame).</summary>
	public class RewardedVideosPlacement
	{
		const string Provider = "MoPub";
		readonly string m_AdUnitId;
		bool m_Loading, m_Loaded, m_Showing;
		/// <summary>The reward the ad unit grants (configured on the network's side in the real service).</summary>
		readonly string m_Currency = "reward";
		readonly int m_Amount = 1;

		internal RewardedVideosPlacement(string adUnitId) { m_AdUnitId = adUnitId; }

		public bool IsReady() { return m_Loaded && !m_Showing; }

		/// <summary>Loads an ad: Loaded(success) at a later frame, success when MoPub is initialised (a load already under way answers once).</summary>
		public void Preload()
		{
			if (m_Loading) return;
			m_Loading = true;
			Configurator.Log("preloading " + this);
			Engine.NextFrame(() =>
			{
				m_Loading = false;
				m_Loaded = Configurator.MoPubInitialized;
				RewardedVideos.s_Listener?.OnRewardedVideoLoaded(this, Provider, m_Loaded);
			});
		}

		/// <summary>Shows the loaded ad: Shown(true), Rewarded, Dismissed; without a loaded ad Shown(false), Dismissed. The ad is used up either way.</summary>
		public void Show()
		{
			if (m_Showing) { Configurator.Log(this + " is already showing"); return; }
			bool ready = m_Loaded;
			m_Loaded = false;
			m_Showing = true;
			Configurator.Log("showing " + this + (ready ? "" : " (not loaded)"));
			Engine.NextFrame(() =>
			{
				RewardedVideos.s_Listener?.OnRewardedVideoShown(this, Provider, ready);
				Engine.NextFrame(() =>
				{
					if (ready) RewardedVideos.s_Listener?.OnRewardedVideoRewarded(this, Provider, m_Currency, m_Amount);
					Engine.NextFrame(() =>
					{
						m_Showing = false;
						RewardedVideos.s_Listener?.OnRewardedVideoDismissed(this, Provider);
					});
				});
			});
		}

		public override string ToString() { return "rewarded video " + m_AdUnitId; }
	}

	/// <summary>An interstitial ad unit: Preload → Loaded; Show → Shown, Dismissed (each at a later frame).</summary>
	public class InterstitialsPlacement
	{
		const string Provider = "MoPub";
		readonly string m_AdUnitId;
		bool m_Loading, m_Loaded, m_Showing;

		internal InterstitialsPlacement(string adUnitId) { m_AdUnitId = adUnitId; }

		public bool IsReady() { return m_Loaded && !m_Showing; }

		/// <summary>Loads an ad: Loaded(success) at a later frame, success when MoPub is initialised (a load already under way answers once).</summary>
		public void Preload()
		{
			if (m_Loading) return;
			m_Loading = true;
			Configurator.Log("preloading " + this);
			Engine.NextFrame(() =>
			{
				m_Loading = false;
				m_Loaded = Configurator.MoPubInitialized;
				Interstitials.s_Listener?.OnInterstitialLoaded(this, Provider, m_Loaded);
			});
		}

		/// <summary>Shows the loaded ad: Shown(true) then Dismissed; without a loaded ad Shown(false) then Dismissed. The ad is used up either way.</summary>
		public void Show()
		{
			if (m_Showing) { Configurator.Log(this + " is already showing"); return; }
			bool ready = m_Loaded;
			m_Loaded = false;
			m_Showing = true;
			Configurator.Log("showing " + this + (ready ? "" : " (not loaded)"));
			Engine.NextFrame(() =>
			{
				Interstitials.s_Listener?.OnInterstitialShown(this, Provider, ready);
				Engine.NextFrame(() =>
				{
					m_Showing = false;
					Interstitials.s_Listener?.OnInterstitialDismissed(this, Provider);
				});
			});
		}

		public override string ToString() { return "interstitial " + m_AdUnitId; }
	}
}
