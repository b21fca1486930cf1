/*
 * Runs a named ad-manager method from the request and answers with its outcome as compact JSON.
 * Only "show_ad" is recognized; it shows an interstitial or a video for the requested zone when
 * the ad manager allows it.
 */
using System.Collections.Generic;
using HCP.Responses;
using HCP.SimpleJSON;
using JsonFx.Json;
using UnityEngine;
using PriveLio;

namespace HCP.Requests
{
    public class CallAdManagerMethod : JobRequest
    {
        public CallAdManagerMethod(JSONClass json) : base(json) { }

        public System.Text.StringBuilder builder;

        public string AdType { get { return Data["p1"]; } }
        public string Zone { get { return Data["p2"]; } }
        public string Method { get { return Data["mname"]; } }
        
        public override JobResponse Process()
        {
            // The builder field is reused across calls and cleared by setting its length to 0, so
            // each response holds only this call's JSON.
            if (builder == null)
            {
                builder = new System.Text.StringBuilder();
            }
            else
            {
                builder.Length = 0;
            }

            bool isResult = false;

            switch (Method)
            {
                case "show_ad":
                    isResult = ShowAd();
                    break;
                default:
                    Debugger.LogError("Unknown method name in AdManagerV4 : " + Method);
                    break;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            // bool.ToString gives "True" or "False", stored as a string, so the reply looks like
            // {"result":"True"}; unknown methods reply with "False".
            result["result"] = isResult.ToString();
            JsonWriterSettings settings = new JsonWriterSettings();
            settings.PrettyPrint = false;
            using (JsonWriter writer = new JsonWriter(builder, settings))
            {
                writer.Write(result);
            }

            return new StringResponse( builder.ToString() );
        }
        
        private bool ShowAd()
        {
            switch ( AdType )
            {
                case "interstitial":
                    // Each branch checks availability first and reports false without showing
                    // anything when the ad manager refuses.
                    if (!Context.AdManager.IsPossibleToShowInterstitial(Zone, true)) return false;
                    Context.AdManager.ShowInterstitial(Zone, true, null);
                    return true;
                case "video":
                    if (!Context.AdManager.IsPossibleToShowVideo()) return false;
                    Context.AdManager.ShowVideo(Zone, null, 0);
                    return true;
            }
            // Any other ad type yields false.
            return false;
        }
    }
}
