/*
 * Defines the base video ad. Create builds the AdMob implementation from the type and key, records
 * the key as zoneId and logs it. The IsLoaded, IsLoadable and IsAvailable properties forward to
 * virtual hooks, and these hooks, along with Initialize, Load, Show and Destroy, assert unless a
 * subclass overrides them.
 */
namespace PriveLio.Promotion
{
	using UnityEngine;
	using System;
    

	public class Video
	{
		public AdManager.AdType AdType = AdManager.AdType.VIDEO;
		public string zoneId = null;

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

		public Video()
		{
		}

		/// <summary>
		/// Unlike the interstitial factory, this one passes stype to the implementation too and
		/// assigns no callback listener, so admanagerCallback keeps its null start here.
		/// </summary>
		public static Video Create(string stype, string key1)
		{
			Video video = null;

      // AdMob
			video = new AdMobVideoImpl(stype, key1);
      
			Debugger.Assert(video != null, "Video.Create Fail : UnknownType " + stype);

			if (video != null)
			{
				// zoneId holds the same key given to the implementation, while Show still takes
				// its own zone argument.
				video.zoneId = key1;
				Debugger.Log (stype + ":" + key1 + "] Video.Create Done", "[DEBUG]", true);
			}

			return video;
		}

		public bool IsLoaded
		{
			get { return this.IsLoadedImpl(); }   // Check whether is loaded abservable object
		}

		public bool IsLoadable
		{
			get { return this.IsLoadableImpl(); } // Check whether is loadable
		}

		/// <summary>
		/// Each of the three checks is a separate hook, so overriding one does not answer for the
		/// others.
		/// </summary>
		public bool IsAvailable
		{
			get { return this.IsAvailableImpl(); } // Check whether is available
		}

    public virtual void Destroy()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.Destroy(). You have to override this method.");
		}

		public virtual bool IsLoadedImpl() 
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.IsLoaded(). You have to override this method.");
			return false;
		}

		public virtual bool IsLoadableImpl() 
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.IsLoadable(). You have to override this method");
			return false;
		}

		public virtual void Initialize()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.Initialize(). You have to override this method.");
		}

		public virtual void Load(Action<bool> onLoaded)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.Load(). You have to override this method.");
		}

		/// <summary>
		/// Show reports only the close, through a bool, and has no onShown callback as
		/// Interstitial.Show does.
		/// </summary>
		public virtual void Show(string zone, Action<bool> onClosed)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.Show(). You have to override this method.");
		}

		public virtual bool IsAvailableImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Video.IsAvailable(). You have to override this method.");
			return false;
		}
	}
}
