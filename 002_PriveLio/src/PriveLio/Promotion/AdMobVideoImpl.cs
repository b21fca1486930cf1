/*
 * Drives the shared RewardBasedVideoAd singleton. Initialize attaches this object's handlers once,
 * and Load requests an ad with an npa extra that depends on consent. SDK events then update status
 * and the click and reward flags. Show saves and pauses audio, marks
 * Context.AdManager.VideoAdShown and starts playback. OnAdClosed restores audio, reports the
 * reward result to the game, clears the state kept for one show and preloads the next video, while
 * failed loads retry every 30 seconds. Initialize must run before Load, because Load and
 * IsAvailableImpl use admob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace PriveLio.Promotion {

	public class AdMobVideoImpl : Video {

		/// <summary>
		/// Points at the SDK singleton rather than an ad this object owns, so Destroy only detaches
		/// handlers and nulls the reference.
		/// </summary>
		RewardBasedVideoAd admob;
        float               showInvokeTime;
        string              videoKey;
        string              networkAdapterName;
        string              networkInConfig;
        string              targetZone;
        /// <summary>
        /// didClicked drives only the AppsFlyer click event. isCompleteShow, which OnAdRewarded
        /// sets, decides both the reward and the success or fail log.
        /// </summary>
        bool                didClicked;
        bool                isCompleteShow;
        bool                alBak;
        Status              status;

        public AdMobVideoImpl(string network, string key) {
            this.videoKey = key;
            this.networkInConfig = network;

            // A fresh listener lets every handler read admanagerCallback without a null check.
            this.admanagerCallback = new AdManagerCallbackListener();
		}

        public override bool IsLoadedImpl()
        {
            Debugger.Log("AdMobVideoImpl] IsLoaded()");
            return status == Status.Loaded;
        }

        public override bool IsLoadableImpl()
        {
            Debugger.Log("AdMobVideoImpl] IsLoadable()");
            return status <= Status.Init;
        }

        public override void Destroy()
		{
            Debugger.Log("AdMobVideoImpl] Destroy()");

            if (admob == null)
			{
				Debugger.Log("AdMobVideoImpl] Destroy() : admob instance is null");
				return;
			}

			admob.OnAdLoaded -= this.OnAdLoaded;
			admob.OnAdFailedToLoad -= this.OnAdFailedToLoad;
			admob.OnAdOpening -= this.OnAdOpening;
			admob.OnAdClosed -= this.OnAdClosed;
			admob.OnAdLeavingApplication -= this.OnAdLeavingApplication;
			admob.OnAdRewarded -= this.OnAdRewarded;
			admob.OnAdCompleted -= this.OnRewardedVideoCompleted;
			admob = null;
		}

        public override void Initialize()
        {
            Debugger.Log("AdMobVideoImpl] Initialize()");

            // Subscribing only while admob is null keeps handlers from being attached twice when
            // Initialize runs again, for example from Load after an error.
            if( admob == null )
            {
                admob = RewardBasedVideoAd.Instance;

    			admob.OnAdLoaded += this.OnAdLoaded;
    			admob.OnAdFailedToLoad += this.OnAdFailedToLoad;
    			admob.OnAdOpening += this.OnAdOpening;
    			admob.OnAdClosed += this.OnAdClosed;
    			admob.OnAdLeavingApplication += this.OnAdLeavingApplication;
                admob.OnAdRewarded += this.OnAdRewarded;
                admob.OnAdCompleted += this.OnRewardedVideoCompleted;
            }

            status = Status.Init;
        }

        /// <summary>
        /// Asks the SDK directly, so the answer can differ from IsLoadedImpl, which reads status.
        /// </summary>
        public override bool IsAvailableImpl()
		{
            return admob.IsLoaded();
		}

        public override void Load(Action<bool> adManagerLoadCallback = null)
		{
            Debugger.Log("AdMobVideoImpl] Load()");

            // Reinitializing sets status to Init, so the load goes ahead.
            if( status == Status.Error ) {
                Initialize();
            }

            // A refused load reports false only to the callback passed in; the stored OnAdLoad is
            // not called.
            if( status != Status.Init ) {
                if( adManagerLoadCallback != null )
                {
                    adManagerLoadCallback(false);
                }
                return;
            }

            Debugger.Assert(admob != null, "AdMobVideoImpl] Load() : admob is null!!!");
            if (admob == null)
                return;

            if( adManagerLoadCallback != null ) {
                admanagerCallback.OnAdLoad = adManagerLoadCallback;
            }

            // Status is not changed here: it stays Init until OnAdLoaded sets Loaded, so
            // IsLoadableImpl still returns true while a request is pending.
            admob.LoadAd(CreateAdRequest(), videoKey);
		}

        public override void Show( string zone, Action<bool> adManagerRewardedCallback )
        {
            Debugger.Log("AdMobVideoImpl] Video.Show");
            // The chance event is logged before the loaded check, so it also counts attempts that
            // end without an ad.
            DWATTHelper.logEvent("impression_v3", "chance", zone, networkAdapterName, AdType);

            // A null argument keeps the stored OnRewarded. OnAdClosed clears it after every show,
            // so a callback from one video never carries over to the next.
            if( adManagerRewardedCallback != null ) {
                admanagerCallback.OnRewarded = adManagerRewardedCallback;
            }

            // When no ad is loaded, the stored close callback receives false and no other state
            // changes.
            if( !IsLoaded ) {
                if( admanagerCallback.OnAdClosed != null ) {
                    admanagerCallback.OnAdClosed( false );
                }
                return;
            }

            // Audio is paused as soon as Show runs, and alBak keeps the earlier state for
            // OnAdClosed to restore.
            alBak = AudioListener.pause;
            this.status = Status.Show;
            AudioListener.pause = true;
            showInvokeTime = Time.realtimeSinceStartup;
            targetZone = zone;

            Context.AdManager.VideoAdShown = true; // 리워드비디오가 보여지기 시작했음
            admob.Show();
        }

        protected AdRequest CreateAdRequest()
		{
			AdRequest.Builder builder = new AdRequest.Builder();
			// npa is 1 only for EU users without targeting consent; otherwise personalized ads are
			// requested with 0.
			if(Platform.IsEU()) {
				if(Platform.IsTargetingAdsAgreed) {
                    builder.AddExtra("npa", "0");
				}
				else {
					builder.AddExtra("npa", "1");
                }
            }
            else 
			{
                // 이 설정이 있으면 개인화 광고를 디폴트로 제공한다.
                // http://stackoverflow.com/questions/31305470/admob-communicate-with-google-that-ad-is-personalized-or-non-personalized
                builder.AddExtra("npa", "0");
            }

			return builder.Build();
		}

        void OnAdLoaded(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdLoaded");
            status = Status.Loaded;
            didClicked = false;

            // A network name other than admob given to the constructor is logged as it is. For
            // admob, the mediation adapter class name is used, or unknown when it is empty.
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

            DWATTHelper.logEvent("impression_v3", "loaded", string.Empty, networkAdapterName, AdType);
            if( admanagerCallback.OnAdLoad != null )
                admanagerCallback.OnAdLoad(true);
            Debugger.Log("AdMobVideoImpl] adapterName : " + networkAdapterName );
        }

        void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			Debugger.Log("AdMobVideoImpl] OnAdFailedToLoad");

            if( admanagerCallback.OnAdLoad != null )
                admanagerCallback.OnAdLoad(false);

            // The handlers stay attached to the singleton, so the retry after 30 seconds only
            // resets status and calls Load again.
            TaskManager.DoSecondsAfter( () => {
                status = Status.Init;
                Load();
            }, 30f );
            Debugger.Log("AdMobVideoImpl] OnAdFailedToLoad Reason : " + args.Message);
        }

        void OnAdOpening(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdOpening");

            float timewaste = Time.realtimeSinceStartup - showInvokeTime;
            // Example: Show at 50.0 s and opening at 52.25 s logs a delay of 2.25 s.
            DWATTHelper.logEvent("impression_v3", "delay", targetZone, networkAdapterName, AdType, Time.realtimeSinceStartup - showInvokeTime);

            TaskManager.ExecuteOnMainThread( () => {
                Platform.SetRecoverPoint( "rewardvideoads" );
            });
        }

        void OnAdStarted(object sender, EventArgs args)
        {
        }

        void OnAdClosed(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] Video.Close");

            TaskManager.ExecuteOnMainThread( () =>
            {
                // Success means OnAdRewarded set isCompleteShow before this closure ran, not that
                // the user clicked.
                DWATTHelper.logEvent("impression_v3", isCompleteShow ? "success" : "fail", targetZone, networkAdapterName, AdType);

                if( didClicked )
                {
                    // The zone reported here is the fixed string rewardvideo, not targetZone.
                    AppsFlyer.trackRichEvent( "af_ad_clicked", new Dictionary<string, string>
                    {
                        { "af_ad_type", "rewardvideo" },
                        { "af_ad_network", networkAdapterName },
                        { "af_ad_zone", "rewardvideo" },
                    });
                }

                this.status = Status.Init;
                AudioListener.pause = alBak;

                // The game receives isCompleteShow, so a video closed before the reward event
                // reports false.
                if( admanagerCallback.OnRewarded != null )
                    admanagerCallback.OnRewarded( this.isCompleteShow );

                admanagerCallback.OnRewarded = null;

                // Both flags are cleared before Load, so the next video starts with no click and
                // no reward.
                this.isCompleteShow = false;
                this.didClicked = false;

                Load();
            } );

        }

        void OnAdRewarded(object sender, Reward args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdRewarded");
            // Only records the reward; the game is told when OnAdClosed runs.
            this.isCompleteShow = true;
        }

		void OnRewardedVideoCompleted(object sender, EventArgs args)
        {
            // Completion alone grants nothing; only OnAdRewarded sets isCompleteShow.
            Debugger.Log("AdMobVideoImpl] OnRewardVideoCompleted");
        }

        void OnAdLeavingApplication(object sender, EventArgs args)
        {
            // Leaving the app through the ad counts as a click for the AppsFlyer event sent in
            // OnAdClosed.
            didClicked = true;
            Debugger.Log("AdMobVideoImpl] OnAdLeavingApplication");
        }
	}
}
