/*
 * Exposes a loaded custom native template ad: its template id, text assets and image assets as
 * byte arrays looked up by key, the names of assets that can be clicked, and the reporting of
 * clicks and impressions.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        // Returns the asset given the key as a Texture2D object.
        byte[] GetImageByteArray(string key);

        // Returns a List of available asset names to call performClick function on the native ad object.
        List<string> GetAvailableAssetNames();

        // Gets a string asset given a key.
        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
