/*
 * Defines the contract for an ad loader: LoadAd sends an AdRequest, and the result comes back
 * through the failure event or the loaded event.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // Defines an interface for a ad loader client (which has methods that can only be executed once).
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
