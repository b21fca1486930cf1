/*
 * Handles an ad-display request: it reads the ad type, network and first key from the request
 * data, creates the matching ad object and starts loading it. Showing happens later, inside the
 * load callbacks. The response is therefore returned at once and says nothing about whether the ad
 * loaded or appeared.
 */
using PriveLio;
using UnityEngine;
using PriveLio.Promotion;
using HCP.Responses;
using HCP.SimpleJSON;

namespace HCP.Requests
{
    public class AdShow : JobRequest
    {
        public AdShow(JSONClass json) : base(json) { }

        public string AdType { get { return Data["adtype"];}}
        public string Network { get { return Data["network"];}}
        public string Key1 { get { return Data["key1"];}}
        public string Key2 { get { return Data["key2"];}}
        
        public override JobResponse Process()
        {
            switch (AdType)
            {
                case "banner":
                    Banner banner = Banner.Create(Network, Key1, true);
                    banner.Initialize();
                    // The banner is shown only if its load callback reports success.
                    banner.Load(loaded =>
                    {
                        Debug.Log("banner load : " + loaded);
                        if (loaded)
                        {
                            banner.Show();
                        }
                    });
                    break;
                case "interstitial":
                    Interstitial inter = Interstitial.Create(Network, Key1);
                    bool shown = false; // the listener keeps this callback for the reload after the close: show once
                    inter.Load(lres =>
                    {
                        Debug.Log("interstitial load : " + Network + " res:" + lres);
                        if (lres && !shown)
                        {
                            shown = true;
                            inter.Show( "appium", null, clicked =>
                            {
                                Debug.Log("interstitial show : " + Network + " click:" + clicked);
                            });
                        }
                    });
                    break;
                case "video":
                    // The video case only creates the object; nothing loads or shows it here.
                    Video vid = Video.Create(Network, Key1);
                    break;
                default:
                    // An unknown type is logged and still answered with an empty response.
                    Debugger.LogError("Unknown adType: " + AdType);
                    break;
            }
            return new StringResponse();
        }   
    }
}
