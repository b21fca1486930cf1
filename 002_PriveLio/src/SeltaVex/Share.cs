/*
 * Opens the support and privacy pages in the external browser, tagging the support link with the
 * device ad ID, app ID, version, OS and a publisher ID taken from the bundle identifier, and
 * recording a recover point before leaving the app.
 */
using System;

using UnityEngine;
using PriveLio;

namespace SeltaVex
{
	public static class Share
	{
		public static void SendFeedback()
		{
			string adid = Profile.ADID;
			string version = NativeInterface.GetBundleVersion();
			string platform = Application.platform.ToString();
			
			string appId = Context.AldaRia.appID.Replace(" ",string.Empty);
			string pubId = GetPubId();
			Debug.Log(pubId);
			string url = string.Format("http://help.example/faq/?adid={0}&appid={1}&app_version={2}&os={3}&pubid={4}",adid,appId,version,platform,pubId);
			Platform.SetRecoverPoint("support");
			Application.OpenURL(url);
		}

		/// <summary>
		/// Takes the segment after the domain prefix: "com.pub.game" gives "pub" and
		/// "kr.co.pub.game" gives "pub"; any other prefix gives an empty string.
		/// </summary>
		private static string GetPubId()
		{		
			string bundleId = NativeInterface.GetBundleIdentifier();
			Debug.Log("bundleId");
			char[] separators = new char[] { '.' };

			string[] splitWords = bundleId.Split(separators);
			
			string res = string.Empty;
			if(splitWords[0] == "kr")
				res = splitWords[2];
			else if(splitWords[0] == "com")
				res = splitWords[1];
			return res;
		}

		public static void ShowPrivacyPolicyNotice()
		{
			string platform = Application.platform.ToString();
			string url = string.Format("https://help.example/faq/terms_private?os={0}",platform);
			Platform.SetRecoverPoint("privacypolicynotice");
			Application.OpenURL(url);
		}
	}	
}
