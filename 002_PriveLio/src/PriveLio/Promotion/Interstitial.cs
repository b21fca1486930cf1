/*
 * Defines the base interstitial ad. The static factory builds the AdMob implementation and gives
 * it a fresh callback listener. The IsLoaded and IsLoadable properties forward to virtual hooks,
 * and these hooks, like Initialize, Load, Show and Destroy, assert unless a subclass overrides
 * them.
 */
namespace PriveLio.Promotion
{
	using UnityEngine;
	using System;

	public class Interstitial
	{
		public AdManager.AdType AdType = AdManager.AdType.INTERSTITIAL;
		protected AdManagerCallbackListener admanagerCallback = null;

    protected enum Status
    {
      None,
      Init,
      Loading,
      Loaded,
      Show,
      Error
    }

    public Interstitial() 
    {

    }

		/// <summary>
		/// stype appears only in the assertion message, and key1 goes to the implementation's
		/// constructor. Every call returns a new instance with its own listener.
		/// </summary>
		public static Interstitial Create (string stype, string key1)
		{
			Interstitial interstitial = null;

      // AdMob
			interstitial = new AdMobInterstitialImpl(key1);

			Debugger.Assert(interstitial != null, "Interstitial.Create Fail : UnknownType " + stype);

			// In this class only Create assigns the listener, and the field starts as null, so an
			// instance made any other way starts without one.
			interstitial.admanagerCallback = new AdManagerCallbackListener();

			return interstitial;
		}

		public bool IsLoaded
		{
			get { return this.IsLoadedImpl(); }
		}

		public bool IsLoadable
		{
			get { return this.IsLoadableImpl(); }
		}

		/// <summary>
		/// If execution continues past the assert, a missing override reports not loaded.
		/// </summary>
		public virtual bool IsLoadedImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.IsLoadedImpl(). You have to override this method.");
			return false;
		}

		public virtual bool IsLoadableImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.IsLoadableImpl(). You have to override this method.");
			return false;
		}

		public virtual void Initialize()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Initialize(). You have to override this method");
		}

		/// <summary>
		/// onLoaded defaults to null, so an override has to allow a missing callback.
		/// </summary>
		public virtual void Load(Action<bool> onLoaded = null)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Load(). You have to override this method");
		}

		public virtual void Show(string zone, Action onShown, Action<bool> onClosed)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Show(). You have to override this method");
		}

		public virtual void Destroy()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Interstitial.Destroy(). You have to override this metdho");
		}
	}
}
