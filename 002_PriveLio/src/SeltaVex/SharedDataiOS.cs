/*
 * iOS half of the cross-app shared store: accessors forward to native functions linked into the
 * app binary, and Sync copies the shared rich flag and consent answers into this app's PlayerPrefs
 * and Platform state.
 */
using UnityEngine;

using System.Runtime.InteropServices;
using PriveLio;

namespace SeltaVex
{
	public static class SharedDataiOS
	{
		[DllImport("__Internal")]
		private static extern	int		_getInt(string key);

		[DllImport("__Internal")]
		private static extern	void	_setInt(string key, int value);
		
		[DllImport("__Internal")]
		private static extern	float	_getFloat(string key);

		[DllImport("__Internal")]
		private static extern	void	_setFloat(string key, float value);

		[DllImport("__Internal")]
		private static extern	string	_getString(string key);

		[DllImport("__Internal")]
		private static extern	void	_setString(string key, string value);

		[DllImport("__Internal")]
		private static extern	bool	_hasKey(string key);

		[DllImport("__Internal")]
		private static extern	bool	_save();

		[DllImport("__Internal")]
		private static extern	void	_deleteKey(string key);

		[DllImport("__Internal")]
		private static extern	void	_deleteAll();

		public static void Sync()
		{
			// The key is the bundle ID plus ".isRich"; only a shared "yes" is copied, so a local
			// yes is never cleared here.
			string isRich_key = NativeInterface.GetBundleIdentifier() + ".isRich";
			if (GetString(isRich_key) == "yes") {
				PlayerPrefs.SetString (isRich_key, "yes");
				PlayerPrefs.Save ();
			}

			// TOS consent only ever turns on here, while targeting-ads consent is overwritten on
			// each call, so any shared value other than "yes" makes it false.
			if(GetString(Platform.CONSENT.TOS_Agreed.ToString()) == "yes")
				Platform.IsTOSAgreed = true;
			
			Platform.IsTargetingAdsAgreed = GetString(Platform.CONSENT.Targeting_Ads_Agreed.ToString()) == "yes";
		}

		public static int GetInt(string key)
		{
			return _getInt(key);
		}
		
		public static void SetInt(string key, int value)
		{
			_setInt(key, value);
		}
		
		public static float GetFloat(string key)
		{
			return _getFloat(key);
		}
		
		public static void SetFloat(string key, float value)
		{
			_setFloat(key, value);
		}

		public static string GetString(string key)
		{
			return _getString(key);
		}

		public static void SetString(string key, string value)
		{
			_setString(key, value);
		}

		public static bool HasKey(string key)
		{
			return _hasKey(key);
		}

		public static void Save()
		{
			_save();
		}

		public static void DeleteKey(string key)
		{
			_deleteKey(key);
		}

		public static void DeleteAll()
		{
			_deleteAll();
		}
	}
}
