namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enumeration of native ad formats.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom ad templates that are configured via the
        /// <a ref="https://support.google.com/dfp_premium/answer/7160015?expand=CM#CustomTemplates_new">
        /// DFP UI</a>.
        /// </summary>
        CustomTemplate,
    }
}
