// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api) with no network: every load
// succeeds at once (OnAdLoaded is raised inside LoadAd), and showing an ad is written to the console
// ("[Ads] ...") and raises the events a user watching it to the end would cause: OnAdOpening, then
// for a rewarded video OnAdStarted, OnAdCompleted and OnAdRewarded, then OnAdClosed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { Ads.Log("initialized " + appId); }
		/// <summary>
		/// Volume and muting are only logged here; the plug-in applies them to the sound of video
		/// ads.
		/// </summary>
		public static void SetApplicationVolume(float volume) { Ads.Log("volume " + volume); }
		public static void SetApplicationMuted(bool muted) { Ads.Log("muted " + muted); }
	}

	public class AdRequest
	{
		internal readonly Dictionary<string, string> extras;

		AdRequest(Dictionary<string, string> extras) { this.extras = extras; }

		public class Builder
		{
			readonly Dictionary<string, string> extras = new Dictionary<string, string>();

			public Builder AddExtra(string key, string value)
			{
				extras[key] = value;
				return this;
			}

			public AdRequest Build() { return new AdRequest(new Dictionary<string, string>(extras)); }
		}
	}

	// As in the plug-in, a smart banner has no fixed size: Width and Height are 0.
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize(0, 0);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public enum AdPosition { Top, Bottom }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	static class Ads
	{
		internal static void Log(string line) { UnityEngine.Debug.Log("[Ads] " + line); }

		internal static string Describe(AdRequest request)
		{
			return string.Join(",", request.extras.Select(e => e.Key + "=" + e.Value));
		}
	}

	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize size;
		readonly AdPosition position;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			size = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			Ads.Log("banner loaded " + adUnitId + " (" + Ads.Describe(request) + ")");
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show() { Ads.Log("banner shown " + adUnitId + " " + size.Width + "x" + size.Height + " at " + position); }
		public void Hide() { Ads.Log("banner hidden " + adUnitId); }
		public void Destroy() { Ads.Log("banner destroyed " + adUnitId); }
		/// <summary>
		/// Always null in this stub, as in the other ad types; in the plug-in it names the
		/// mediation adapter of the network that served the loaded ad.
		/// </summary>
		public string MediationAdapterClassName() { return null; }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Ads.Log("interstitial loaded " + adUnitId + " (" + Ads.Describe(request) + ")");
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Ads.Log("interstitial shown " + adUnitId);
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { loaded = false; }
		public string MediationAdapterClassName() { return null; }
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		string adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		public event EventHandler<EventArgs> OnAdCompleted;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			Ads.Log("rewarded video loaded " + adUnitId + " (" + Ads.Describe(request) + ")");
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return adUnitId != null; }

		public void Show()
		{
			if (adUnitId == null) return;
			Ads.Log("rewarded video shown " + adUnitId);
			adUnitId = null;
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			if (OnAdCompleted != null) OnAdCompleted(this, EventArgs.Empty);
			// The reward is fixed here, unlike the plug-in, which passes the type and amount set
			// for the ad unit.
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public string MediationAdapterClassName() { return null; }
	}
}
