// Stand-in for the Heyzap ads SDK (an ad service that cannot be had here). Start and Fetch make ads
// available; Show and ShowWithOptions print the ad and call the display listener ("show", then
// "incentivized_result_complete" for a rewarded ad, then "hide"). HZVideoAd is never fetched.
using UnityEngine;

namespace Heyzap
{
    public class HZShowOptions
    {
        public string Tag = "default";
    }

    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;
        public delegate void NetworkCallbackListener(string network, string callback);

        public static void Start(string publisherId, int options) { started = true; Debug.Log("[Heyzap] started"); }
        /// <summary>
        /// The listener is dropped and never called, unlike Heyzap, which reports each mediated
        /// network's events through it.
        /// </summary>
        public static void SetNetworkCallbackListener(NetworkCallbackListener listener) { }
        public static void ShowMediationTestSuite() => Debug.Log("[Heyzap] mediation test suite");
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool fetched;

        public static void Fetch(string tag) => fetched = true;
        public static bool IsAvailable() => HeyzapAds.started && fetched;
        public static void SetDisplayListener(AdDisplayListener l) => listener = l;
        public static void Show() => ShowWithOptions(new HZShowOptions());

        public static void ShowWithOptions(HZShowOptions options)
        {
            Debug.Log("[Heyzap] interstitial ad " + options.Tag);
            listener?.Invoke("show", options.Tag);
            listener?.Invoke("hide", options.Tag);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        static bool fetched;

        public static void Fetch() => fetched = true;
        public static bool IsAvailable() => HeyzapAds.started && fetched;
        public static void SetDisplayListener(AdDisplayListener l) => listener = l;

        public static void Show()
        {
            Debug.Log("[Heyzap] rewarded video ad");
            listener?.Invoke("show", "default");
            // Every rewarded show counts as watched through; Heyzap reports
            // incentivized_result_incomplete when the viewer skips.
            listener?.Invoke("incentivized_result_complete", "default");
            listener?.Invoke("hide", "default");
        }
    }

    public static class HZVideoAd
    {
        public static bool IsAvailable() => false;
        public static void Show() => Debug.Log("[Heyzap] video ad");
    }
}
