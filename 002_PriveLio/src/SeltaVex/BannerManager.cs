/*
 * Shows one AdMob banner matching the screen orientation, using the key taken by BannerKeyManager.
 * Run treats width < height as portrait and calls SwapBanner. SwapBanner hides a loaded banner of
 * the other orientation or destroys an unloaded one, then creates, loads or shows the banner for
 * the current orientation. Load callbacks go through ShowBanner, which shows a banner only if it
 * still matches the orientation at that moment.
 */
using UnityEngine;
using PriveLio.Promotion;
using PriveLio.Diagnostics;

namespace SeltaVex
{ 
	public class BannerManager : MonoBehaviour
	{
		string bannerKey = string.Empty;
		AdManagerV3.AdType adType = AdManagerV3.AdType.BANNER;
		string adNetwork = "admob";
		/// <summary>
		/// Per-orientation flags: haveLoaded stays true after a successful load, so later swaps
		/// only show or hide; isLoading is true from Load until its callback.
		/// </summary>
		bool haveLoadedPortrait = false;		
		bool haveLoadedLandscape = false;	
		bool isLoadingPortrait = false;		
		bool isLoadingLandscape = false;	

		PriveLio.Promotion.Banner portraitBanner;

		PriveLio.Promotion.Banner landscapeBanner;

		public PriveLio.Promotion.Banner PortraitBanner { get { return portraitBanner; } }

		public PriveLio.Promotion.Banner LandscapeBanner { get { return landscapeBanner; } }

		void Awake()
		{
			bannerKey = BannerKeyManager.Instance.BannerKey;
		}

		public void Run() {
			SwapBanner(Screen.width < Screen.height);
		}		

		/// <summary>
		/// Does nothing when UncleBill.IsRich is true.
		/// </summary>
		void SwapBanner (bool isPortrait) {
			if(PriveLio.Store.UncleBill.IsRich) return;

			if(isPortrait)
			{ 
				if(landscapeBanner != null) {
					if(haveLoadedLandscape) {
						landscapeBanner.Hide();
					}
					else{
						// An unloaded banner of the other orientation is destroyed and cleared so
						// a later swap creates and loads it from scratch.
						landscapeBanner.Destroy();
						landscapeBanner = null;
					}
				}

				if(portraitBanner == null) {
					portraitBanner = PriveLio.Promotion.Banner.Create(adNetwork, GetKey(), true);
				}
				if(portraitBanner.IsFirstRun) {
					portraitBanner.Initialize();
				}

				if(haveLoadedPortrait)
				{
					portraitBanner.Show();
				}
				else {
					isLoadingPortrait = true;
					portraitBanner.Load((success)=>{
						isLoadingPortrait = false;
						if(success)  {
							haveLoadedPortrait = true;
							ShowBanner();
						}
					});
				}
			}
			else
			{
				if(portraitBanner != null) {
					if(haveLoadedPortrait) {
						portraitBanner.Hide();
					}
					else {
						portraitBanner.Destroy();
						portraitBanner = null;
					}
				}

				if(landscapeBanner == null)  {
					landscapeBanner = PriveLio.Promotion.Banner.Create(adNetwork, GetKey(), true);
				}

				if(landscapeBanner.IsFirstRun) {
					landscapeBanner.Initialize();
				}

				if(haveLoadedLandscape) {
					landscapeBanner.Show();
				}
				else {
					isLoadingLandscape = true;
					landscapeBanner.Load((success)=>{
						isLoadingLandscape = false;
						if(success)  {
							haveLoadedLandscape = true;
							ShowBanner(); 	
						}
					});
				}
			}

		} 

		void ShowBanner()
		{
			if(Screen.width < Screen.height)
			{
				if(isLoadingPortrait) return;

				if(haveLoadedPortrait)
				{
					portraitBanner.Show();
				}
			}
			else
			{
				if(isLoadingLandscape) return;

				if(haveLoadedLandscape)
				{
					landscapeBanner.Show();
				}
			}
		}

		string GetKey()
		{  
			// An empty key means BannerKeyManager found no banner entry in the configuration.
			Debugger.Assert(bannerKey != string.Empty, "BannerKey is null!");
			return bannerKey;
		}
		
	}	 
} // SeltaVex
