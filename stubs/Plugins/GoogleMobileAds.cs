// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): the interstitial calls of
// Admob. No ad network is reached; nothing is paid or earned.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// There is no ad network to register the app with here, so there is nothing to set up.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// A full-screen ad for one ad unit. It is loaded once LoadAd has run, and a shown or destroyed
    /// ad must be loaded again before it can be shown.
    /// </summary>
    public class InterstitialAd
    {
        private bool loaded;

        /// <summary>
        /// The ad unit names an ad source of the network; there is none here.
        /// </summary>
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }

            loaded = false;
            Console.WriteLine("[ad] interstitial");
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
