/*
 * Platform client contracts for interstitial and banner ads: each creates an ad for a unit id,
 * loads it with an AdRequest, then shows, hides or destroys it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd (string adUnitId);
        void LoadAd (AdRequest request);
        bool IsLoaded ();
        void ShowInterstitial ();
        void DestroyInterstitial ();
    }

    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Banner size and screen position are fixed at creation, before any load.
        /// </summary>
        void CreateBannerView (string adUnitId, AdSize adSize, int position);
        void LoadAd (AdRequest request);
        void ShowBannerView ();
        void HideBannerView ();
        void DestroyBannerView ();
    }
}
