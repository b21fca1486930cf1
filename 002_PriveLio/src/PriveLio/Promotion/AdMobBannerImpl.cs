#if (UNITY_ANDROID || UNITY_IOS) && !UNITY_EDITOR
#define ADMOB_ENABLED_PLATFORM
#endif

using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace PriveLio.Promotion
{
    /// <summary>
    /// AdMob Banner 구현체
    /// </summary>
    public class AdMobBannerImpl : Banner  
    {
        private enum Status
        {
            None, Init, Loading, Loaded, Show
        }

        #region Private Fields
        private bool onBottom;
        private bool visible;
        private string adMobId;
        private string networkInConfig;
        private string networkAdapterName;

#if ADMOB_ENABLED_PLATFORM
        private BannerView admob;
        private Status status;
#endif
        #endregion

        public AdMobBannerImpl(bool bannerOnBottom, string adMobId)
        {
            this.networkInConfig = "admob";
            this.onBottom = bannerOnBottom;
            this.adMobId = adMobId;
        }

        public AdMobBannerImpl(string network, bool bannerOnBottom, string adMobId)
        {
            this.networkInConfig = network;
            this.onBottom = bannerOnBottom;
            this.adMobId = adMobId;
        }

        public override bool IsVisibleImpl()
        {
#if ADMOB_ENABLED_PLATFORM
            return admob != null && visible;
#else
            return false;
#endif
        }

        public override bool IsLoadableImpl()
        {
#if ADMOB_ENABLED_PLATFORM
            return (admob != null && status <= Status.Init);
#else
            return false;
#endif
        }

        public override bool IsLoadedImpl()
        {
#if ADMOB_ENABLED_PLATFORM
            return (admob != null && status >= Status.Loaded);
#else
            return false;
#endif
        }

        public override int GetBannerHeightInPixel() 
        {
#if ADMOB_ENABLED_PLATFORM
            int height = NativeInterface.GetBannerHeightInPixel(AdSize.SmartBanner);

            Debugger.Log("AdMobBannerImpl] GetBannerHeightInPixelImpl :" + height);

            return height; 
#else
            return 0; 
#endif
        }

        public override void Reload()
        {
#if ADMOB_ENABLED_PLATFORM
            if (admob == null)
            {
                Debugger.Log("AdMobBannerImpl] Reload() : admob instance is null");
                return;
            }

            Destroy();
            Initialize();
            Load();
#endif
        }

        public override void Initialize()
        {
#if ADMOB_ENABLED_PLATFORM
            if (admob == null)
            {
                admob = new BannerView(adMobId, AdSize.SmartBanner, onBottom ? AdPosition.Bottom : AdPosition.Top);

                admob.OnAdLoaded += OnAdLoaded;
                admob.OnAdFailedToLoad += OnAdFailedToLoad;
                admob.OnAdOpening += OnAdOpening;
                admob.OnAdClosed += OnAdClosed;
                admob.OnAdLeavingApplication += OnAdLeavingApplication;
            }

            status = Status.None;
#endif
        }

        public override void Load(Action<bool> callback = null)
        {
#if ADMOB_ENABLED_PLATFORM
            Debugger.Assert(admob != null);

            if (admob == null)
            {
                Debugger.Log("AdMobBannerImpl] Load : Banner Instance is null");
                return;
            }

            if (callback != null)
            {
                admanagerCallback.OnAdLoad = callback;
            }

            status = Status.Loading;
            admob.LoadAd(CreateAdRequest());
#endif
        }

        public override void Show()
        {
#if ADMOB_ENABLED_PLATFORM
            Debugger.Assert(admob != null);

            if (admob == null)
            {
                return;
            }

            Debugger.Log("AdMobBannerImpl] Banner.Show");

            if (visible == false)
            {
                admob.Show();
            }

            status = Status.Show;

            visible = true;
#endif
        }

		public override void Hide()
        {
#if ADMOB_ENABLED_PLATFORM
            Debugger.Assert(admob != null);

            if (admob == null)
            {
                return;
            }

            Debugger.Log("AdMobBannerImpl] OnHide");

            if (visible == true)
            {
                admob.Hide();
            }
            visible = false;
#endif
        }

        public override void Destroy()
        {
			Debugger.Log("AdMobBannerImpl] OnDestroy");

#if ADMOB_ENABLED_PLATFORM
            if (admob == null)
            {
                return;
            }

            Hide();

            admob.OnAdLoaded -= OnAdLoaded;
            admob.OnAdFailedToLoad -= OnAdFailedToLoad;
            admob.OnAdOpening -= OnAdOpening;
            admob.OnAdClosed -= OnAdClosed;
            admob.OnAdLeavingApplication -= OnAdLeavingApplication;

            admob.Destroy();
            admob = null;
            status = Status.Init;
#endif
        }

#if ADMOB_ENABLED_PLATFORM
        private AdRequest CreateAdRequest()
        {
            AdRequest.Builder builder = new AdRequest.Builder();
            if (Platform.IsEU())
            {
                if (Platform.IsTargetingAdsAgreed)
                {
                    builder.AddExtra("npa", "0");
                }
                else
                {
                    builder.AddExtra("npa", "1");
                }
            }
            else
            {
                builder.AddExtra("npa", "0");
            }

            return builder.Build();
        }

        #region Google Banner Event Handler
        private void OnAdLoaded(object sender, EventArgs args)
        {
            if (networkInConfig != "admob")
            {
                networkAdapterName = networkInConfig;
            }
            else
            {
                networkAdapterName = admob.MediationAdapterClassName();
                if (string.IsNullOrEmpty(networkAdapterName)) { networkAdapterName = "unknown"; }
            }

            if (visible == false)
            {
                admob.Hide();
            }

            Platform.SafeCallback(admanagerCallback.OnAdLoad, true);
            status = Status.Loaded;

            Debugger.Log("AdMobBannerImpl] Banner.LResult : success");
            Debugger.Log("AdMobBannerImpl] adapterName : " + networkAdapterName);
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Platform.SafeCallback(admanagerCallback.OnAdLoad, false);

            Debugger.Log("AdMobBannerImpl] Banner.LResult : " + args.Message);
        }

        private void OnAdOpening(object sender, EventArgs args)
        {
            Debugger.Assert(sender == admob, "sender not match");

            Debugger.Log("AdMobBannerImpl] OnAdOpening");
        }

        private void OnAdClosed(object sender, EventArgs args)
        {
            Debugger.Assert(sender == admob, "sender not match");

            Debugger.Log("AdMobBannerImpl] OnAdClosed");

            TaskManager.ExecuteOnMainThread(() =>
            {
                DWATTHelper.logEvent("impression_v3", "success", "banner", networkAdapterName, AdManager.AdType.BANNER);

                string eventName = "af_ad_clicked";
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                eventValues.Add("af_ad_type", "banner");
                eventValues.Add("af_ad_network", networkAdapterName);
                eventValues.Add("af_ad_zone", "banner");
                AppsFlyer.trackRichEvent(eventName, eventValues);
            });
        }

        private void OnAdLeavingApplication(object sender, EventArgs args)
        {
            Debugger.Assert(sender == admob, "sender not match");

            Debugger.Log("AdMobBannerImpl] OnAdLeavingApplication - AdapterClassName : " + networkAdapterName);

            DWATTHelper.logEvent("impression_v3", "delay", "banner", networkAdapterName, AdManager.AdType.BANNER, 0f);
            Platform.SetRecoverPoint("click");
        }
        #endregion
#endif
    }
}
