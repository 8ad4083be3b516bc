using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    interface IBannerClient
    {
        /// <summary>
        /// LoadAd returns nothing; a load's outcome is reported only through these events.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a new banner view with the specified ad unit ID, ad size and position.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads a new banner view with the specified ad request parameters.
        void LoadAd(AdRequest request);

        // Shows the banner view on the screen.
        void ShowBannerView();

        // Hides the banner view on the screen.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }
}
