/*
 * Defines the base banner ad. Each virtual method fails an assertion unless a network subclass
 * overrides it. Create builds the concrete instance and attaches a fresh callback listener. The
 * IsLoaded, IsLoadable and IsVisible properties forward to the overridable Impl methods, so
 * callers never call those directly.
 */
using System;
using UnityEngine;

namespace PriveLio.Promotion
{
	public class Banner
	{
		public AdManagerCallbackListener admanagerCallback;

		public bool bannerOnBottom = true;

		public AdManager.AdType AdType = AdManager.AdType.BANNER;

		public static Banner Create(string stype, string key1, bool bannerOnBottom = true)
		{
			Banner banner = null;
			// Every call constructs an AdMobBannerImpl whatever stype holds; stype only appears in
			// the assertion message, so the assertion and null check pass for any stype.
			banner = new AdMobBannerImpl(stype, bannerOnBottom, key1);
			Debugger.Assert(!(banner == null), "Banner.Create Fail : UnknownType " + stype);
			if (banner != null)
			{
				banner.admanagerCallback = new AdManagerCallbackListener();
				banner.bannerOnBottom = bannerOnBottom;
				Debugger.Log(banner.GetType().Name + "] Banner.Create");
			}
			return banner;
		}

		/// <summary>
		/// Unlike the other virtuals, Reload has an empty default, so a subclass that skips it does
		/// nothing rather than trip an assertion.
		/// </summary>
		public virtual void Reload()
		{
		}

		public virtual void Initialize()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Initialize(). You have to override this method.");
		}

		public virtual void Load(Action<bool> callback = null)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Load(). You have to override this method");
		}

		public virtual int GetBannerHeightInPixel()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.GetBannerHeightInPixel(). You have to override this method");
			return 0;
		}

		public virtual void Show()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Show(). You have to override this method");
		}

		public virtual void Destroy()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Destroy(). You have to override this method");
		}

		public virtual void Hide()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Hide(). You have to override this method");
		}

		public virtual bool IsVisibleImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.IsVisible(). You have to override this method");
			return false;
		}

		public virtual bool IsLoadableImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.IsLoadable(). You have to override this method");
			return false;
		}

		public virtual bool IsLoadedImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.IsLoaded(). You have to override this method");
			return false;
		}

		/// <summary>
		/// The value comes entirely from the subclass override of IsLoadedImpl; the base version
		/// asserts and returns false.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return IsLoadedImpl();
			}
		}

		public bool IsLoadable
		{
			get
			{
				return IsLoadableImpl();
			}
		}

		public bool IsVisible
		{
			get
			{
				return IsVisibleImpl();
			}
		}
	}
}
