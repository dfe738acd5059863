// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), plain: the types the game's ad-loader interface names.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }
}
