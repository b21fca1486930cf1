/*
 * Shows an AdMob interstitial when the app returns from background, separately from AdManagerV3's
 * ad lists. Initialize stores the key and adds the component, Awake builds the ad object from that
 * key, and Start begins a loading loop unless Profile.IsBigMouth is set. On resume,
 * OnApplicationPause shows the ad unless AdManagerV3 has just announced a full-screen ad through
 * OnPrevShow; in that case it opens a 30 s skip instead. Each resume ad ends with
 * AdManagerV3.SkipInterstitial(120), keeping the two managers from showing back to back.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;
 
using Debugger = PriveLio.Diagnostics.Debugger;
using Profile = PriveLio.Profile;
using PriveLio;
using PriveLio.Promotion;

public class ResumeAdManager : MonoBehaviour {
    /// <summary>
    /// Static because Initialize must set it before AddComponent runs Awake, which reads it.
    /// </summary>
    static string admobKey = string.Empty;
	public static void Initialize(GameObject director, string adKey)
	{
		admobKey = adKey;
		director.AddComponent<ResumeAdManager>();
	}

	/// <summary>
	/// Stops the loading loop before destroying the component.
	/// </summary>
	public static void DeInitialize(GameObject director)
	{
		var instance = director.GetComponent<ResumeAdManager>();
		if(instance != null) 
		{
			instance.Stop();
			Debugger.Log("ResumeAdManager RemoveComponent");
			GameObject.Destroy(instance);
		}
	}
		     
	public bool Running { get; private set;}

	AdMobInterstitialImpl admob ;

    float LastDisplayTime
    {
        get
        {
            return lastDisplayTime;
        }
        set
        {
            Debugger.Log("ResumeAdManager.LastDisplayTime : " + value);
            lastDisplayTime = value;
        }
    }
    /// <summary>
    /// -1000 lets the first resume pass the 30 s interval in IsPossibleToShow.
    /// </summary>
    float lastDisplayTime = -1000;

	float timeOfEndSkip = 0;
	float sinceOfRun = 0;
	/// <summary>
	/// Set by AdManagerV3's OnPrevShow; the next resume consumes it and opens a 30 s skip instead
	/// of showing.
	/// </summary>
	bool adManagerShow = false;
    bool isProcessingAd = false;
    /// <summary>
    /// True from the shown callback until the close callback or the 5 s timeout; IsPossibleToShow
    /// refuses while it is set.
    /// </summary>
    public bool IsProcessingAd  
    {
        get
        {
            return isProcessingAd;
        }
        set
        {
            Debugger.Log("ResumeAdManager.IsProcessingAd : " + value);
            isProcessingAd = value;
        } 
    }
    /// <summary>
    /// Set after a failed load to pause loading attempts for 30 s.
    /// </summary>
    bool loadFailed = false;
	/// <summary>
	/// Context.AdManager must already be set, as AdManagerV3.Awake does, before this component is
	/// enabled.
	/// </summary>
	void OnEnable()
	{
		Context.AdManager.OnPrevShow += PrevShowCallbackAdManagerInterstitial;
	}

	void OnDisable()
	{
		Context.AdManager.OnPrevShow -= PrevShowCallbackAdManagerInterstitial;
	}





	void Awake()
	{
		admob = new AdMobInterstitialImpl (admobKey);
	}


	/// <summary>
	/// On first run the resume ad is held back for 180 s. The skip and start time are set before
	/// the IsBigMouth check, but the loading loop starts only after it.
	/// </summary>
	void Start () {
		Debugger.Log("ResumeAdManager.Run");
		if(Context.BMPlatform.isFirstRun)
		{
			SkipResumeAd(180);
		}
        sinceOfRun = Time.realtimeSinceStartup;
		if(Profile.IsBigMouth)
		{
			Debugger.Log("ResumeAdManager.Run - Stop because user is BigMouth.");
			return;
		}

		if(Running)
		{
			Debugger.Log("ResumeAdManager.Run - Already Running!!");
			return;
		}

		Running = true;
		StartCoroutine("CoRefreshConfig");
	}



	void OnApplicationPause(bool pause)
	{
		Debugger.Log( "ResumeAdManager.OnApplicationPause OnApplicationPause: " + pause);
		if(!pause) 
		{
			Debugger.Log( "ResumeAdManger.OnApplicationPause after if check");
		 	// The resume ad is attempted only when Context.BMPlatform.recoverPoint is null.
		 	if(!adManagerShow)
				{
					if(Context.BMPlatform.recoverPoint == null)
					{
                        Debugger.Log("ResumeAdManager.OnApplicationPause before ShowResumeAd, recoverPoint : " + Context.BMPlatform.recoverPoint);
                        ShowResumeAd();
					}
				}
			else
			{
				Debugger.Log("ResumeAdManager.OnApplicationPause before SkipResumeAd");
				SkipResumeAd(30); 
				adManagerShow = false;
			}
		}
	}
	public void Stop() 
	{
		Debugger.Log("ResumeAdManager.Stop");
		if(!Running)
		{
			Debugger.Log("ResumeAdManager.Stop ResumeAdManager is not running..");
			return;
		}

		StopCoroutine("CoRefreshConfig");
		Running = false;
	}	

	/// <summary>
	/// Returns whether the shown callback ran during the Show call itself. The 5 s timeout is armed
	/// only in that case, because it depends on showRes being true when Show returns.
	/// </summary>
	public bool ShowResumeAd(Action<bool> onClose = null)
	{
        // Only a current AdManagerV3 interstitial blocks here; a current video is logged but
        // doesn't stop the attempt.
        if (Context.AdManager.CurrentInterstitial != null  )
        {
            Debugger.Log("ResumeAdManager.ShowResumeAd Other Ad Instance is not null Intersitial : " + !(Context.AdManager.CurrentInterstitial == null) + " Video : " + !(Context.AdManager.CurrentVideo == null));
            return false;
        }

        bool onCloseCalled = false;
		bool showRes = false;
		
		if(IsPossibleToShow())
		{
			if(Scene.CurrentScene() != null) 
			{
				Scene.Lock(Context.BMPlatform.appDisplayName);
			}


            admob.Show("resume", () => {
                Debug.Log("ResumeAdManager shownCallback");
                IsProcessingAd = true;
                showRes = true; 
            }, (clicked, adapterName) => {
                // The close work runs on the main thread, so timing, scene unlocking and the
                // caller's callback happen there.
                TaskManager.ExecuteOnMainThread(() => {

                    Debugger.Log("ResumAdManager closeCallback");
                    LastDisplayTime = Time.realtimeSinceStartup;
                    Context.AdManager.SkipInterstitial(120);
                    IsProcessingAd = false;
                    onCloseCalled = true;
                    Scene.Unlock();
                    Platform.SafeCallback(onClose, clicked);
                });
            });
			

			// onClose callback 타임아웃 로직.
			if(showRes)
			{
				// If no close arrives within 5 s, the same cleanup runs with false; onCloseCalled
				// makes the timeout skip its cleanup when the close already ran.
				TaskManager.DoSecondsAfter(()=>{
					if(!onCloseCalled)
					{
						Debug.Log("ResumeAdManager.ShowResumeAd.onClose timeout!");
						onCloseCalled = true;
                        LastDisplayTime = Time.realtimeSinceStartup;
                        Context.AdManager.SkipInterstitial(120);
                        IsProcessingAd = false;
                        Scene.Unlock();
                        Platform.SafeCallback(onClose, false);
					}
				}, 5);
			}
		}

		return showRes;
	}

    public void SkipResumeAd(float seconds = 30)
    {
        Debugger.Log("ResumeAdManager.SkipResumeAd : " + seconds);
        timeOfEndSkip = Time.realtimeSinceStartup + seconds;
    }

	/// <summary>
	/// Loads only while the ad is loadable and no failure pause is active. A failed load sets
	/// loadFailed, and a TaskManager timer clears it 30 s later.
	/// </summary>
	IEnumerator CoRefreshConfig()
	{
		while(Running)  
		{
				// 인터넷 상태가 나쁘지는 않은지 검사한다. 나쁠경우 10초 후에 재 시도한다.
				if(Application.internetReachability == NetworkReachability.NotReachable)
				{
					yield return new WaitForSeconds(10);
				}
				else
				{
					
					// 현재 인터넷링크가 live인 상태이고 전면광고 배너가 다운로드 가능한 상태면
					if(admob.IsLoadable && !loadFailed)
					{
						admob.Load ((success)=>
							{
								if (!success) {
									loadFailed = true;

									TaskManager.DoSecondsAfter(()=>{
										loadFailed = false;
									},30);
								}
							});
					}

					yield return new WaitForSeconds(0.5f);
				}
		}
	}
	
	 
	/// <summary>
	/// Checks in order: UncleBill.IsRich, an ad in progress, loaded state, the skip window, then a
	/// fixed 30 s gap since the last close. Example: a close at t=200 and a resume at t=215 logs 15
	/// seconds more to wait.
	/// </summary>
	bool IsPossibleToShow()
	{
		if(PriveLio.Store.UncleBill.IsRich) {
			Debugger.Log("ResumeAdManager IsRich User!!");
			return false; 
		}

        if (IsProcessingAd)
        {
            Debugger.Log("ResumeAdManager.IsPossibleToShow Advertisement is showing!!");
            return false;
        }

		if(!admob.IsLoaded)
		{
			Debugger.Log("ResumeAdManager.IsPossibleToShow admob instance is not loaded!!");
			return false;
		}  
		if(timeOfEndSkip >  Time.realtimeSinceStartup)
		{
			return false;
		}

		bool isIntervalPassed = Time.realtimeSinceStartup - LastDisplayTime > 30;
		if(!isIntervalPassed)
		{
		    float waitSeconds = 30 + LastDisplayTime- Time.realtimeSinceStartup;
			Debugger.Log( "ResumeAdManager.IsIntervalPassed fail. resume Wait for more " + waitSeconds +" seconds" );
			return false;
		}

		return true;
	}


	void PrevShowCallbackAdManagerInterstitial(AdManagerV3.AdType adType)
	{
		Debugger.Log("ResumeAdManager.PrevShowCallbackAdManagerInterstitial");
		adManagerShow = true;
	}

}//
