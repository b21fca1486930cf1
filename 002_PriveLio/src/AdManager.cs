/*
 * The ad manager's shared face: the ad types, the ad configuration and the static calls, which go
 * to the running manager (Context.AdManager, an AdManagerV3); with none running no ad is shown.
 */
using System;
using GoogleMobileAds.Api;
using PriveLio;
using PriveLio.Promotion;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public enum AdType
	{
		NONE,
		INTERSTITIAL,   // 전면광고
		BANNER,         // 빠뿟배너
		VIDEO           // 동영상광고
	}

	public static Configuration Config { get; protected set; }

	public static bool IsPossibleToShowInterstitial(string zone, bool isEnter)
	{
		return Context.AdManager != null && Context.AdManager.IsPossibleToShowInterstitial(zone, isEnter);
	}

	public static void ShowInterstitial(string zone, bool isEnter, Action<bool> onClose)
	{
		if (Context.AdManager != null)
			Context.AdManager.ShowInterstitial(zone, isEnter, onClose);
		else
			Platform.SafeCallback(onClose, false);
	}

	public static void SkipInterstitialOnce()
	{
		if (Context.AdManager != null)
			Context.AdManager.SkipInterstitialOnce();
	}

	public static void SkipInterstitial(float seconds)
	{
		if (Context.AdManager != null)
			Context.AdManager.SkipInterstitial(seconds);
	}

	public static int GetBannerHeightInPixel()
	{
		var ratio = NativeInterface.GetScreenDPI() / 160f;
		return NativeInterface.GetBannerHeightInPixel(AdSize.SmartBanner) + (int)ratio;
	}
}
