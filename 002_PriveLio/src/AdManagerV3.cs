/*
 * Keeps ordered lists of banner, interstitial and rewarded-video ads built from the
 * configuration's order entries, keeps them loaded with polling coroutines, and decides when a
 * full-screen ad may show. Awake builds the lists and starts video loading. Run starts the
 * interstitial and banner loops, and Stop ends them. Show requests pass the IsPossibleTo... checks
 * and take the first loaded ad in list order. That ad is marked current while on screen, and its
 * close updates the impression count and last display time that later interval checks read.
 * OnPrevShow, OnShown and OnClosed let other components react around each display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

 
using GoogleMobileAds.Api;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Promotion;

/// <summary>
/// Ad manager v3.
/// </summary>
public class AdManagerV3 : AdManager {
	/// <summary>
	/// AdMob app ID passed to MobileAds.Initialize in Awake, so it must be set before Awake runs.
	/// </summary>
	public string admobID;

	/// <summary>
	/// Raised just before a video or interstitial is shown, after the availability checks pass; for
	/// interstitials it fires before the zone's Delay starts counting.
	/// </summary>
	public event Action <AdType> OnPrevShow;   
	/// <summary>
	/// Raised from the interstitial's shown callback only; the video path in ShowVideoAd doesn't
	/// raise it.
	/// </summary>
	public event Action <AdType> OnShown;
	/// <summary>
	/// Raised last in each close callback, after the caller's onClose and the count, time and
	/// current-marker updates.
	/// </summary>
	public event Action <AdType> OnClosed;

	public bool Running { get; private set; }  
	public Video CurrentVideo { get; private set; } 
	public Banner CurrentBanner { get; private set; }
	public Interstitial CurrentInterstitial { get; private set; } 
	/// <summary>
	/// Falls back to the first entry in config order when nothing is showing, so callers can get an
	/// instance that isn't loaded; null only when the list is empty.
	/// </summary>
	public Interstitial InterstitialInst { get { return CurrentInterstitial ?? (interstitialOrderList.Count > 0 ? interstitialOrderList[0] : null); } }
	public Banner BannerInst { get { return CurrentBanner ?? (bannerOrderList.Count > 0 ? bannerOrderList[0] : null); } }
	public Video VideoInst { get { return CurrentVideo ?? (videoOrderList.Count > 0 ? videoOrderList[0] : null); } }
	public bool VideoAdShown { get; set; }
 
	/// <summary>
	/// Shared by every instance; scales each zone's Interval in IsTimeToShow, so 2 doubles the
	/// required gap and 0 lets any positive elapsed time pass.
	/// </summary>
	static float intervalMultiplier = 1;

	public static float IntervalMultiplier
	{
		get
		{
			return intervalMultiplier;
		}
		set
		{
			Debugger.Log("AdManager.IntervalMultiplier = " + value);
			intervalMultiplier = value;
		}
	}

	public int ImpressionCount  
	{ 
		get
		{
			return impressionCount;
		}
		private set
		{
			Debugger.Log("AdManagerV3.ImpressionCount : " + value);
			impressionCount = value;
		}
	}
	/// <summary>
	/// Incremented once per closed interstitial or video.
	/// </summary>
	int impressionCount = 0;
	float LastDisplayTime
	{
		get
		{
			return lastDisplayTime;
		}
		set
		{
			Debugger.Log("AdManagerV3.LastDisplayTime : " + value);
			lastDisplayTime = value;
		}
	}
	/// <summary>
	/// Starts at -1000 so the first interval check passes: with a 60 s interval at t=5, 5 - (-1000)
	/// = 1005 &gt; 60.
	/// </summary>
	float lastDisplayTime = -1000;

	/// <summary>
	/// Seconds between the end of one banner round and the start of the next in CoRefreshBanner.
	/// </summary>
	const float BANNER_REFRESH_INTERVAL = 45;

	/// <summary>
	/// True while CoShowBanner walks the banner list; keeps CoRefreshBanner from starting another
	/// round.
	/// </summary>
	bool bannerReloading = false;

	/// <summary>
	/// realtimeSinceStartup value before which IsTimeToShow refuses interstitials; written by
	/// SkipInterstitial.
	/// </summary>
	float timeOfEndSkip = 0;
	/// <summary>
	/// Read by the next IsTimeToShow call, which clears it and returns false once.
	/// </summary>
	bool skipOnce = false;

	List<Banner> bannerOrderList;
	List<Interstitial> interstitialOrderList;
	List<Video> videoOrderList;

	/// <summary>
	/// True between an interstitial or video being marked current and its close callback or the 180
	/// s reset in SetCurrentInstanceNull.
	/// </summary>
	bool HasDisplayedFullScreen 
	{ 
		get
		{
			return CurrentInterstitial != null || CurrentVideo != null ;
		}
	}



	/// <summary>
	/// Registers itself in Context before the config check, so other components can reach it even
	/// when the configuration is missing. On a null config it returns before SDK initialization and
	/// list building, leaving the three lists empty.
	/// </summary>
	void Awake () {
		Context.AdManager = this;

		bannerOrderList = new List<Banner>();
		interstitialOrderList = new List<Interstitial>();
		videoOrderList = new List<Video>();

		Config = Configuration.GetConfig();
		if(Config == null) {
			Debugger.Assert(false, "AdManager.Awake configuration is null" );
			return;
		}

		GoogleMobileAds.Api.MobileAds.Initialize(admobID);

		CreateOrderList();

		// Video loading starts here, independent of Run, so rewarded videos load even if Run is
		// never called.
		StartCoroutine("CoRefreshVideoOrder");
	}

	/// <summary>
	/// Builds the three lists in Config.order order, which is the priority every later lookup
	/// walks. Entries whose primaryKey is empty or "none" in any case are skipped, and a null from
	/// Create drops the entry. Only videos are initialized here; banners are initialized on each
	/// round in CoShowBanner.
	/// </summary>
	void CreateOrderList() {
		foreach(var order in Config.order) 
		{
			if( order.primaryKey.Equals( "none", StringComparison.OrdinalIgnoreCase) 
				|| order.primaryKey == string.Empty ) continue;
			switch(order.adType) 
			{
				case AdType.BANNER:
				{
					var banner = Banner.Create(order.adNetwork, order.primaryKey, true);
					if (banner != null) {
						bannerOrderList.Add(banner);
					}
					break;
				}
				case AdType.INTERSTITIAL:
				{
					var interstitial = Interstitial.Create(order.adNetwork, order.primaryKey); 
					if(interstitial != null) {
						interstitialOrderList.Add(interstitial);
					} 
					break;
				}
				case AdType.VIDEO: 
				{
					var video = Video.Create(order.adNetwork, order.primaryKey);
					if(video != null) {
						video.Initialize();
						videoOrderList.Add(video);
					} 
					break;
				} 
			} // end of switch
		} // end of foreach
	} // end of CreateOrderList

	 
	/// <summary>
	/// Refuses to start when Profile.IsBigMouth is true or when already running. The banner loop
	/// starts only if at least one banner was configured, while the interstitial loop starts
	/// regardless.
	/// </summary>
	public void Run()
	{
		Debugger.Log("AdManager.Run");
		if(PriveLio.Profile.IsBigMouth)
		{
			Debugger.Log("AdManager.Run - Stop because user is BigMouth.");
			return;
		}

		if(Running)
		{
			Debugger.Log("AdManager.Run Already Running!!");
			return;
		}

		Running = true;
		Debugger.Assert(Config != null, "AdManager.Run configuration is null");

		if(bannerOrderList != null && bannerOrderList.Count > 0)
			StartCoroutine("CoRefreshBanner");

		StartCoroutine("CoRefreshInterstitial");
	}
	 

	/// <summary>
	/// Stops both loops by name and destroys the banner on screen; CoRefreshVideoOrder keeps
	/// running because it isn't stopped here.
	/// </summary>
	public void Stop()
	{
		Debugger.Log("AdManager.Stop");
		if(!Running)
		{
			Debugger.LogWarning("AdManager.Stop AdManager is not running..");
			return;
		}

		StopCoroutine("CoRefreshInterstitial");
        StopCoroutine("CoRefreshBanner");
		if( CurrentBanner != null ) {
			CurrentBanner.Destroy();
			CurrentBanner = null;
		}
		Running = false;
	}

	public void SetAdsMuted(bool muted) {
		MobileAds.SetApplicationVolume(muted ? 0 : 1);
		MobileAds.SetApplicationMuted(muted);
	}
	
	// only for video
	IEnumerator CoRefreshVideoOrder()
	{
		// Runs for the component's lifetime. The loop breaks after its first item whether or not
		// that item was loadable, so only the first video in config order is loaded; it polls
		// again every 0.5 s.
		while(true)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable) {
					yield return new WaitForSeconds(10);
			}
			
			foreach(var video in videoOrderList) {
				
				if(video.IsLoadable) {
					video.Load(null);
				}
				break;
			}

			yield return new WaitForSeconds(.5f);
		}
	}

	// Interstitial refresh
	IEnumerator CoRefreshInterstitial()
	{
		// Running is re-checked after each wait, so the loop ends on the pass after Stop clears
		// it.
		while(Running)  {
			
			// 인터넷 상태가 나쁘지는 않은지 검사한다. 나쁠경우 10초 후에 재 시도한다.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
					yield return new WaitForSeconds(10);
			}
			else {
				
				// As in the video loop, the break limits this loop to the first interstitial in
				// config order.
				foreach(var interstitial in interstitialOrderList) {
					
					if(interstitial.IsLoadable) {
						interstitial.Load();
					}
					break;
				}
				
				yield return new WaitForSeconds(.5f);
				
			}
		}

	} // end CoRefreshInterstitial

	// Banner refresh
	IEnumerator CoRefreshBanner()
	{
		Debugger.Log("AdManager.CoRefreshBanner");
		// -1000 makes the first round start on the first frame.
		float lastBannerRefreshTime = -1000;
		while( Running ) {
			// Waits a frame while an interstitial is current, a round is in progress, or under 45
			// s have passed since the last round ended. Example: a round finishing at t=100 lets
			// the next start only after t=145.
			if( CurrentInterstitial != null || bannerReloading || ( Time.realtimeSinceStartup - lastBannerRefreshTime < BANNER_REFRESH_INTERVAL ) ) {
				yield return null;
			}
			else {
				yield return StartCoroutine( CoShowBanner() );
				lastBannerRefreshTime = Time.realtimeSinceStartup;
			}
		}
	}	

	/// <summary>
	/// Tries banners in config order, waiting for each load callback before moving on. The first
	/// success hides the previous banner, shows the new one and ends the walk. If every load fails,
	/// the old banner stays on screen and the next attempt waits for the 45 s interval.
	/// </summary>
	IEnumerator CoShowBanner()
	{
		Banner pickBanner = null;
		bool isStopped = false;
		bannerReloading = true;
		foreach(var banner in bannerOrderList)
		{
			banner.Initialize();
			// Cleared by the callback on success or failure; the loop below yields one frame at a
			// time until then, so the next banner isn't tried before this one reports.
			bool loading = true;

			banner.Load((success)=>{
					loading = false;
					pickBanner = banner;
					Debugger.Log("AdManager.CoShowBanner :" + pickBanner.AdType + " result : " + (success ? "loaded" : "fail"));

					if(success)  
					{
						Debugger.Log("AdManager.CoShowBanner success");
						if(CurrentBanner != null) {
							CurrentBanner.Hide(); 
						}
						pickBanner.Show();
						CurrentBanner = pickBanner;
						bannerReloading = false;
						isStopped = true;
					}
				});
						
			while(loading) yield return null;
			if(isStopped) yield break;
		}
		bannerReloading = false;
	}

	/// <param name="seconds">Seconds.</param>
	public void SkipInterstitial(float seconds = 20)
	{
		Debugger.Log("AdManager.SkipInterstitial : " + seconds);
		timeOfEndSkip = Time.realtimeSinceStartup + seconds;
	}

	public void SkipInterstitialOnce()
	{
		skipOnce = true;
	}

	/// <summary>
	/// Needs only that no video is current and that any video in the list is loaded; unlike the
	/// interstitial check it ignores Running, zones and intervals.
	/// </summary>
	public bool IsPossibleToShowVideo() {
		Debugger.Assert(Config != null, "AdManager.IsPossibleToShowVideo configuration is null");
		if(Config == null) { return false; }
		if(CurrentVideo != null) {
			Debugger.LogWarning("AdManager.IsPossibleToShowVideo - CurrentVideo is not null : " + CurrentVideo);
			return false;
		}


		foreach(var video in videoOrderList) {
			if(video.IsLoaded) { 
				return true; 
			} 
		}
		return false;
	} // end of IsPossibleToShowVideo


	/// <summary>
	/// Requires Running, no current interstitial, zone timing from IsTimeToShow, and any loaded
	/// interstitial. IsTimeToShow runs before the loaded check, so a pending SkipInterstitialOnce
	/// is consumed even when nothing is loaded.
	/// </summary>
	public bool IsPossibleToShowInterstitial(string zone, bool isEnter) {
		if(!Running) {
			Debugger.LogWarning("AdManager.IsPossibleToShowInterstitial Running is false");
			return false; 
		}
		
		Debugger.Assert(Config != null, "AdManager.IsPossibleToShowInterstitial configuration is null");
		if(Config == null) { return false; }

		if(CurrentInterstitial != null) {
			Debugger.LogWarning("AdManager.IsPossibleToShowInterstitial - CurrentInterstitial is not null : " + CurrentInterstitial);
			return false;
		}
		if(!IsTimeToShow(zone, isEnter)) { return false; }

		foreach(var interstitial in interstitialOrderList) {
			if(interstitial.IsLoaded) { 
				return true;
			} 
		}
		return false;
	} // end of IsPossibleToShowInterstitial

	/// <summary>
	/// Defers the result through TaskManager to the next frame so the caller receives it after its
	/// own call returns; a null callback is skipped.
	/// </summary>
	private void CallbackNextFrame(Action<bool> callback, bool param) {
		if(callback != null) {
			TaskManager.DoNextFrame(() => {
				callback(param);
			});
		}
	} // end of CallbackNextFrame
	/// <summary>
	/// delay after app running.
	/// </summary>
	public bool IsTimeToShow(string zoneName, bool isEnter) {

		// Checks run in order: skip window, one-time skip, zone lookup by name and enter flag,
		// then interval. No matching zone means false.
		if(timeOfEndSkip >  Time.realtimeSinceStartup) return false;
		if(skipOnce) { skipOnce = false; return false; }

		var zone = Config.GetZoneByCondition(zoneName, isEnter);
		if(zone == null) {
			return false;
		}

		// Example: Interval 60, multiplier 1.5, last close at t=100. The check passes only after
		// t=190, and at t=150 the log reports 40 seconds left.
		bool isIntervalPassed = Time.realtimeSinceStartup - LastDisplayTime > zone.Interval * intervalMultiplier;
		if(!isIntervalPassed)
		{
			var waitSeconds = zone.Interval * intervalMultiplier + LastDisplayTime- Time.realtimeSinceStartup;
			Debugger.Log( "AdManager.IsIntervalPassed fail. " + zoneName +" Wait for more " + waitSeconds +" seconds" );
			return false;
		}

		return true;
	} // end of IsTimeToShow


	/// <summary>
	/// Returns the first loaded ad of the type in config order, cast with as, so a T that doesn't
	/// match that type's class yields null. Unknown types assert and return null.
	/// </summary>
	public T GetLoadedOrderByType<T>(AdType adType) where T : class{
		switch(adType) {
			case AdType.BANNER: {				
				foreach(var banner in bannerOrderList) {
					if(banner.IsLoaded) {
						return banner as T;
					}
				}
				break;
			}
			case AdType.INTERSTITIAL: {
				foreach(var interstitial in interstitialOrderList) {
					if(interstitial.IsLoaded) {
						return interstitial as T;
					}
				}
				break;	
			}
			case AdType.VIDEO: {
				foreach(var video in videoOrderList) {
					if(video.IsLoaded) {
						return video as T;
					}
				}
				break;
			}
			default: {
				Debugger.Assert(false, "AdManager.GetLoadedOrderByType type is unknown.");
				break;
			}
		}
		return null;
	}


	/// <summary> 보상형 동영상 </summary>
	public void ShowVideo(string zone, Action<bool> onClose = null, int level = 0) {
		// Each refusal reports false through onClose on the next frame rather than synchronously.
		if(CurrentVideo != null) {
			CallbackNextFrame(onClose, false);
			Debugger.Log("AdManager.ShowVideo CurrentVideo is not null");
			return;
		}
		if(!IsPossibleToShowVideo()) {
			CallbackNextFrame(onClose, false);
			return;
		}
		
		// OnPrevShow fires only for attempts that passed the checks and go on to ShowVideoAd.
		Platform.SafeCallback(OnPrevShow, AdType.VIDEO);
		ShowVideoAd(zone, onClose, level);
	}
	
	public void ShowInterstitial(string zone, bool isEnter, Action<bool> onClose = null)
	{
		if(CurrentInterstitial != null) {
			Debugger.Log("AdManager.ShowInterstitial CurrentInterstitial is not null");
			CallbackNextFrame(onClose, false);
			return;
		}
		if(!IsPossibleToShowInterstitial(zone, isEnter)) {
			CallbackNextFrame(onClose, false);
			return;
		}

		// Looked up again for its Delay; IsPossibleToShowInterstitial already confirmed a zone
		// exists for these arguments.
		var interstitialZone = Config.GetZoneByCondition(zone, isEnter);
		Platform.SafeCallback(OnPrevShow, AdType.INTERSTITIAL);
		// The ad is picked again when the delay ends, so if it stopped being loaded in the
		// meantime, onClose receives false.
		TaskManager.DoSecondsAfter(() => {
			ShowInterstitialAd(zone, onClose);
		}, interstitialZone.Delay);
	} // end of ShowInterstitial

	/// <summary>
	/// Clears both current markers if no close callback arrives within 180 s, so the show checks
	/// and the banner loop stop blocking. Close callbacks stop it by name.
	/// </summary>
	IEnumerator SetCurrentInstanceNull() {
		yield return new WaitForSeconds(180);
		CurrentInterstitial = null;
		CurrentVideo = null;
	}


	void ShowInterstitialAd(string zone, Action<bool> innerOnClose)
	{
		var interstitial = GetLoadedOrderByType<Interstitial>(AdType.INTERSTITIAL);
		if(interstitial == null) {
			Debugger.Log("AdManager.ShowInterstitialAd order was not loaded.");
			TaskManager.DoNextFrame(() => {
				innerOnClose.SafeCallback(false);
			});
			return; // admob's video is avaliable but actually can't show
		}
		// Marked current before Show, so other requests and the banner loop see a full-screen ad
		// in progress.
		CurrentInterstitial = interstitial;
		StartCoroutine("SetCurrentInstanceNull");

		interstitial.Show( zone, () => {
			Platform.SafeCallback(OnShown, interstitial.AdType);
		}, (success) => {
			StopCoroutine("SetCurrentInstanceNull");

			// The caller's callback runs before the count, time and current marker change, so code
			// inside it still sees this interstitial as current.
			innerOnClose.SafeCallback(success);
			ImpressionCount++;
			// Set on close rather than on show, so zone intervals are measured from when the ad
			// was dismissed.
			LastDisplayTime = Time.realtimeSinceStartup;
			CurrentInterstitial = null;
			Platform.SafeCallback(OnClosed, interstitial.AdType);
		});
	}
	void ShowVideoAd(string zone, Action<bool> innerOnClose, int level = 0)
	{
		var video = GetLoadedOrderByType<Video>(AdType.VIDEO);
		if(video == null) {
			Debugger.Log("AdManager.ShowVideoAd order was not loaded.");
			TaskManager.DoNextFrame(() => {
				innerOnClose.SafeCallback(false);
			});
			return; // admob's video is avaliable but actually can't show
		}

		float displayTime = Time.realtimeSinceStartup;
		CurrentVideo = video;
		StartCoroutine("SetCurrentInstanceNull");
		// Close handling matches the interstitial path; its LastDisplayTime is the same field
		// IsTimeToShow reads, so a video also delays the next interstitial.
		video.Show( zone, (success) => {
			StopCoroutine("SetCurrentInstanceNull");

			innerOnClose.SafeCallback(success);
			ImpressionCount++;
			LastDisplayTime = Time.realtimeSinceStartup;
			CurrentVideo = null;
			Platform.SafeCallback(OnClosed, video.AdType);
			
		});
	} // end of ShowVideoAd
	
	void OnApplicationPause(bool pause)
	{
		Debug.Log("AdManagerV3.OnApplicationPause: " + pause);	
	}

}
