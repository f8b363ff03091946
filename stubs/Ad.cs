// Stand-in for the ad service (AMEvents.Ad): not the service. An interstitial is a printed line; once ads are
// disabled (kept in PlayerPrefs) none is ready or shown.
using System;
using UnityEngine;

namespace AMEvents
{
    public static class Ad
    {
        public static event Action CrossClicked;
        public static event Action<bool> FinishDisableAd;

        // The game handles the cross itself; the service offers nothing of its own on it here.
        public static void EnableCross(bool enable) { }

        // For the host: the user clicks the ad's cross.
        public static void ClickCross() { if (CrossClicked != null) CrossClicked(); }

        internal static void Reset()
        {
            CrossClicked = null;
            FinishDisableAd = null;
        }

        public static class Banner
        {
            public static void DisableAd()
            {
                PlayerPrefs.SetInt("AdDisabled", 1);
                if (FinishDisableAd != null) FinishDisableAd(true);
            }

            public static bool IsAdDisabled() { return PlayerPrefs.GetInt("AdDisabled") == 1; }
        }

        public static class Interstitial
        {
            public static bool IsReady() { return !Banner.IsAdDisabled(); }
            public static void Show() { ShowInterstitial(); }
            public static void ShowMandatoryInterstitial() { ShowInterstitial(); }

            public static void ShowInterstitial()
            {
                if (IsReady()) Debug.Log("Ad: interstitial shown");
            }
        }
    }
}
