/*
 * Wraps one Google Mobile Ads interstitial per load. Load builds a fresh InterstitialAd,
 * subscribes its events and requests an ad with an npa extra that depends on consent. The event
 * handlers then move status through Loading, Loaded, Show and back to Init. Show records the zone,
 * the time and the audio pause state, which OnAdOpening and OnAdClosed later use to log the delay
 * and restore audio. A failed load is torn down and retried after 30 seconds, and a closed ad is
 * torn down and the next one is loaded at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using GoogleMobileAds.Api;


namespace PriveLio.Promotion {

	//--------------------------------------------------------------------
	// AdMob Interstitial Concrete Implementation
	//--------------------------------------------------------------------

	public class AdMobInterstitialImpl : Interstitial {

		/// <summary>
		/// Load replaces this with a new instance every time, and Destroy sets it to null, so it is
		/// null between a teardown and the next Load.
		/// </summary>
		InterstitialAd      admob;
		string          	interstitialKey;
		/// <summary>
		/// Only OnAdLeavingApplication sets this, and each successful load clears it; OnAdClosed
		/// reports it as the click result.
		/// </summary>
		bool            	didClicked;
        string              networkAdapterName;
        string              networkInConfig;
        string              adNetwork;
        float               showInvokeTime;
        string              targetZone;
        /// <summary>
        /// Holds the audio pause state captured in Show, which OnAdClosed restores, so an ad never
        /// unpauses audio the game had already paused.
        /// </summary>
        bool                alBak;
        Status              status;

        /// <summary>
        /// Unsubscribes every handler before destroying the SDK object, so a discarded ad cannot
        /// call back into this instance. It then resets status to Init so Load accepts the next
        /// request.
        /// </summary>
        public override void Destroy()
        {
            Debugger.Log("AdMobInterstitialImpl] Destroy()");

            Debugger.Assert(admob != null);
            if (admob != null)
            {
                admob.OnAdLoaded -= this.OnAdLoaded;
                admob.OnAdFailedToLoad -= this.OnAdFailedToLoad;
                admob.OnAdOpening -= this.OnAdOpening;
                admob.OnAdClosed -= this.OnAdClosed;
                admob.OnAdLeavingApplication -= this.OnAdLeavingApplication;
                admob.Destroy();
                admob = null;
            }

            status = Status.Init;
        }

		public AdMobInterstitialImpl(string key) {
			this.interstitialKey = key;
            networkInConfig = "admob";
            adNetwork = "admob";
      	}

        public override void Initialize()
        {
            Debugger.Log("AdMobInterstitialImpl] OnInit()");
        }

        public override bool IsLoadedImpl()
        {
            return (status == Status.Loaded);
        }

        public override bool IsLoadableImpl()
        {
            return status <= Status.Init;
        }

        public override void Load(Action<bool> adManagerLoadCallback = null)
        {
            // An Error status is treated as a reset rather than a refusal. Any other status that
            // cannot load returns without calling adManagerLoadCallback.
            if( status == Status.Error )
            {
                status = Status.Init;
            }
            else if( !IsLoadable )
            {
                Debugger.LogWarning("AdMobInterstitialImpl] Load(). Not loadable status : " + status );
                return;
            }

            status = Status.Loading;

            admob = new InterstitialAd(interstitialKey);
            // A null callback keeps the stored OnAdLoad, so retries started by the 30-second timer
            // still report to it.
            if( adManagerLoadCallback != null )
            {
                admanagerCallback.OnAdLoad =  adManagerLoadCallback;
            }
            
			admob.OnAdLoaded += this.OnAdLoaded;
			admob.OnAdFailedToLoad += this.OnAdFailedToLoad;
			admob.OnAdOpening += this.OnAdOpening;
			admob.OnAdClosed += this.OnAdClosed;
			admob.OnAdLeavingApplication += this.OnAdLeavingApplication;

            admob.LoadAd(CreateAdRequest());
	    }

        public override void Show( string zone, Action adManagerShownCallback, Action<bool> adManagerCloseCallback )
        {
            Debugger.Assert(admob != null, "AdMobInterstitialImpl] OnShow() : admob is null" + status);
            Debugger.Assert(admob.IsLoaded(), "AdMobInterstitialImpl] OnShow() : admob is not loaded");

            DWATTHelper.logEvent("impression_v3", "chance", zone, networkAdapterName, AdType);
            Debugger.Log("name = " + networkInConfig + ", networkAdapterName : " + networkAdapterName);
            

            Debugger.Log(this.GetType().Name + "] Interstitial.Show");

            // showInvokeTime is read by OnAdOpening for the delay metric, and alBak and targetZone
            // are read by OnAdClosed.
            this.status = Status.Show;
            alBak = AudioListener.pause;
            showInvokeTime = Time.realtimeSinceStartup;
            targetZone = zone;

            admanagerCallback.OnAdShown = adManagerShownCallback;
            admanagerCallback.OnAdClosed = adManagerCloseCallback;

            // If the ad is no longer loaded, the close is reported as not clicked on a later frame
            // through TaskManager.DoNextFrame, not within this call, and the next ad is loaded.
            if( !admob.IsLoaded()) {
                TaskManager.DoNextFrame( () =>
                {
                    if( admanagerCallback.OnAdClosed != null )
                    {
                        admanagerCallback.OnAdClosed(false);
                    }
                    if(admob != null) {
                        Destroy();
                    }
                    Load();
                }
                , 1 );
            }
            else {
                admob.Show();
            }
        }

		private void OnAdLoaded(object sender, EventArgs args) {

            // The constructor always sets networkInConfig to admob, so the name comes from
            // MediationAdapterClassName, or unknown when that is empty.
            if( networkInConfig != "admob" )
            {
                networkAdapterName = networkInConfig;
            }
            else
            {
                networkAdapterName = admob.MediationAdapterClassName();
                if( string.IsNullOrEmpty(networkAdapterName) )
                {
                    networkAdapterName = "unknown";
                }
            }

            // 광고 로딩에 성공 했을 때
            DWATTHelper.logEvent("impression_v3", "loaded", string.Empty, networkAdapterName, AdType);
            Platform.SafeCallback( admanagerCallback.OnAdLoad, true );
            didClicked = false;
            this.status = Status.Loaded;
            Debugger.Log("AdMobInterstitialImpl] Interstitial.LResult : success");
            Debugger.Log("AdMobInterstitialImpl] adapterName : " + networkAdapterName );

            
		}

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // Destroy detaches the handlers and drops the failed ad, so the retry starts from a
            // new InterstitialAd.
            Destroy();

            Platform.SafeCallback( admanagerCallback.OnAdLoad, false );
            
            Debugger.Log("AdMobInterstitialImpl] Interstitial.LResult : " + args.Message);

            // Each failure schedules another Load after 30 seconds, so retries continue until a
            // load succeeds.
            TaskManager.DoSecondsAfter( () => {
                status = Status.Init;
                Load();
            }, 30f );
        }

        private void OnAdOpening(object sender, EventArgs args)
        {
            Debugger.Log("AdMobInterstitialImpl] OnAdOpening");

            // Example: Show at 100.0 s and opening at 101.5 s logs a delay of 1.5 s.
            float timewaste = Time.realtimeSinceStartup - showInvokeTime;
            DWATTHelper.logEvent("impression_v3", "delay", targetZone, networkAdapterName, AdType, timewaste);

            // AudioListener and the game callback are touched only on Unity's main thread.
            TaskManager.ExecuteOnMainThread( () => {
                AudioListener.pause = true;
                if( admanagerCallback.OnAdShown != null )
                {
                    admanagerCallback.OnAdShown();
                }
			} );
        }


		void OnAdClosed(object sender, EventArgs args) {
            Debugger.Log("AdMobInterstitialImpl] OnAdClosed");
            Debugger.Log(this.GetType().Name + "] Interstitial.Close clicked : " + didClicked );

            TaskManager.ExecuteOnMainThread( () =>
			{
                // An impression counts as success only when the user left the app through the ad;
                // simply closing it logs fail.
                DWATTHelper.logEvent("impression_v3", didClicked ? "success" : "fail", targetZone, networkAdapterName, AdType);

                if( didClicked )
                {
                    AppsFlyer.trackRichEvent( "af_ad_clicked", new Dictionary<string, string>
                    {
                        { "af_ad_type", "interstitial" },
                        { "af_ad_network", networkAdapterName },
                        { "af_ad_zone", targetZone },
                    });
                }

				// Status and audio are reset before the game's close callback runs, so the
				// callback sees the ad as finished.
				this.status = Status.Init;
				AudioListener.pause = alBak;

                if( admanagerCallback.OnAdClosed != null )
                    admanagerCallback.OnAdClosed(didClicked);

				// Destroy runs before Load because Load replaces admob with a new instance;
				// skipping it would leave the old ad's handlers attached.
				if(admob != null) {
					Destroy();
				}
				Load();
			});
        }

		void OnAdLeavingApplication(object sender, EventArgs args) {
			Debugger.Log("AdMobInterstitialImpl] OnAdLeavingApplication");
			didClicked = true;
		}

		AdRequest CreateAdRequest() {
			AdRequest.Builder builder = new AdRequest.Builder();
			
			// npa is 1, which asks for non-personalized ads, only for EU users without targeting
			// consent; everywhere else it is 0.
			if(Platform.IsEU()) {
				if(Platform.IsTargetingAdsAgreed) {
					builder.AddExtra("npa", "0");
				}
				else {
					builder.AddExtra("npa", "1");
				}
			}
			else {
				// 이 설정이 있으면 개인화 광고를 디폴트로 제공한다.
				// http://stackoverflow.com/questions/31305470/admob-communicate-with-google-that-ad-is-personalized-or-non-personalized
				builder.AddExtra("npa", "0");
			}
			return builder.Build();
		}

	}

}
