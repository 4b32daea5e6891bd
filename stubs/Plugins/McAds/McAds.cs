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

	/// <summary>An ad unit: Preload answers Loaded(success) at a later frame, success when MoPub is initialised (a load
	/// already under way answers once); Show answers Shown, then what the kind of ad adds, then Dismissed, a frame apart.
	/// The ad is used up either way; without a loaded ad Shown is false.</summary>
	public abstract class AdPlacement
	{
		protected const string Provider = "MoPub";
		protected readonly string m_AdUnitId;
		bool m_Loading, m_Loaded, m_Showing;

		internal AdPlacement(string adUnitId) { m_AdUnitId = adUnitId; }

		internal abstract void Loaded(bool success);
		internal abstract void Shown(bool success);
		/// <summary>What comes between Shown and Dismissed after a loaded ad was shown.</summary>
		internal virtual void Watched() { }
		internal abstract void Dismissed();

		public bool IsReady() { return m_Loaded && !m_Showing; }

		public void Preload()
		{
			if (m_Loading) return;
			m_Loading = true;
			Configurator.Log("preloading " + this);
			Engine.NextFrame(() =>
			{
				m_Loading = false;
				m_Loaded = Configurator.MoPubInitialized;
				Loaded(m_Loaded);
			});
		}

		public void Show()
		{
			if (m_Showing) { Configurator.Log(this + " is already showing"); return; }
			bool ready = m_Loaded;
			m_Loaded = false;
			m_Showing = true;
			Configurator.Log("showing " + this + (ready ? "" : " (not loaded)"));
			Engine.NextFrame(() =>
			{
				Shown(ready);
				Engine.NextFrame(() =>
				{
					if (ready) Watched();
					Engine.NextFrame(() =>
					{
						m_Showing = false;
						Dismissed();
					});
				});
			});
		}
	}

	/// <summary>A rewarded-video ad unit: Shown, Rewarded, Dismissed.</summary>
	public class RewardedVideosPlacement : AdPlacement
	{
		/// <summary>The reward the ad unit grants (configured on the network's side in the real service).</summary>
		const string Currency = "reward";
		const int Amount = 1;

		internal RewardedVideosPlacement(string adUnitId) : base(adUnitId) { }

		internal override void Loaded(bool success) { RewardedVideos.s_Listener?.OnRewardedVideoLoaded(this, Provider, success); }
		internal override void Shown(bool success) { RewardedVideos.s_Listener?.OnRewardedVideoShown(this, Provider, success); }
		internal override void Watched() { RewardedVideos.s_Listener?.OnRewardedVideoRewarded(this, Provider, Currency, Amount); }
		internal override void Dismissed() { RewardedVideos.s_Listener?.OnRewardedVideoDismissed(this, Provider); }

		public override string ToString() { return "rewarded video " + m_AdUnitId; }
	}

	/// <summary>An interstitial ad unit: Shown, Dismissed.</summary>
	public class InterstitialsPlacement : AdPlacement
	{
		internal InterstitialsPlacement(string adUnitId) : base(adUnitId) { }

		internal override void Loaded(bool success) { Interstitials.s_Listener?.OnInterstitialLoaded(this, Provider, success); }
		internal override void Shown(bool success) { Interstitials.s_Listener?.OnInterstitialShown(this, Provider, success); }
		internal override void Dismissed() { Interstitials.s_Listener?.OnInterstitialDismissed(this, Provider); }

		public override string ToString() { return "interstitial " + m_AdUnitId; }
	}
}
